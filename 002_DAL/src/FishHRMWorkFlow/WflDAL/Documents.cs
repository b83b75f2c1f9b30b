/*
 * Reads and writes documents and their attachments in an Oracle workflow database, with each
 * operation calling one stored procedure in the PKG_DMS package. Insert, update and delete methods
 * bind input parameters, run the procedure without a result set, and read any id or path back from
 * output parameters. Lookup methods bind an output ref cursor, and an OracleDataAdapter copies its
 * rows into a new DataTable. Every method builds and opens its own connection from the connection
 * string held by the instance, so the methods can be called in any order. Most methods store their
 * connection, command and adapter in shared instance fields, while InsertAttachment and
 * updateAttachmentPAth use local variables.
 */
using System;
using System.Data.OracleClient;
using System.Data;
using MIBERA.Workflow.Configuration;


namespace Mibera.WorkFlow.DAL.DMS
{
    // Class Header 

    // This is Documents CLASS 

    public class Documents
    {
        /// <summary>
        /// Shared by most methods. Each call assigns a new connection here, so after a call the
        /// field holds that call's connection. InsertAttachment and updateAttachmentPAth use a
        /// local connection instead.
        /// </summary>
        private OracleConnection _conConnection = null;
        /// <summary>
        /// Like the connection field, this is replaced on every call that uses it and is never
        /// reused across calls.
        /// </summary>
        private OracleCommand _cmdCommand = null;
        /// <summary>
        /// Set only by the methods that return a DataTable, which give it the freshly built command
        /// as its SelectCommand.
        /// </summary>
        private OracleDataAdapter _dataAdapter = null;
        /// <summary>
        /// Read once per instance by the field initialiser, before the constructor body runs. A
        /// later change to DatabaseConfig does not reach an instance that already exists.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Does no work, because the connection string is already set by the field initialiser.
        /// </summary>
        public Documents()
        {

        }

        /// <summary>
        /// Mail overload. It passes -1 for transID and archiveID and null for the table document
        /// id. Example: AddMailDocument("memo", 12, 3, null) sends only P_DocumentID (out),
        /// P_DocumentName, P_MailNo=12 and P_MailType=3, and returns the new id or -1.
        /// </summary>
        public int AddMailDocument(
            string documentName,
            int mailNo,
            int mailType,
            int? ArchivedID)
        {
            return AddDocument(documentName, -1, mailNo, mailType, -1, ArchivedID, null);
        }

        /// <summary>
        /// Transaction overload. Mail number and type go in as -1, so P_MailNo and P_MailType are
        /// not sent. transID is sent unless it is -1 itself.
        /// </summary>
        public int AddDocument(
            string documentName,

            int transID,
            int archID,
            int? ArchivedID)
        {
            return AddDocument(documentName, transID, -1, -1, archID, ArchivedID, null);
        }
        /// <summary>
        /// Same as the transaction overload, but it also forwards nTBL_DOC_ID, which is sent as
        /// P_TBL_DOC_ID when it has a value.
        /// </summary>
        public int CreateWflDocument_UpdateTblDocumnet(
            string documentName,
            int transID,
                int archID,
            int? ArchivedID,
            int? nTBL_DOC_ID)
        {
            return AddDocument(documentName, transID, -1, -1, archID, ArchivedID, nTBL_DOC_ID);
        }
        /// <summary>
        /// Core insert behind the overloads above. A -1 in transID, mailNo or mailType, or a null
        /// in ArchivedID or nTBL_DOC_ID, leaves the matching parameter out of the call entirely
        /// rather than sending it as null, so a real value of -1 cannot be passed. Returns the id
        /// written to P_DocumentID, or -1 when that comes back as DBNull.
        /// </summary>
        public int AddDocument(
            string documentName,
            int transID,
            int mailNo,
            int mailType,
            int archiveID,
            int? ArchivedID,
            int? nTBL_DOC_ID)

