/*
 * Calls the workflow database's document procedures for comment commits, document locks,
 * annotations and annotation or document versions. Each method builds its own connection from
 * DatabaseConfig and a stored-procedure command from its arguments. It then either executes the
 * command or fills a new DataTable from an output ref cursor named RefSelect, and disposes the
 * connection and command in a finally block. Most calls address one attachment by document id plus
 * attachment serial. CheckOutDocument, GetDocumentLock and CheckInDocument share that key, and the
 * annotation writes and reads share it with the optional creator, publish flag and version
 * filters. No state is kept between calls, so methods can be called in any order.
 */
using System;
using System.Data.OracleClient;
using System.Data;
using MIBERA.Workflow.Configuration;
namespace Mibera.WorkFlow.DAL.DMS
{
    public class ProcessDocument
    {
        String sSql = "";
        #region Document Comment Section
        /// <summary>
        /// Runs the comment-commit procedure for one attachment, given its document id and
        /// attachment serial. The connection is opened before the command is built, and the finally
        /// closes it only if it is still open. A failure after Open therefore still releases it.
        /// </summary>
        public DataTable CommitDocumentCommnets(long documentID, int AttSerial)
        {
            // The command starts null so the finally can skip disposing it when a failure happened
            // before it was created.
            OracleCommand dcmdCommand = null;                                     
            OracleParameter dpParam = null;
           
            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                // A newly constructed connection is Closed, so this branch opens it. Opening is
                // required here because ExecuteNonQuery does not open the connection itself.
                if (dcnConnection.State == ConnectionState.Closed) dcnConnection.Open();
                dcmdCommand = new OracleCommand();

                dcmdCommand.CommandText = "DBPKG_USER_Objects.CommitDocumentComments";
                dcmdCommand.Connection = dcnConnection;
                dcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_DOCUMENT_ID", OracleType.Number);
                dpParam.Value = documentID;
                dcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_ATTACHMENT_SERIAL", OracleType.Number);
                dpParam.Value = AttSerial;
                dcmdCommand.Parameters.Add(dpParam);
        
                dcmdCommand.ExecuteNonQuery();
                
                
            }
            catch (Exception ex)
            {
                // Rethrows to the caller; the finally block still runs afterwards and releases the
                // connection and command.
                throw ex;
            }
            finally
            {
                if (dcnConnection.State == ConnectionState.Open) dcnConnection.Close();

                dcnConnection.Dispose();
                if (dcmdCommand != null) dcmdCommand.Dispose();
                dpParam = null;
                
            }

