/*
 * Wraps stored procedures in the Oracle DMS and FORM packages that read and change archive
 * records. Read methods bind their inputs and an output ref cursor, then let an OracleDataAdapter
 * fill a new DataTable from that cursor; write methods bind inputs, open the connection themselves
 * and call ExecuteNonQuery. Every method rebuilds the connection, command and adapter in the
 * shared instance fields, so each call starts with an empty parameter list, but two calls running
 * at once on one instance would overwrite each other's objects. Parameters are matched to the
 * procedures by name, so each name string must match the procedure's own parameter name. The
 * AddArchive variants return the new archive id from an output parameter; the UpdateArchive
 * overloads return what ExecuteNonQuery reports.
 */
using MIBERA.Workflow.Configuration;
using System;
using System.Data;
using System.Data.OracleClient;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Archives
    {
        /// <summary>
        /// Connection, command and adapter are shared fields but are replaced at the start of every
        /// method, so nothing carries over from one call to the next.
        /// </summary>
        OracleConnection _conConnection;
        OracleCommand _cmdCommand;
        OracleDataAdapter _dataAdapter;
        string sSql = "";

        /// <summary>
        /// Read once from DatabaseConfig when the instance is constructed; every later call on this
        /// instance uses that same string.
        /// </summary>
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        public Archives()
        {
        }
        /// <summary>
        /// Runs PKG_DMS.dbp_getAllDocuments for one folder number and returns whatever rows its
        /// output cursor yields, or an empty table if it yields none.
        /// </summary>
        public DataTable getAllDocuments(int folderNo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            // The connection is never opened here; DbDataAdapter.Fill opens a closed connection
            // for the read and closes it again afterwards.
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getAllDocuments";

            // Numeric input matched by the name P_folderNo; the procedure receives folderNo as
            // given, with no range check on this side.
            OracleParameter prmfolderNo = new OracleParameter("P_folderNo", OracleType.Number);
            prmfolderNo.Direction = ParameterDirection.Input;
            prmfolderNo.Value = folderNo;
            _cmdCommand.Parameters.Add(prmfolderNo);

            // The output cursor carries the result set: the adapter reads the rows from this ref
            // cursor instead of from a plain SELECT.
            OracleParameter prmref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            prmref_cur.Direction = ParameterDirection.Output;
            prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);

            // The command becomes the adapter's select command, so Fill executes the stored
            // procedure and loads the cursor rows into dt, taking columns from the cursor.
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Same read pattern as getAllDocuments, but filtered by a cabinet id passed as text to
        /// dbp_getAllDocumentsByCab.
        /// </summary>
        public DataTable getAllDocumentsByCabinet(string CabinetID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_getAllDocumentsByCab";

            // Bound as VarChar with no explicit size, so the string in CabinetID is sent as it
            // stands.
            OracleParameter prmCabinet = new OracleParameter("P_CabID", OracleType.VarChar);
            prmCabinet.Direction = ParameterDirection.Input;
            prmCabinet.Value = CabinetID;
            _cmdCommand.Parameters.Add(prmCabinet);

            OracleParameter prmref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            prmref_cur.Direction = ParameterDirection.Output;
            prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Lists a folder's documents through DBP_GET_DOCUMENTS_BY_FOLDER; the parameters here are
        /// upper case (P_FOLDERID, P_REF_CUR), unlike those in getAllDocuments, and each must still
        /// match the procedure by name.
        /// </summary>
        public DataTable getFolderDocuments(int FolderNo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_DOCUMENTS_BY_FOLDER";

            OracleParameter prmFnum = new OracleParameter("P_FOLDERID", OracleType.Number);
            prmFnum.Direction = ParameterDirection.Input;
            prmFnum.Value = FolderNo;
            _cmdCommand.Parameters.Add(prmFnum);

            OracleParameter prmref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            prmref_cur.Direction = ParameterDirection.Output;
            prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Fetches one archive through DBP_GET_ARCHIVE; the result is a DataTable, so the caller
        /// must check the row count for a missing id.
        /// </summary>
        public DataTable getDocument(string sID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GET_ARCHIVE";

           // The only input in this file given an explicit size: the VarChar parameter is declared
           // 1024 characters long.
           OracleParameter prmArchID = new OracleParameter("P_ID", OracleType.VarChar,1024);
            prmArchID.Direction = ParameterDirection.Input;
            prmArchID.Value =  sID;
            _cmdCommand.Parameters.Add(prmArchID);

            OracleParameter prmref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            prmref_cur.Direction = ParameterDirection.Output;
            prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);            

             // Fill runs the procedure and copies the cursor rows into dt; an id that matches
             // nothing gives a table with no rows.
             _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;

        }

        /// <summary>
        /// Calls a procedure in PKG_FORM rather than PKG_DMS, passing a root node id as text, and
        /// returns the rows from its cursor.
        /// </summary>
        public DataTable getallowedDocuments(string RootNodeID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_GETALLOWEDDOCUMENTS";

            OracleParameter prmNodeID = new OracleParameter("P_NodeID", OracleType.VarChar);
            prmNodeID.Direction = ParameterDirection.Input;
            prmNodeID.Value = RootNodeID;
            _cmdCommand.Parameters.Add(prmNodeID);

            OracleParameter prmref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
            prmref_cur.Direction = ParameterDirection.Output;
            prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;               

        }

        /// <summary>
        /// Inserts an archive through Pkg_DMS.dbp_AddArchive without a workflow document link and
        /// returns the id the procedure writes to P_archive_ID.
        /// </summary>
        public int AddArchive(
        string RefNo,
        string Path,
        DateTime Archivedate,
        string Title,
        int AccessLevel,
        string KEYWORDS,
        string username,
        int CAB_NO,
        int FOLDER_NO
        )
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.dbp_AddArchive";

            // The workflow document parameter is still bound, with a null value, so this call
            // supplies the same set of names as the overload that takes WFL_DOCUMENT_ID.
            OracleParameter prmWflDocumentID = new OracleParameter("P_WFL_DOCUMNETS", OracleType.Number);
                prmWflDocumentID.Direction = ParameterDirection.Input;
                prmWflDocumentID.Value = null;
            _cmdCommand.Parameters.Add(prmWflDocumentID);            

             OracleParameter prmRefNo = new OracleParameter("P_RefNo", OracleType.VarChar);
                prmRefNo.Direction = ParameterDirection.Input;
                prmRefNo.Value = RefNo;
            _cmdCommand.Parameters.Add(prmRefNo);

           OracleParameter prmPath = new OracleParameter("P_DOCPATH", OracleType.VarChar);
                prmPath.Direction = ParameterDirection.Input;
                prmPath.Value = Path;
            _cmdCommand.Parameters.Add(prmPath);

             
            // The DateTime goes to the procedure as a DateTime parameter, with no conversion to
            // text on this side.
            OracleParameter prmArchDate = new OracleParameter("P_ARCHIVEDATE", OracleType.DateTime);
                prmArchDate.Direction = ParameterDirection.Input;
                prmArchDate.Value = Archivedate;
            _cmdCommand.Parameters.Add(prmArchDate);    

            OracleParameter prmTitle = new OracleParameter("P_TITLE", OracleType.VarChar);
                prmTitle.Direction = ParameterDirection.Input;
                prmTitle.Value = Title;
            _cmdCommand.Parameters.Add(prmTitle);    
            

            // AccessLevel is passed through as a number; any check of its range is left to the
            // procedure.
            OracleParameter prmACCLevel = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
                prmACCLevel.Direction = ParameterDirection.Input;
                prmACCLevel.Value = AccessLevel;
            _cmdCommand.Parameters.Add(prmACCLevel);


            OracleParameter prmKEYWORDS = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
                prmKEYWORDS.Direction = ParameterDirection.Input;
            prmKEYWORDS.Value = KEYWORDS;
            _cmdCommand.Parameters.Add(prmKEYWORDS);

            OracleParameter prmUserName = new OracleParameter("P_USERNAME", OracleType.VarChar);
                prmUserName.Direction = ParameterDirection.Input;
                prmUserName.Value = username;
            _cmdCommand.Parameters.Add(prmUserName);

            OracleParameter prmCabNo = new OracleParameter("P_CAB_NO", OracleType.Number);
                prmCabNo.Direction = ParameterDirection.Input;
                prmCabNo.Value = CAB_NO;
            _cmdCommand.Parameters.Add(prmCabNo);

            OracleParameter prmFolderNo = new OracleParameter("P_FOLDER_NO", OracleType.Number);
                prmFolderNo.Direction = ParameterDirection.Input;
                prmFolderNo.Value = FOLDER_NO;
            _cmdCommand.Parameters.Add(prmFolderNo);
            
            // Output parameter preset to DBNull; after ExecuteNonQuery it holds the id the
            // procedure assigned to the new archive.
            OracleParameter prmArchiveID = new OracleParameter("P_archive_ID", OracleType.Number);
                prmArchiveID.Direction = ParameterDirection.Output;
                prmArchiveID.Value = System.DBNull.Value;
            _cmdCommand.Parameters.Add(prmArchiveID);  
            // Unlike Fill, ExecuteNonQuery needs an open connection, so the method opens it before
            // executing.
            _conConnection.Open();
            // The finally block closes the connection whether or not the procedure raises an
            // error, and any exception still propagates to the caller.
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

             // Read only after execution; if the procedure leaves the output unset,
             // Convert.ToInt32 on DBNull throws InvalidCastException instead of returning 0.
             return Convert.ToInt32(prmArchiveID.Value);
            
    }


        /// <summary>
        /// Finds archives by mail number and folder number together through
        /// DBP_GetArchiveByMailAndFolder; both inputs are numbers and the rows come back through
        /// p_ref_cur.
        /// </summary>
        public DataTable GetArchiveByMailNoAndFolderNo(int nMailNo, int nFolderNo)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_GetArchiveByMailAndFolder";

            OracleParameter prmMailNo = new OracleParameter("P_Mail_No", OracleType.Number);
                prmMailNo.Direction = ParameterDirection.Input;
                prmMailNo.Value = nMailNo;
            _cmdCommand.Parameters.Add(prmMailNo);            

             OracleParameter prmfolderNo = new OracleParameter("P_Folder_No", OracleType.Number);
                prmfolderNo.Direction = ParameterDirection.Input;
                prmfolderNo.Value = nFolderNo;
            _cmdCommand.Parameters.Add(prmfolderNo);

             OracleParameter prmref_cur = new OracleParameter("p_ref_cur", OracleType.Cursor);
                prmref_cur.Direction = ParameterDirection.Output;
                prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);

             _dataAdapter.SelectCommand = _cmdCommand;
             _dataAdapter.Fill(dt);

             return dt;

        }


        /// <summary>
        /// Changes path, user, folder and cabinet of an existing archive through dbp_UpdateArchive
        /// and returns the count ExecuteNonQuery reports.
        /// </summary>
        public int UpdateArchive(
        string path,
        string username,
        int folderID,
        int cabID,
        int archiveID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateArchive";

            // This overload binds P_PATH, P_USERNAME, P_FOLDERID, P_CABID and P_ARCHIVEID; the
            // other overload calls the same procedure name with a different set of names, so the
            // package has to accept both sets.
            OracleParameter p1 = new OracleParameter("P_PATH", OracleType.VarChar);
                p1.Direction = ParameterDirection.Input;
                p1.Value = path;
            _cmdCommand.Parameters.Add(p1);            

            OracleParameter p2 = new OracleParameter("P_USERNAME", OracleType.VarChar);
                p2.Direction = ParameterDirection.Input;
                p2.Value = username;
            _cmdCommand.Parameters.Add(p2);            
            
            OracleParameter p3 = new OracleParameter("P_FOLDERID", OracleType.Number);
                p3.Direction = ParameterDirection.Input;
                p3.Value = folderID;
            _cmdCommand.Parameters.Add(p3);
            
            OracleParameter p4 = new OracleParameter("P_CABID", OracleType.Number);
                p4.Direction = ParameterDirection.Input;
                p4.Value = cabID;
            _cmdCommand.Parameters.Add(p4); 
            
            // archiveID picks the row to update; it is an input here, not an output as in
            // AddArchive.
            OracleParameter p5 = new OracleParameter("P_ARCHIVEID", OracleType.Number);
                p5.Direction = ParameterDirection.Input;
                p5.Value = archiveID;
            _cmdCommand.Parameters.Add(p5); 
            
            // The connection is opened explicitly because ExecuteNonQuery, unlike Fill, does not
            // open it.
            _conConnection.Open();
            int i;
            // i is assigned inside try; if ExecuteNonQuery throws, the finally block still closes
            // the connection and the return is never reached.
            try { i = _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            return i;
    }

        /// <summary>
        /// Second UpdateArchive overload: updates descriptive fields (reference number, path, date,
        /// title, access level, keywords) rather than location, using the same procedure name as
        /// the first.
        /// </summary>
        public int UpdateArchive(
      string RefNo,
      string Path,
      DateTime Archivedate,
      string Title,
      int AccessLevel,
      string KEYWORDS,
      string username,
      int archiveID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_UpdateArchive";
            
            // The names here match the ones AddArchive uses for the same fields, so one caller's
            // values map onto the same procedure parameters in both.
            OracleParameter prmRefNo = new OracleParameter("P_RefNo", OracleType.VarChar);
                prmRefNo.Direction = ParameterDirection.Input;
                prmRefNo.Value = RefNo;
            _cmdCommand.Parameters.Add(prmRefNo);
            
            OracleParameter prmPath = new OracleParameter("P_DOCPATH", OracleType.VarChar);
                prmPath.Direction = ParameterDirection.Input;
                prmPath.Value = Path;
            _cmdCommand.Parameters.Add(prmPath);

            OracleParameter prmArchDate = new OracleParameter("P_ARCHIVEDATE", OracleType.DateTime);
                prmArchDate.Direction = ParameterDirection.Input;
                prmArchDate.Value = Archivedate;
            _cmdCommand.Parameters.Add(prmArchDate);

            OracleParameter prmTitle = new OracleParameter("P_TITLE", OracleType.VarChar);
                prmTitle.Direction = ParameterDirection.Input;
                prmTitle.Value = Title;
            _cmdCommand.Parameters.Add(prmTitle);
            

            OracleParameter prmACCLevel = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
                prmACCLevel.Direction = ParameterDirection.Input;
                prmACCLevel.Value = AccessLevel;
            _cmdCommand.Parameters.Add(prmACCLevel);            

            OracleParameter prmKEYWORDS = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
                prmKEYWORDS.Direction = ParameterDirection.Input;
                prmKEYWORDS.Value = KEYWORDS;
            _cmdCommand.Parameters.Add(prmKEYWORDS);
            
            OracleParameter prmUserName = new OracleParameter("P_USERNAME", OracleType.VarChar);
                prmUserName.Direction = ParameterDirection.Input;
                prmUserName.Value = username;
            _cmdCommand.Parameters.Add(prmUserName);       
     
           // Selects the archive to update by its id; no output parameter is bound, so nothing but
           // the ExecuteNonQuery count comes back.
           OracleParameter prmArchiveID = new OracleParameter("P_ARCHIVEID", OracleType.Number);
                prmArchiveID.Direction = ParameterDirection.Input;
                prmArchiveID.Value = archiveID;
            _cmdCommand.Parameters.Add(prmArchiveID);                       
           // Opened explicitly for ExecuteNonQuery; the try/finally below closes it again on
           // success and on failure.
           _conConnection.Open();
            int i;
            try { i = _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            return i;
            
    }

        /// <summary>
        /// Runs dbp_DeleteArchive for one archive id and user name; RestoreArcive calls a separate
        /// procedure with the same two inputs, and DeleteArchivePermanently runs yet another one.
        /// </summary>
        public void DeleteArcive(int nArchID, string sUserName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.dbp_DeleteArchive";
            
            // The archive id is the first input and the user name the second; both are matched by
            // name, so the order of Add calls does not set the order in the procedure.
            OracleParameter p1 = new OracleParameter("P_ArchID", OracleType.Number);
                p1.Direction = ParameterDirection.Input;
                p1.Value = nArchID;
            _cmdCommand.Parameters.Add(p1);
            
            OracleParameter p2 = new OracleParameter("P_username", OracleType.VarChar);
                p2.Direction = ParameterDirection.Input;
                p2.Value = sUserName;
            _cmdCommand.Parameters.Add(p2);            
           // The connection is opened and closed around a single ExecuteNonQuery call; the
           // affected count in i is not returned to the caller.
           _conConnection.Open();
            int i = _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
            
    }

        /// <summary>
        /// Calls dbp_RestoreArchive with the same inputs as DeleteArcive, archive id and user name,
        /// and returns nothing.
        /// </summary>
        public void RestoreArcive(int nArchID, string sUserName)
        {
                  _conConnection = new OracleConnection();
                  _cmdCommand = new OracleCommand();
                  _dataAdapter = new OracleDataAdapter();
                    _conConnection.ConnectionString = _ConnectionString;
                    _cmdCommand.Connection = _conConnection;
                    _cmdCommand.CommandType = CommandType.StoredProcedure;
                    _cmdCommand.CommandText = "PKG_DMS.dbp_RestoreArchive";
            
                    // The archive id is bound under the same name P_ArchID as in DeleteArcive, so
                    // both procedures take the same parameter names.
                    OracleParameter p1 = new OracleParameter("P_ArchID", OracleType.Number);
                        p1.Direction = ParameterDirection.Input;
                        p1.Value = nArchID;
                    _cmdCommand.Parameters.Add(p1);
            
                    OracleParameter p2 = new OracleParameter("P_username", OracleType.VarChar);
                        p2.Direction = ParameterDirection.Input;
                        p2.Value = sUserName;
                    _cmdCommand.Parameters.Add(p2);            
             // The returned count is discarded; a caller learns of failure only through an
             // exception from ExecuteNonQuery.
             _conConnection.Open();
                    int i = _cmdCommand.ExecuteNonQuery();
                    _conConnection.Close();
            
    }

        /// <summary>
        /// Calls dbp_DeleteArchivePermanently with only the archive id; unlike DeleteArcive and
        /// RestoreArcive it passes no user name.
        /// </summary>
        public void DeleteArchivePermanently(int nArchID)
        {
        _conConnection = new OracleConnection();
                  _cmdCommand = new OracleCommand();
                  _dataAdapter = new OracleDataAdapter();
                    _conConnection.ConnectionString = _ConnectionString;
                    _cmdCommand.Connection = _conConnection;
                    _cmdCommand.CommandType = CommandType.StoredProcedure;
                    _cmdCommand.CommandText = "PKG_DMS.dbp_DeleteArchivePermanently";
            
                    // The only input; it identifies the archive the procedure is to delete.
                    OracleParameter p1 = new OracleParameter("P_ArchID", OracleType.Number);
                        p1.Direction = ParameterDirection.Input;
                        p1.Value = nArchID;
                    _cmdCommand.Parameters.Add(p1);
            
                   
             // Opens the connection, runs the procedure once and closes it; nothing is returned.
             _conConnection.Open();
                    int i = _cmdCommand.ExecuteNonQuery();
                    _conConnection.Close();

    }

        /// <summary>
        /// Same insert as the first AddArchive, but links the new archive to a workflow document by
        /// sending WFL_DOCUMENT_ID instead of null.
        /// </summary>
        public int AddArchive(
        string RefNo,
        string Path,
        DateTime Archivedate,
        string Title,
        int AccessLevel,
        string KEYWORDS,
        string username,
        int CAB_NO,
        int FOLDER_NO,
        int WFL_DOCUMENT_ID
        )
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.dbp_AddArchive";
                
                // Carries the caller's workflow document id under the same parameter name that the
                // first overload sets to null.
                OracleParameter prmWflDocumentID = new OracleParameter("P_WFL_DOCUMNETS", OracleType.Number);
                prmWflDocumentID.Direction = ParameterDirection.Input;
                    prmWflDocumentID.Value = WFL_DOCUMENT_ID;
                        _cmdCommand.Parameters.Add(prmWflDocumentID);            

              OracleParameter prmRefNo = new OracleParameter("P_RefNo", OracleType.VarChar);
                prmRefNo.Direction = ParameterDirection.Input;
                prmRefNo.Value = RefNo;
             _cmdCommand.Parameters.Add(prmRefNo);

              OracleParameter prmPath = new OracleParameter("P_DOCPATH", OracleType.VarChar);
                prmPath.Direction = ParameterDirection.Input;
                prmPath.Value = Path;
             _cmdCommand.Parameters.Add(prmPath);

             
              OracleParameter prmArchDate = new OracleParameter("P_ARCHIVEDATE", OracleType.DateTime);
                prmArchDate.Direction = ParameterDirection.Input;
                prmArchDate.Value = Archivedate;
             _cmdCommand.Parameters.Add(prmArchDate);    

              OracleParameter prmTitle = new OracleParameter("P_TITLE", OracleType.VarChar);
                prmTitle.Direction = ParameterDirection.Input;
                prmTitle.Value = Title;
             _cmdCommand.Parameters.Add(prmTitle);    
            

              OracleParameter prmACCLevel = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
                prmACCLevel.Direction = ParameterDirection.Input;
                prmACCLevel.Value = AccessLevel;
             _cmdCommand.Parameters.Add(prmACCLevel);


              OracleParameter prmKEYWORDS = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
                prmKEYWORDS.Direction = ParameterDirection.Input;
            prmKEYWORDS.Value = KEYWORDS;
             _cmdCommand.Parameters.Add(prmKEYWORDS);

              OracleParameter prmUserName = new OracleParameter("P_USERNAME", OracleType.VarChar);
                prmUserName.Direction = ParameterDirection.Input;
                prmUserName.Value = username;
             _cmdCommand.Parameters.Add(prmUserName);

              OracleParameter prmCabNo = new OracleParameter("P_CAB_NO", OracleType.Number);
                prmCabNo.Direction = ParameterDirection.Input;
                prmCabNo.Value = CAB_NO;
             _cmdCommand.Parameters.Add(prmCabNo);

              OracleParameter prmFolderNo = new OracleParameter("P_FOLDER_NO", OracleType.Number);
                prmFolderNo.Direction = ParameterDirection.Input;
                prmFolderNo.Value = FOLDER_NO;
             _cmdCommand.Parameters.Add(prmFolderNo);
            
              // As in the first overload, the new archive id comes back through this output
              // parameter, which starts as DBNull.
              OracleParameter prmArchiveID = new OracleParameter("P_archive_ID", OracleType.Number);
                prmArchiveID.Direction = ParameterDirection.Output;
                prmArchiveID.Value = System.DBNull.Value;
             _cmdCommand.Parameters.Add(prmArchiveID);  
             // Opened explicitly; the try/finally closes it whether or not the insert raises an
             // error.
             _conConnection.Open();
             try { _cmdCommand.ExecuteNonQuery(); }
             finally { _conConnection.Close(); }

              // Converts the output to int after the call; a null output makes Convert.ToInt32
              // throw rather than return 0.
              return Convert.ToInt32(prmArchiveID.Value);
            
    }


        /// <summary>
        /// Looks up the workflow document linked to an archive by passing the archive id as
        /// P_WDM_ARCHIVE; the link comes back as cursor rows, not as a scalar.
        /// </summary>
        public DataTable GetArchiveDocumentID(int nArchiveID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_getArchiveDocumentID";

            // The archive id is bound under P_WDM_ARCHIVE, not P_ArchID or P_ARCHIVEID as
            // elsewhere, to match this procedure's parameter name.
            OracleParameter prmArchiveID = new OracleParameter("P_WDM_ARCHIVE", OracleType.Number);
                prmArchiveID.Direction = ParameterDirection.Input;
                prmArchiveID.Value = nArchiveID;
            _cmdCommand.Parameters.Add(prmArchiveID);            

      

             OracleParameter prmref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
                prmref_cur.Direction = ParameterDirection.Output;
                prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);
            
         
             // Fill runs the procedure and loads its cursor; an archive with no linked document
             // gives an empty table.
             _dataAdapter.SelectCommand = _cmdCommand;
             _dataAdapter.Fill(dt);

             return dt;

        }


        /// <summary>
        /// Runs DBP_CheckDocumentIntegration for a document id and returns its cursor rows; the
        /// caller decides from the rows (or their absence) what the result means.
        /// </summary>
        public DataTable CheckDocumentDMS(int nDocumentID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_DMS.DBP_CheckDocumentIntegration";

            OracleParameter prmDocumentID = new OracleParameter("P_DOC_ID", OracleType.Number);
                prmDocumentID.Direction = ParameterDirection.Input;
                prmDocumentID.Value = nDocumentID;
            _cmdCommand.Parameters.Add(prmDocumentID);            

             // The cursor parameter is named P_REF_CUR here; the output is matched by this name
             // when the procedure runs.
             OracleParameter prmref_cur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
                prmref_cur.Direction = ParameterDirection.Output;
                prmref_cur.Value = null;
            _cmdCommand.Parameters.Add(prmref_cur);

             _dataAdapter.SelectCommand = _cmdCommand;
             _dataAdapter.Fill(dt);

             return dt;

        }


        /// <summary>
        /// Third insert variant through the same dbp_AddArchive: no workflow document (null), plus
        /// an extra p_is_integrated number, returning the new archive id.
        /// </summary>
        public int AddArchiveIntegration(
        string RefNo,
        string Path,
        DateTime Archivedate,
        string Title,
        int AccessLevel,
        string KEYWORDS,
        string username,
        int CAB_NO,
        int FOLDER_NO,
        int is_integrated
        )
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.dbp_AddArchive";

            // Bound with a null value as in the first AddArchive, so integrated archives are
            // created without a workflow document link.
            OracleParameter prmWflDocumentID = new OracleParameter("P_WFL_DOCUMNETS", OracleType.Number);
                prmWflDocumentID.Direction = ParameterDirection.Input;
                prmWflDocumentID.Value = null;
            _cmdCommand.Parameters.Add(prmWflDocumentID);            

             OracleParameter prmRefNo = new OracleParameter("P_RefNo", OracleType.VarChar);
                prmRefNo.Direction = ParameterDirection.Input;
                prmRefNo.Value = RefNo;
            _cmdCommand.Parameters.Add(prmRefNo);

           OracleParameter prmPath = new OracleParameter("P_DOCPATH", OracleType.VarChar);
                prmPath.Direction = ParameterDirection.Input;
                prmPath.Value = Path;
            _cmdCommand.Parameters.Add(prmPath);

             
            OracleParameter prmArchDate = new OracleParameter("P_ARCHIVEDATE", OracleType.DateTime);
                prmArchDate.Direction = ParameterDirection.Input;
                prmArchDate.Value = Archivedate;
            _cmdCommand.Parameters.Add(prmArchDate);    

            OracleParameter prmTitle = new OracleParameter("P_TITLE", OracleType.VarChar);
                prmTitle.Direction = ParameterDirection.Input;
                prmTitle.Value = Title;
            _cmdCommand.Parameters.Add(prmTitle);    
            

            OracleParameter prmACCLevel = new OracleParameter("P_ACCESSLEVEL", OracleType.Number);
                prmACCLevel.Direction = ParameterDirection.Input;
                prmACCLevel.Value = AccessLevel;
            _cmdCommand.Parameters.Add(prmACCLevel);


            OracleParameter prmKEYWORDS = new OracleParameter("P_KEYWORDS", OracleType.VarChar);
                prmKEYWORDS.Direction = ParameterDirection.Input;
            prmKEYWORDS.Value = KEYWORDS;
            _cmdCommand.Parameters.Add(prmKEYWORDS);

            OracleParameter prmUserName = new OracleParameter("P_USERNAME", OracleType.VarChar);
                prmUserName.Direction = ParameterDirection.Input;
                prmUserName.Value = username;
            _cmdCommand.Parameters.Add(prmUserName);

            OracleParameter prmCabNo = new OracleParameter("P_CAB_NO", OracleType.Number);
                prmCabNo.Direction = ParameterDirection.Input;
                prmCabNo.Value = CAB_NO;
            _cmdCommand.Parameters.Add(prmCabNo);

            OracleParameter prmFolderNo = new OracleParameter("P_FOLDER_NO", OracleType.Number);
                prmFolderNo.Direction = ParameterDirection.Input;
                prmFolderNo.Value = FOLDER_NO;
            _cmdCommand.Parameters.Add(prmFolderNo);
            
            // The extra input that only this variant sends; is_integrated is passed through as a
            // number without any check here.
            OracleParameter prmIsIntegrated = new OracleParameter("p_is_integrated", OracleType.Number);
                prmIsIntegrated.Direction = ParameterDirection.Input;
                prmIsIntegrated.Value = is_integrated ;
            _cmdCommand.Parameters.Add(prmIsIntegrated);
            
                // Output for the new archive id, preset to DBNull and filled in by the procedure
                // during ExecuteNonQuery.
                OracleParameter prmArchiveID = new OracleParameter("P_archive_ID", OracleType.Number);
                prmArchiveID.Direction = ParameterDirection.Output;
                prmArchiveID.Value = System.DBNull.Value;
            _cmdCommand.Parameters.Add(prmArchiveID);  
            // Opened explicitly for ExecuteNonQuery, then closed in finally even if the insert
            // fails.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

             // The new id is read after the connection is closed; output parameter values stay on
             // the parameter object, so closing first does not lose them.
             return Convert.ToInt32(prmArchiveID.Value);
            
    }

    }
}