        {
            int nRetVal = -1;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_AddDocument";

            // The output parameter for the generated document id is added first but read only
            // after execution and after the connection is closed.
            OracleParameter docIdOP =
            _cmdCommand.Parameters.Add(new OracleParameter("P_DocumentID",
                OracleType.Number));
            docIdOP.Direction = ParameterDirection.Output;
            docIdOP.Value = null;
            OracleParameter docNameOP =
            _cmdCommand.Parameters.Add(new OracleParameter("P_DocumentName",
                OracleType.VarChar));
            docNameOP.Direction = ParameterDirection.Input;
            docNameOP.Value = documentName;

            if (transID != -1)
            {
                OracleParameter transIDOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_TransID",
                    OracleType.Number));
                transIDOP.Direction = ParameterDirection.Input;
                transIDOP.Value = transID;

            }
            if (mailNo != -1)
            {
                OracleParameter mailNoOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_MailNo",
                    OracleType.Number));
                mailNoOP.Direction = ParameterDirection.Input;
                mailNoOP.Value = mailNo;
            }
            if (mailType != -1)
            {
                OracleParameter mailTypeOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_MailType",
                    OracleType.Number));
                mailTypeOP.Direction = ParameterDirection.Input;
                mailTypeOP.Value = mailType;
            }
            // This is a nullable check rather than a -1 sentinel, so any value, including -1 or 0,
            // is sent as P_ArchiveID.
            if (ArchivedID.HasValue)
            {
                OracleParameter ArchivedIDOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_ArchiveID",
                    OracleType.Number));
                ArchivedIDOP.Direction = ParameterDirection.Input;
                ArchivedIDOP.Value = ArchivedID.Value;
            }
            if (nTBL_DOC_ID.HasValue)
            {
                OracleParameter nTBL_DOC_IDOP =
               _cmdCommand.Parameters.Add(new OracleParameter("P_TBL_DOC_ID",
                   OracleType.Number));
                nTBL_DOC_IDOP.Direction = ParameterDirection.Input;
                nTBL_DOC_IDOP.Value = nTBL_DOC_ID.Value;
            }
            // Open stays outside the try, so a failed open throws with nothing to close. Once the
            // connection is open, finally closes it even when the procedure raises an error, and
            // that exception still reaches the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // Output values stay on the parameter after the connection closes, so they can be read
            // here. For a decimal value, Convert.ToInt32 rounds to the nearest integer (ties to
            // even) and throws OverflowException outside the Int32 range.
            if (docIdOP.Value != DBNull.Value)
            {
                nRetVal = Convert.ToInt32(docIdOP.Value);
            }
            return nRetVal;
        }


        /// <summary>
        /// Reads mail segments for one document id through the ref cursor p_ref_cur. The id is
        /// taken as a string and bound to a Number parameter. The result is an empty table when the
        /// cursor returns no rows.
        /// </summary>
        public DataTable GetMailSegmentUsingDocID(string sMailDocID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_GetMailSegmentUsingDocID";

            OracleParameter mailDocIdOP = new OracleParameter("P_sMailDocID", OracleType.Number);
            mailDocIdOP.Direction = ParameterDirection.Input;
            mailDocIdOP.Value = sMailDocID;
            _cmdCommand.Parameters.Add(mailDocIdOP);

            // The cursor needs no input value. After execution the adapter reads the rows of
            // p_ref_cur into the table.
            OracleParameter outputOP = new OracleParameter("p_ref_cur",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);
            _dataAdapter.SelectCommand = _cmdCommand;
            // The connection is still closed when Fill starts, so DbDataAdapter.Fill opens it and
            // closes it again when done. That is why no explicit Open or Close appears in the
            // cursor-reading methods.
            _dataAdapter.Fill(dtbl);
            return dtbl;

        }


        /// <summary>
        /// Lists the documents of a mail identified by number and type. Both are taken as strings
        /// and bound to Number parameters. Otherwise this follows the same cursor pattern as
        /// GetMailSegmentUsingDocID.
        /// </summary>
        public DataTable getDocuments(string sMailNo, string sMailType)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_Documents_getDocuments";

            OracleParameter MailNumberOP =
            new OracleParameter("P_sMailNo",
                OracleType.Number);
            MailNumberOP.Direction = ParameterDirection.Input;
            MailNumberOP.Value = sMailNo;
            _cmdCommand.Parameters.Add(MailNumberOP);

            OracleParameter MailTypeOP =
                new OracleParameter("P_sMailType",
                    OracleType.Number);
            MailTypeOP.Direction = ParameterDirection.Input;
            MailTypeOP.Value = sMailType;
            _cmdCommand.Parameters.Add(MailTypeOP);

            OracleParameter outputOP = new OracleParameter("p_ref_cur",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            return dtbl;

        }

        /// <summary>
        /// Overload keyed by archive id instead of mail number and type. It calls a different
        /// procedure, DBP_GET_ARCHIVE_DOCUMENTS, with a single Number input.
        /// </summary>
        public DataTable getDocuments(int nArcID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_ARCHIVE_DOCUMENTS";

            OracleParameter ArcIDOP =
            new OracleParameter("P_sArcID",
                OracleType.Number);
            ArcIDOP.Direction = ParameterDirection.Input;
            ArcIDOP.Value = nArcID;
            _cmdCommand.Parameters.Add(ArcIDOP);

            OracleParameter outputOP = new OracleParameter("p_ref_cur",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            return dtbl;

        }

        /// <summary>
        /// Returns the attachments of one document. It takes a long, unlike the int ids used
        /// elsewhere in the class, and calls dbp_getDocAttachments without the P_RETURN_VERSIONS
        /// flag.
        /// </summary>
        public DataTable getDocAttachments(long nDocID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getDocAttachments";

            OracleParameter DocIDOP =
            new OracleParameter("P_sDocID",
                OracleType.Number);
            DocIDOP.Direction = ParameterDirection.Input;
            DocIDOP.Value = nDocID;
            _cmdCommand.Parameters.Add(DocIDOP);

            OracleParameter outputOP = new OracleParameter("p_ref_cur",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            return dtbl;

        }
        /// <summary>
        /// get att with versions
        /// </summary>
        /// <param name="nDocID"></param>
        /// <returns></returns>
        public DataTable getDocAttachmentsWithVersions(long nDocID)
        {
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getDocAttachments";

            OracleParameter DocIDOP =
            new OracleParameter("P_sDocID",
                OracleType.Number);
            DocIDOP.Direction = ParameterDirection.Input;
            DocIDOP.Value = nDocID;
            _cmdCommand.Parameters.Add(DocIDOP);

            OracleParameter outputOP = new OracleParameter("p_ref_cur",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);

            // This is the only difference from getDocAttachments: the same procedure is called
            // with P_RETURN_VERSIONS set to 1. The procedure decides which extra rows that flag
            // brings back.
            OracleParameter Flag = new OracleParameter("P_RETURN_VERSIONS", OracleType.Number);
            Flag.Direction = ParameterDirection.Input;
            Flag.Value = 1;
            _cmdCommand.Parameters.Add(Flag);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            return dtbl;
        }

        /// <summary>
        /// Updates Attachment Information
        /// </summary>
        /// <param name="_filePath">of document </param>
        /// <param name="_fileName">full FileName'</param>
        /// <param name="_fileVirtualPath">VitualPath is Web Path</param>
        /// <param name="_documentID">current docID</param>
        /// <returns>Affected Records</returns>
        public int InsertAttachment(string _filePath, string _fileName, string _fileVirtualPath, string _documentID)
        {
            // Command and connection are locals here, not the shared fields, and finally disposes
            // both whether the call succeeds or throws.
            OracleCommand cmdHeader = null;
            OracleParameter oparam = null;
            OracleConnection myConn = new OracleConnection(_ConnectionString);
            int iResult = -1;
            try
            {
                // The connection was just created, so it is always Closed at this point and this
                // check always opens it.
                if (myConn.State == ConnectionState.Closed)
                    myConn.Open();

                cmdHeader = new OracleCommand();
                cmdHeader.Connection = myConn;
                cmdHeader.CommandType = CommandType.StoredProcedure;
                cmdHeader.CommandText = "PKG_DMS.INSERT_ATTACHMENT";

                // The serial is always sent as 0; callers cannot choose it.
                oparam = new OracleParameter("P_Serial", OracleType.Int32, 5);
                oparam.Value = 0;
                cmdHeader.Parameters.Add(oparam);
                oparam = new OracleParameter("P_File_Path", OracleType.VarChar, 512);
                oparam.Value = _filePath;
                cmdHeader.Parameters.Add(oparam);
                oparam = new OracleParameter("P_File_Name", OracleType.VarChar, 200);
                oparam.Value = _fileName;
                cmdHeader.Parameters.Add(oparam);
                // The document id is taken as a string and bound to a Number parameter of size 15.
                oparam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number, 15);
                oparam.Value = _documentID;
                cmdHeader.Parameters.Add(oparam);
                oparam = new OracleParameter("P_FILE_VPATH", OracleType.VarChar, 200);
                // The virtual path is joined to the file name with no separator, so
                // _fileVirtualPath must already end with one. For example, "/att/" and "a.pdf"
                // give "/att/a.pdf", but "/att" gives "/atta.pdf".
                oparam.Value = _fileVirtualPath + _fileName;
                cmdHeader.Parameters.Add(oparam);

                oparam = new OracleParameter("P_Error_Code", OracleType.VarChar, 100);
                oparam.Direction = ParameterDirection.Output;
                cmdHeader.Parameters.Add(oparam);

                // iResult holds the count reported by ExecuteNonQuery. Failures are rethrown
                // rather than returned, so the initial -1 reaches the caller only if the provider
                // itself reports -1.
                iResult = cmdHeader.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The exception is passed on to the caller, and the finally block below still runs
                // its close and dispose steps first.
                throw ex;
            }
            finally
            {
                // Closes only an open connection, then disposes it. The command is disposed only
                // if it was created, because a failed Open leaves cmdHeader null.
                if (myConn.State == ConnectionState.Open)
                    myConn.Close();
                myConn.Dispose();
                if (cmdHeader != null)
                    cmdHeader.Dispose();
            }
            return iResult;
        }
        /// <summary>
        /// Updates the physical and virtual paths of an attachment
        /// </summary>
        /// <param name="AttID">attachment id</param>
        /// <param name="physicalPath">physical path of the attachment</param>
        /// <param name="virtualPath">VitualPath is Web Path</param>
        public void updateAttachmentPAth(int AttID, string physicalPath, string virtualPath)
        {
            OracleCommand cmdHeader = null;
            OracleParameter oparam = null;
            // Same local-connection pattern as InsertAttachment: create, open, run
            // UPDATE_ATTACHMENT_PATH, then close and dispose in finally. Errors are passed on to
            // the caller after cleanup.
            OracleConnection myConn = new OracleConnection(_ConnectionString);
            try
            {
                if (myConn.State == ConnectionState.Closed)
                    myConn.Open();

                cmdHeader = new OracleCommand();
                cmdHeader.Connection = myConn;
                cmdHeader.CommandType = CommandType.StoredProcedure;
                cmdHeader.CommandText = "PKG_DMS.UPDATE_ATTACHMENT_PATH";
                // The attachment id and both paths are sent exactly as given. Unlike
                // InsertAttachment, the virtual path is not combined with a file name here.
                oparam = new OracleParameter("P_ID", OracleType.Number);
                oparam.Value = AttID;
                cmdHeader.Parameters.Add(oparam);
                oparam = new OracleParameter("P_Att_P_Path", OracleType.VarChar);
                oparam.Value = physicalPath;
                cmdHeader.Parameters.Add(oparam);
                oparam = new OracleParameter("P_Att_V_Path", OracleType.VarChar);
                oparam.Value = virtualPath;
                cmdHeader.Parameters.Add(oparam);

                cmdHeader.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (myConn.State == ConnectionState.Open)
                    myConn.Close();
                myConn.Dispose();
                if (cmdHeader != null)
                    cmdHeader.Dispose();
            }
        }

        /// <summary>
        /// Get attchment header info using attachement name
        /// </summary>
        /// <param name="sAttachementName"></param>
        /// <returns></returns>
        public DataTable GetAttachementInfo(string sAttachementName)
        {
            // Looks up attachment header rows by attachment name through the cursor P_REF_CUR. The
            // name is sent unchanged, and DBP_GET_ATTACHEMENT decides which rows match.
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_ATTACHEMENT";

            OracleParameter ATTACHEMENT_NAME = new OracleParameter("P_ATTACHEMENT_NAME", OracleType.VarChar);
            ATTACHEMENT_NAME.Direction = ParameterDirection.Input;
            ATTACHEMENT_NAME.Value = sAttachementName;
            _cmdCommand.Parameters.Add(ATTACHEMENT_NAME);

            OracleParameter outputOP = new OracleParameter("P_REF_CUR",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            return dtbl;
        }

        /// <summary>
        /// Get attchment header info using source name
        /// </summary>
        /// <param name="sSourceName"></param>
        /// <returns></returns>
        public DataTable GetAttachementInfoBySourceName(string sSourceName)
        {
            // Same cursor pattern as GetAttachementInfo, but keyed by source name and calling
            // DBP_GET_ATTACHEMENT_BY_SOURCE.
            DataTable dtbl = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_ATTACHEMENT_BY_SOURCE";

            OracleParameter SOURCE_NAME = new OracleParameter("P_SOURCE_NAME", OracleType.VarChar);
            SOURCE_NAME.Direction = ParameterDirection.Input;
            SOURCE_NAME.Value = sSourceName;
            _cmdCommand.Parameters.Add(SOURCE_NAME);

            OracleParameter outputOP = new OracleParameter("P_REF_CUR",
             OracleType.Cursor);
            outputOP.Direction = ParameterDirection.Output;
            outputOP.Value = null;
            _cmdCommand.Parameters.Add(outputOP);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dtbl);
            return dtbl;
        }
        /// <summary>
        ///get path using document id and version number
        /// </summary>
        /// <param name="nDocumentID"></param>
        /// <param name="nSerial"></param>
        /// <param name="sVersionName"></param>
        /// <returns></returns>
        public string sGetVersionPath(int nDocumentID, int nSerial, string sVersionName)
        {
            // The using statements assign the new connection and command to the shared fields and
            // dispose both when the method returns. Afterwards the fields hold disposed objects
            // until another method replaces them.
            using (_conConnection = new OracleConnection(_ConnectionString))
            {

                using (_cmdCommand = new OracleCommand("PKG_DMS.DBP_GET_VERSION_PATH", _conConnection))
                {
                    _cmdCommand.CommandType = CommandType.StoredProcedure;
                    OracleParameter param = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                    param.Value = nDocumentID;
                    _cmdCommand.Parameters.Add(param);
                    param = new OracleParameter("P_SERIAL", OracleType.Number);
                    param.Value = nSerial;
                    _cmdCommand.Parameters.Add(param);
                    // P_FULL_PATH is InputOutput: sVersionName goes in and the value set by the
                    // procedure replaces it. Size 1000 sets the buffer for the returned string.
                    param = new OracleParameter("P_FULL_PATH", OracleType.VarChar);
                    param.Value = sVersionName;
                    param.Size = 1000;
                    param.Direction = ParameterDirection.InputOutput;
                    _cmdCommand.Parameters.Add(param);
                    _conConnection.Open();
                    // The result of ExecuteScalar itself is discarded; the answer is read from the
                    // InputOutput parameter.
                    _cmdCommand.ExecuteScalar();
                    // DBNull becomes string.Empty, so a missing path comes back as an empty
                    // string. Returning from inside both using blocks still disposes the command
                    // first and then the connection.
                    return param.Value != DBNull.Value ? Convert.ToString(param.Value) : string.Empty;

                }
            }

        }
        /// <summary>
        /// Deletes a document
        /// </summary>
        /// <param name="DocumentID"></param>
        public void DeleteDocument(int DocumentID)
        {

            // Deletes by id through DBP_DELETE_DOCUMENT and returns nothing, so the caller gets no
            // count of deleted rows. Errors from the procedure reach the caller after finally
            // closes the connection.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_DELETE_DOCUMENT";


            OracleParameter docIdOP =
            _cmdCommand.Parameters.Add(new OracleParameter("P_DOCUMENT_ID",
                OracleType.Number));
            docIdOP.Direction = ParameterDirection.Input;
            docIdOP.Value = DocumentID;


            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

        }
        /// <summary>
        /// Mail overload of the variant that takes InwardOutWardAdded. It passes the same -1 and
        /// null arguments as the shorter AddMailDocument, plus the flag.
        /// </summary>
        public int AddMailDocument(
           string documentName,
           int mailNo,
           int mailType,
           int? ArchivedID, int InwardOutWardAdded)
        {
            return AddDocument(documentName, -1, mailNo, mailType, -1, ArchivedID, null, InwardOutWardAdded);
        }
        /// <summary>
        /// Same flow as the seven-argument AddDocument, with one difference: P_INWARD_OUTWARD_ADDED
        /// is always sent and has no sentinel, so values such as 0 or -1 are passed through
        /// unchanged.
        /// </summary>
        public int AddDocument(
            string documentName,
            int transID,
            int mailNo,
            int mailType,
            int archiveID,
            int? ArchivedID,
            int? nTBL_DOC_ID, int InwardOutWardAdded)

        {
            int nRetVal = -1;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_AddDocument";

            OracleParameter docIdOP =
            _cmdCommand.Parameters.Add(new OracleParameter("P_DocumentID",
                OracleType.Number));
            docIdOP.Direction = ParameterDirection.Output;
            docIdOP.Value = null;
            OracleParameter docNameOP =
            _cmdCommand.Parameters.Add(new OracleParameter("P_DocumentName",
                OracleType.VarChar));
            docNameOP.Direction = ParameterDirection.Input;
            docNameOP.Value = documentName;

            // Added before the optional parameters and, unlike them, sent without any condition.
            OracleParameter inwardOutWardOP =
           _cmdCommand.Parameters.Add(new OracleParameter("P_INWARD_OUTWARD_ADDED",
            OracleType.Number));
            inwardOutWardOP.Direction = ParameterDirection.Input;
            inwardOutWardOP.Value = InwardOutWardAdded;

            if (transID != -1)
            {
                OracleParameter transIDOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_TransID",
                    OracleType.Number));
                transIDOP.Direction = ParameterDirection.Input;
                transIDOP.Value = transID;

            }
            if (mailNo != -1)
            {
                OracleParameter mailNoOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_MailNo",
                    OracleType.Number));
                mailNoOP.Direction = ParameterDirection.Input;
                mailNoOP.Value = mailNo;
            }
            if (mailType != -1)
            {
                OracleParameter mailTypeOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_MailType",
                    OracleType.Number));
                mailTypeOP.Direction = ParameterDirection.Input;
                mailTypeOP.Value = mailType;
            }
            if (ArchivedID.HasValue)
            {
                OracleParameter ArchivedIDOP =
                _cmdCommand.Parameters.Add(new OracleParameter("P_ArchiveID",
                    OracleType.Number));
                ArchivedIDOP.Direction = ParameterDirection.Input;
                ArchivedIDOP.Value = ArchivedID.Value;
            }
            if (nTBL_DOC_ID.HasValue)
            {
                OracleParameter nTBL_DOC_IDOP =
               _cmdCommand.Parameters.Add(new OracleParameter("P_TBL_DOC_ID",
                   OracleType.Number));
                nTBL_DOC_IDOP.Direction = ParameterDirection.Input;
                nTBL_DOC_IDOP.Value = nTBL_DOC_ID.Value;
            }
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // Same DBNull check and Int32 conversion as the other AddDocument. A DBNull output
            // leaves the return value at -1.
            if (docIdOP.Value != DBNull.Value)
            {
                nRetVal = Convert.ToInt32(docIdOP.Value);
            }
            return nRetVal;
        }


        /// <summary>
        /// Sends only the source name to DBP_UPDATE_SOURCENAME. Which rows change is decided by the
        /// procedure from that single value.
        /// </summary>
        public void updateSourceName(string sSourceName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_UPDATE_SOURCENAME";

            OracleParameter sourceNameOP =
            _cmdCommand.Parameters.Add(new OracleParameter("P_SOURCE_NAME",
                OracleType.VarChar));
            sourceNameOP.Direction = ParameterDirection.Input;
            sourceNameOP.Value = sSourceName;

            // The connection is opened explicitly because ExecuteNonQuery, unlike
            // DataAdapter.Fill, does not open a closed connection itself.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
    }
}