            return dtSelect;
        }
        #endregion Document Comment Selection
        #region Document CheckIn/CheckOut
        /// <summary>
        /// Reads the lock rows for one document id and serial into a new table; an empty table
        /// means the cursor returned no rows. The connection is already open when Fill runs, so
        /// Fill leaves it open and the finally closes it.
        /// </summary>
        public DataTable GetDocumentLock(long documentID, int attachmentSerial)
        {
            OracleCommand dcmdCommand = null;
            OracleDataAdapter daDataAdapter = null;
            OracleParameter dpParam = null;

            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                if (dcnConnection.State == ConnectionState.Closed) dcnConnection.Open();
                dcmdCommand = new OracleCommand();

                dcmdCommand.CommandText = "DBPKG_USER_Objects.dbp_GETDOCUMENTLOCK";
                dcmdCommand.Connection = dcnConnection;
                dcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_DOCUMENT_ID", OracleType.Number);
                dpParam.Value = documentID;
                dcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_SERIAL", OracleType.Number);
                dpParam.Value = attachmentSerial;
                dcmdCommand.Parameters.Add(dpParam);

                // The procedure opens this cursor and Fill reads it as the result set. No value is
                // set, since the parameter is Output only.
                dpParam = new OracleParameter("RefSelect", OracleType.Cursor);
                dpParam.Direction = ParameterDirection.Output;
                dcmdCommand.Parameters.Add(dpParam);

                daDataAdapter = new OracleDataAdapter(dcmdCommand);
                daDataAdapter.Fill(dtSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Tests for any state other than Closed, so a connection left Open or in another
                // non-closed state is closed before disposal.
                if (dcnConnection.State != ConnectionState.Closed) dcnConnection.Close();

                dcnConnection.Dispose();
                if (dcmdCommand != null) dcmdCommand.Dispose();
                dpParam = null;
            }

            return dtSelect;
        }
        /// <summary>
        /// Calls the check-in procedure for the document id and serial and reads nothing back. No
        /// ownership of the lock is checked on this side, so any such rule is enforced inside the
        /// procedure.
        /// </summary>
        public void CheckInDocument(long documentID, int documentSerial)
        {
            OracleCommand dcmdCommand = null;                                     
            OracleParameter dpParam = null;

            
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                if (dcnConnection.State == ConnectionState.Closed) dcnConnection.Open();
                dcmdCommand = new OracleCommand();

                dcmdCommand.CommandText = "DBPKG_USER_Objects.dbp_CHECKINDOCUMENT";
                dcmdCommand.Connection = dcnConnection;
                dcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_DOCUMENT_ID", OracleType.Number);
                dpParam.Value = documentID;
                dcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_SERIAL", OracleType.Number);
                dpParam.Value = documentSerial;
                dcmdCommand.Parameters.Add(dpParam);

                dcmdCommand.ExecuteNonQuery();
                
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (dcnConnection.State != ConnectionState.Closed) dcnConnection.Close();

                dcnConnection.Dispose();
                if (dcmdCommand != null) dcmdCommand.Dispose();
                dpParam = null;
                
            }

           
        }
        /// <summary>
        /// Follows the same open, execute, close sequence as CheckInDocument, with one extra input,
        /// lockedBy, sent as VarChar. The string is used as given, with no trimming or defaulting.
        /// </summary>
        public void CheckOutDocument(long documentID, int documentSerial, string lockedBy)
        {
            OracleCommand dcmdCommand = null;                                     
            OracleParameter dpParam = null;

            
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                if (dcnConnection.State == ConnectionState.Closed) dcnConnection.Open();
                dcmdCommand = new OracleCommand();

                dcmdCommand.CommandText = "DBPKG_USER_Objects.dbp_CHECKOUTDOCUMENT";
                dcmdCommand.Connection = dcnConnection;
                dcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_DOCUMENT_ID", OracleType.Number);
                dpParam.Value = documentID;
                dcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_SERIAL", OracleType.Number);
                dpParam.Value = documentSerial;
                dcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_LOCKED_BY", OracleType.VarChar);
                dpParam.Value = lockedBy;
                dcmdCommand.Parameters.Add(dpParam);
                
                // Nothing is read back, so a successful return only means the procedure raised no
                // error.
                dcmdCommand.ExecuteNonQuery();
                
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (dcnConnection.State != ConnectionState.Closed) dcnConnection.Close();

                dcnConnection.Dispose();
                if (dcmdCommand != null) dcmdCommand.Dispose();
                dpParam = null;
               
            }

           
           
        }
        #endregion Document Checkin/Checkout
        #region Document Annotaion Section
        /// <summary>
        /// Stores one annotation for an attachment, tagged with its type, value, location, creator,
        /// version number and publish flag. P_ID is declared as an Output parameter so the
        /// procedure can write to it. All other values are inputs taken straight from the
        /// arguments.
        /// </summary>
        public void vSaveAnnotaion(long DocumentID, int DocumentSerial, int AnnotationType,string AnnotaionValue, string AnnotationLocation, string UserName, Int32 VersionNO,Int32 nIS_PUBLISHED) 
        {
            OracleCommand vcmdCommand = null;                                     
            OracleParameter vpParam = null;

            string connectionString = null;
            OracleConnection vcnConnection = null;
           

                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                vcnConnection = new OracleConnection(connectionString);
                vcmdCommand = new OracleCommand();

                vcmdCommand.CommandText = "DBPKG_USER_Objects.SAVE_ANNOTATION";
                vcmdCommand.Connection = vcnConnection;
                vcmdCommand.CommandType = CommandType.StoredProcedure;

                //output parameter - The output will be the annotation ID
                vpParam = new OracleParameter("P_ID", OracleType.Number);
                vpParam.Direction = ParameterDirection.Output;
                vcmdCommand.Parameters.Add(vpParam);

                vpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                vpParam.Value = DocumentID;
                vcmdCommand.Parameters.Add(vpParam);

                vpParam = new OracleParameter("P_WFL_ATT_SERIAL", OracleType.Number);
                vpParam.Value = DocumentSerial;
                vcmdCommand.Parameters.Add(vpParam);

                vpParam = new OracleParameter("P_ANNOTATION_TYPE", OracleType.Number);
                vpParam.Value = AnnotationType;
                vcmdCommand.Parameters.Add(vpParam);


                vpParam = new OracleParameter("P_ANNOTATION_VALUE", OracleType.VarChar);
                vpParam.Value = AnnotaionValue;
                vcmdCommand.Parameters.Add(vpParam);

                vpParam = new OracleParameter("P_ANNOTATION_LOCATION", OracleType.VarChar);
                vpParam.Value = AnnotationLocation;
                vcmdCommand.Parameters.Add(vpParam);

                vpParam = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
                vpParam.Value = UserName;
                vcmdCommand.Parameters.Add(vpParam);

                //save this annotation for the given version of the document
                vpParam = new OracleParameter("P_Version_NO", OracleType.Number);
                vpParam.Value = VersionNO;
                vcmdCommand.Parameters.Add(vpParam);

                //tag the annotation with the document status published or not
                vpParam = new OracleParameter("P_IS_PUBLISHED", OracleType.Number);
                vpParam.Value = nIS_PUBLISHED;
                vcmdCommand.Parameters.Add(vpParam);

                // Opened only after every parameter is set. Both the success path and the catch
                // close the connection themselves, and the finally disposes the connection and
                // command either way.
                if (vcnConnection.State == ConnectionState.Closed) vcnConnection.Open();
                try
                {

                    vcmdCommand.ExecuteNonQuery();
                    vcnConnection.Close();

                }
                catch (Exception ex)
                {
                    vcnConnection.Close();
                    throw ex;
                }
                finally
                {
                    vcnConnection.Dispose();
                    vcmdCommand.Dispose();
                    vpParam = null;
                }

           
        }
        /// <summary>
        /// Deletes annotations matching the document id, attachment serial and creator, using the
        /// same open-then-try pattern as vSaveAnnotaion. Unlike the read methods, an empty or null
        /// UserName is sent as given rather than mapped to DBNull.
        /// </summary>
        public void vUndoAnnotaion(long DocumentID, int DocumentSerial, string UserName)
        {
            OracleCommand vcmdCommand = null;
            OracleParameter vpParam = null;

            string connectionString = null;
            OracleConnection vcnConnection = null;


            connectionString = DatabaseConfig.WorkflowDBConnectionString;
            vcnConnection = new OracleConnection(connectionString);
            vcmdCommand = new OracleCommand();

            vcmdCommand.CommandText = "DBPKG_USER_Objects.DELETE_ANNOTATION";
            vcmdCommand.Connection = vcnConnection;
            vcmdCommand.CommandType = CommandType.StoredProcedure;

            
            vpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
            vpParam.Value = DocumentID;
            vcmdCommand.Parameters.Add(vpParam);

            vpParam = new OracleParameter("P_WFL_ATT_SERIAL", OracleType.Number);
            vpParam.Value = DocumentSerial;
            vcmdCommand.Parameters.Add(vpParam);

           
            vpParam = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
            vpParam.Value = UserName;
            vcmdCommand.Parameters.Add(vpParam);

            // The connection must be open before ExecuteNonQuery; the try that follows covers only
            // the execute and the close.
            if (vcnConnection.State == ConnectionState.Closed) vcnConnection.Open();
            try
            {

                vcmdCommand.ExecuteNonQuery();
                vcnConnection.Close();

            }
            catch (Exception ex)
            {
                vcnConnection.Close();
                throw ex;
            }
            finally
            {
                vcnConnection.Dispose();
                vcmdCommand.Dispose();
                vpParam = null;
            }

           
        }

        /// <summary>
        /// Fills a new table with an attachment's annotations, optionally filtered by creator and
        /// publish flag. There is no explicit Open because Fill opens the closed connection and
        /// closes it afterwards. The finally therefore only disposes.
        /// </summary>
        public DataTable dtGetDocumentAnnotations(long DocumentID, int DocumentSerial, string UserName, int? IsPublished)
        {
            OracleCommand vcmdCommand = null;
            OracleDataAdapter daDataAdapter = null;
            OracleParameter dpParam = null;

            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                vcmdCommand = new OracleCommand();

                vcmdCommand.CommandText = "DBPKG_USER_Objects.GET_ATTACHMENT_ANNOTATIONS";
                vcmdCommand.Connection = dcnConnection;
                vcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                dpParam.Value = DocumentID;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_WFL_ATT_SERIAL", OracleType.Number);
                dpParam.Value = DocumentSerial;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
                // A null or empty UserName is sent as DBNull: "" sends NULL, while "user1" sends
                // "user1". The cast to object gives both branches of the conditional a common
                // type.
                dpParam.Value = !string.IsNullOrEmpty(UserName)?UserName:(object)DBNull.Value;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_IS_PUBLISHED", OracleType.Number);
                // A null IsPublished becomes DBNull, while any value, including 0, is sent as a
                // number. A null filter and a 0 filter are therefore different requests.
                dpParam.Value = !IsPublished.HasValue ? (object)DBNull.Value : IsPublished.Value;
                vcmdCommand.Parameters.Add(dpParam);

                // The output cursor is added after all inputs and carries the rows that Fill
                // copies into dtSelect.
                dpParam = new OracleParameter("RefSelect", OracleType.Cursor);
                dpParam.Direction = ParameterDirection.Output;
                vcmdCommand.Parameters.Add(dpParam);

                daDataAdapter = new OracleDataAdapter(vcmdCommand);
                daDataAdapter.Fill(dtSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // No Close is needed here, since Fill has already returned the connection to
                // Closed, and Dispose closes an open connection in any case.
                dcnConnection.Dispose();
                vcmdCommand.Dispose();
                dpParam = null;
                daDataAdapter.Dispose();
            }

            return dtSelect;
        }
        
        /// <summary>
        /// Takes only a document id, with no serial, creator, publish or version filter applied on
        /// this side. The id is Int32 here, while the other methods take long. The cursor's rows go
        /// into a new table.
        /// </summary>
        public DataTable GetAnnotationsByDocumentId( Int32 nDocId)
        {
            OracleCommand vcmdCommand = null;
            OracleDataAdapter daDataAdapter = null;
            OracleParameter dpParam = null;

            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            //getting the Annotations 
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                vcmdCommand = new OracleCommand();

                vcmdCommand.CommandText = "DBPKG_USER_Objects.GET_ANNOTATIONS_BY_DOCID";
                vcmdCommand.Connection = dcnConnection;
                vcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                dpParam.Value = nDocId;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("RefSelect", OracleType.Cursor);
                dpParam.Direction = ParameterDirection.Output;
                vcmdCommand.Parameters.Add(dpParam);

                daDataAdapter = new OracleDataAdapter(vcmdCommand);
                daDataAdapter.Fill(dtSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dcnConnection.Dispose();
                vcmdCommand.Dispose();
                dpParam = null;
                daDataAdapter.Dispose();
            }

            return dtSelect;
        }
        /// <summary>
        /// Works like dtGetDocumentAnnotations with one more input, VersionNO, which is always sent
        /// as a number. The creator and publish filters use the same null-to-DBNull mapping.
        /// </summary>
        public DataTable dtGetAnnotationsByVersion(long DocumentID, int DocumentSerial, string UserName, int? IsPublished, int VersionNO)
        {
            OracleCommand vcmdCommand = null;
            OracleDataAdapter daDataAdapter = null;
            OracleParameter dpParam = null;

            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                vcmdCommand = new OracleCommand();

                vcmdCommand.CommandText = "DBPKG_USER_Objects.GET_ANNOTATIONS_BY_VERSION";
                vcmdCommand.Connection = dcnConnection;
                vcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                dpParam.Value = DocumentID;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_WFL_ATT_SERIAL", OracleType.Number);
                dpParam.Value = DocumentSerial;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_CREATED_BY", OracleType.VarChar);
                // Same mapping as above: null or empty becomes NULL on the database side.
                dpParam.Value = !string.IsNullOrEmpty(UserName) ? UserName : (object)DBNull.Value;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_IS_PUBLISHED", OracleType.Number);
                dpParam.Value = !IsPublished.HasValue ? (object)DBNull.Value : IsPublished.Value;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_Version_NO", OracleType.Number);
                dpParam.Value = VersionNO;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("RefSelect", OracleType.Cursor);
                dpParam.Direction = ParameterDirection.Output;
                vcmdCommand.Parameters.Add(dpParam);

                daDataAdapter = new OracleDataAdapter(vcmdCommand);
                daDataAdapter.Fill(dtSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dcnConnection.Dispose();
                vcmdCommand.Dispose();
                dpParam = null;
                daDataAdapter.Dispose();
            }

            return dtSelect;
        }

        /// <summary>
        /// Reads annotation version rows for one attachment into a new table, filtered only by the
        /// optional publish flag. A null flag is sent as DBNull, so no publish value is passed to
        /// the procedure.
        /// </summary>
        public DataTable GetVersions(long DocumentID, int DocumentSerial, int? IsPublished)
        {
            OracleCommand vcmdCommand = null;
            OracleDataAdapter daDataAdapter = null;
            OracleParameter dpParam = null;

            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                vcmdCommand = new OracleCommand();

                vcmdCommand.CommandText = "DBPKG_USER_Objects.GET_ANNOTATION_VERSIONS";
                vcmdCommand.Connection = dcnConnection;
                vcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                dpParam.Value = DocumentID;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_WFL_ATT_SERIAL", OracleType.Number);
                dpParam.Value = DocumentSerial;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_IS_PUBLISHED", OracleType.Number);
                // Any value, including 0, is sent as a number; only null becomes DBNull.
                dpParam.Value = !IsPublished.HasValue ? (object)DBNull.Value : IsPublished.Value;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("RefSelect", OracleType.Cursor);
                dpParam.Direction = ParameterDirection.Output;
                vcmdCommand.Parameters.Add(dpParam);

                daDataAdapter = new OracleDataAdapter(vcmdCommand);
                daDataAdapter.Fill(dtSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dcnConnection.Dispose();
                vcmdCommand.Dispose();
                dpParam = null;
                daDataAdapter.Dispose();
            }

            return dtSelect;
        }
        /// <summary>
        /// get document versions data
        /// </summary>
        /// <param name="DocumentID">document ID</param>
        /// <param name="DocumentSerial">document serial</param>
        /// <returns>the data table of all document versions</returns>
        public DataTable GetDocumentVersions(long DocumentID, int DocumentSerial)
        {
            // Uses the same adapter and cursor pattern as GetVersions, with a different procedure
            // and no publish filter. Fill opens and closes the connection itself, and the finally
            // releases the connection, command and adapter.
            OracleCommand vcmdCommand = null;
            OracleDataAdapter daDataAdapter = null;
            OracleParameter dpParam = null;

            DataTable dtSelect = new DataTable();
            string connectionString = null;
            OracleConnection dcnConnection = null;
            try
            {
                connectionString = DatabaseConfig.WorkflowDBConnectionString;
                dcnConnection = new OracleConnection(connectionString);
                vcmdCommand = new OracleCommand();

                vcmdCommand.CommandText = "DBPKG_USER_Objects.GET_DOCUMENT_VERSIONS";
                vcmdCommand.Connection = dcnConnection;
                vcmdCommand.CommandType = CommandType.StoredProcedure;

                dpParam = new OracleParameter("P_WFL_DOC_ID", OracleType.Number);
                dpParam.Value = DocumentID;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("P_WFL_ATT_SERIAL", OracleType.Number);
                dpParam.Value = DocumentSerial;
                vcmdCommand.Parameters.Add(dpParam);

                dpParam = new OracleParameter("RefSelect", OracleType.Cursor);
                dpParam.Direction = ParameterDirection.Output;
                vcmdCommand.Parameters.Add(dpParam);

                daDataAdapter = new OracleDataAdapter(vcmdCommand);
                daDataAdapter.Fill(dtSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dcnConnection.Dispose();
                vcmdCommand.Dispose();
                dpParam = null;
                daDataAdapter.Dispose();
            }

            return dtSelect;
        }
        #endregion Document Annotaion
    }
}
