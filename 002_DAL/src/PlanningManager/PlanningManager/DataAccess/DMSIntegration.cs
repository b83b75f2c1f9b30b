/*
 * Calls stored procedures in an Oracle package named DMS_INTEGRATION to list applications, fetch
 * one application's data and resolve a folder path, and to add, update or delete mapping rows; it
 * also reads mapping rows from an Excel sheet over OLE DB. At the start of every Oracle method the
 * three shared fields get a new connection, command and adapter, so only the connection string
 * carries over between calls. The read methods take a ref cursor back through the P_REF_CUR output
 * parameter and leave opening and closing the connection to the adapter's Fill. The write methods
 * open and close the connection themselves.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Data.OleDb;
using MIBERA.Workflow.Configuration;

namespace DAL.DMSIntegration
{
    public class DMSIntegration
    {
        /// <summary>
        /// Read from the workflow configuration when the instance is created, then reused by every
        /// Oracle method.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        /// <summary>
        /// These three fields are overwritten at the start of each Oracle method and hold only the
        /// objects from the most recent call.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;


        /// <summary>
        /// Runs the procedure with no inputs and returns whatever rows and columns its cursor
        /// yields; it returns an empty table if the cursor has no rows.
        /// </summary>
        public DataTable dtGet_All_Applications()
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DMS_INTEGRATION.GET_ALL_APPLICATIONS";

            // The output cursor is what Fill reads as the result set; without it the adapter would
            // have no rows to load.
            OracleParameter p = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p.Direction = ParameterDirection.Output;
            p.Value = null;
            _cmdCommand.Parameters.Add(p);

            _dataAdapter.SelectCommand = _cmdCommand;
     
            // Fill opens the closed connection itself and closes it again afterwards, so no
            // explicit Open or Close is needed here.
            _dataAdapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Same cursor pattern as the method above, with one optional numeric filter passed as
        /// P_ID.
        /// </summary>
        public DataTable dtGet_Application_Data(int? nID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString =  _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DMS_INTEGRATION.Get_Application_Data";

            OracleParameter p = new OracleParameter("P_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            // Both null and zero are sent as a database NULL; for example, nID = 0 sends NULL, and
            // nID = 5 sends 5.
            if(nID == 0 || nID == null)
            {
                p.Value = DBNull.Value;
            }
            else
            {
                p.Value = nID;
            }
            // Marks the parameter as accepting DBNull, which the branch above may assign.
            p.IsNullable = true;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p.Direction = ParameterDirection.Output;
            p.Value = null;
            _cmdCommand.Parameters.Add(p);

            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(dt);

            return dt;
        }


        /// <summary>
        /// Looks up a folder by number and returns the FOLDER_PATH column of the first returned
        /// row; any further rows are ignored.
        /// </summary>
        public string sGet_Folder_Path(int nFolderID)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DMS_INTEGRATION.GET_FOLDER_PATH";

            //P_FOLDER_NO
            OracleParameter p = new OracleParameter("P_FOLDER_NO", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nFolderID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            p.Direction = ParameterDirection.Output;
            p.Value = null;
            _cmdCommand.Parameters.Add(p);


            _dataAdapter.SelectCommand = _cmdCommand;

            _dataAdapter.Fill(dt);

            // With no rows the result is String.Empty. A NULL path in the first row also gives an
            // empty string, because DBNull converts to "". If the cursor has no FOLDER_PATH
            // column, the indexer throws.
            return dt.Rows.Count > 0 ? dt.Rows[0]["FOLDER_PATH"].ToString() : String.Empty;
        }

        /// <summary>
        /// Inserts a mapping through a procedure that reports its status in P_OUTPUT. It returns
        /// false when execution throws or when the status is exactly "error", and true for any
        /// other status text.
        /// </summary>
        public bool bAdd_DMS_Integraation_Mapping(int nID, int nCamAppID, int nDMSFolderID, string sPhysicalPath, int nFrequencyType, DateTime? dtFrequencyStartDate, string sDocumentDescription)
        {
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DMS_INTEGRATION.ADD_DMS_Integration_MAPPING";

            OracleParameter p = new OracleParameter("P_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_CAM_APP_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nCamAppID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_DMS_FOLDER_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nDMSFolderID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_PHYSICAL_PATH", OracleType.VarChar);
            p.Direction = ParameterDirection.Input;
            p.Value = sPhysicalPath;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_FREQUENCY_TYPE", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nFrequencyType;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_DOCUMENT_DESCRIPTION", OracleType.VarChar);
            p.Direction = ParameterDirection.Input;
            p.Value = sDocumentDescription;
            _cmdCommand.Parameters.Add(p);

            // Kept in its own variable because p is reused for the next parameter, and the status
            // must be read after execution. A varchar output needs a Size; 100 characters is the
            // room given for the status.
            OracleParameter pOutput = new OracleParameter("P_OUTPUT", OracleType.VarChar);
            pOutput.Direction = ParameterDirection.Output;
            pOutput.Size = 100;
            pOutput.Value = null;
            _cmdCommand.Parameters.Add(pOutput);


            p = new OracleParameter("P_FREQUENCY_START_DATE", OracleType.DateTime);
            p.Direction = ParameterDirection.Input;
            // A missing start date is sent as a database NULL rather than as a default DateTime.
            if (dtFrequencyStartDate == null)
            {
                p.Value = DBNull.Value;
            }
            else
            {
                p.Value = dtFrequencyStartDate;
            }
            _cmdCommand.Parameters.Add(p);


            // Open sits outside the try, so a connection failure throws to the caller instead of
            // returning false.
            _conConnection.Open();
            try
            {
                _cmdCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // The connection is closed before returning false, so a failed call does not leave
                // it open.
                _conConnection.Close();
                return false;
            }
            
            // The status is read before Close; it is the text the procedure wrote into P_OUTPUT.
            string sStatus = pOutput.Value.ToString();
            _conConnection.Close();

            // The comparison is exact and case-sensitive, so "ERROR" or "error " would count as
            // success.
            if ("error".Equals(sStatus))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Updates a mapping. It takes the same inputs as the add method plus P_NEW_ID, and uses
        /// the same rule to turn the outcome into a bool: an exception or an "error" status gives
        /// false.
        /// </summary>
        public bool bUpdate_DMS_Integraation_Mapping(int nID, int nCamAppID, int nDMSFolderID, string sPhysicalPath, int nFrequencyType, DateTime? dtFrequencyStartDate, int sNewID, string sDocumentDescription)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DMS_INTEGRATION.UPDATE_DMS_Integration_MAPPING";

            OracleParameter p = new OracleParameter("P_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_CAM_APP_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nCamAppID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_DMS_FOLDER_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nDMSFolderID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_PHYSICAL_PATH", OracleType.VarChar);
            p.Direction = ParameterDirection.Input;
            p.Value = sPhysicalPath;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_FREQUENCY_TYPE", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nFrequencyType;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_NEW_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = sNewID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_DOCUMENT_DESCRIPTION", OracleType.VarChar);
            p.Direction = ParameterDirection.Input;
            p.Value = sDocumentDescription;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_FREQUENCY_START_DATE", OracleType.DateTime);
            p.Direction = ParameterDirection.Input;
            if (dtFrequencyStartDate == null)
            {
                p.Value = DBNull.Value;
            }
            else
            {
                p.Value = dtFrequencyStartDate;
            }
            _cmdCommand.Parameters.Add(p);

            // Added last, so p still refers to this output parameter when the status is read after
            // execution. This method allows 150 characters for the status.
            p = new OracleParameter("P_OUTPUT", OracleType.VarChar);
            p.Direction = ParameterDirection.Output;
            p.Value = null;
            p.Size = 150;
            _cmdCommand.Parameters.Add(p);

            _conConnection.Open();
            try
            {
                _cmdCommand.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                _conConnection.Close();
                return false;
            }
            // p is the P_OUTPUT parameter here because it was the last one assigned before
            // execution.
            string sStatus = p.Value.ToString();
            _conConnection.Close();

            if ("error".Equals(sStatus))
            {
                return false;
            }
            else
            {
                return true;
            }
           
        }

        /// <summary>
        /// Deletes the mapping identified by P_ID and P_CAM_APP_ID. No status comes back, and any
        /// exception from Open or ExecuteNonQuery reaches the caller.
        /// </summary>
        public void vDelete_DMS_Integration_Mapping(int nID, int nCamAppID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DMS_INTEGRATION.DELETE_DMS_Integration_MAPPING";

            OracleParameter p = new OracleParameter("P_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nID;
            _cmdCommand.Parameters.Add(p);

            p = new OracleParameter("P_CAM_APP_ID", OracleType.Number);
            p.Direction = ParameterDirection.Input;
            p.Value = nCamAppID;
            _cmdCommand.Parameters.Add(p);

            _conConnection.Open();

            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();
        }

        /// <summary>
        /// Loads mapping rows from the first worksheet of an Excel file. It returns the table on
        /// success and null on an OLE DB error; other exceptions reach the caller.
        /// </summary>
        public DataTable dtGet_Application_From_Excel(string sFileExtension, string sPath)
        {

            OleDbConnection oleDBconnection;
            // The extension check ignores case, so ".XLS" also takes the Excel 8.0 branch. Every
            // other extension uses Excel 12.0 properties. Both branches set HDR so that the first
            // sheet row is read as column headers.
            if (".xls".Equals(sFileExtension.ToLower()))
            {
                oleDBconnection = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sPath + ";Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=2\"");
            }
            else
            {
                oleDBconnection = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sPath +"" +
                        ";Extended Properties='Excel 12.0;HDR=YES;IMEX=1;';");
            }
                    
                try
                {
                    oleDBconnection .Open();
                   
                    OleDbCommand cmd = new OleDbCommand();
                    OleDbDataAdapter oleda = new OleDbDataAdapter();
                    DataTable dt = new DataTable();

                    cmd.Connection = oleDBconnection;
                    cmd.CommandType = CommandType.Text;
                    // Columns are picked out by their exact header text, type hints included, and
                    // renamed to the procedure-style names. If any header is missing or differs,
                    // the query fails with an OleDbException and the method returns null. Only
                    // Sheet1 is read, and no description column is selected.
                    cmd.CommandText = "SELECT [ID (Integer)] as ID,[CAM_APP_ID (Integer)] as CAM_APP_ID, [DMS_FOLDER_ID (Integer)] as DMS_FOLDER_ID, [PHYSICAL_PATH (String)] as PHYSICAL_PATH, [FREQUENCY_TYPE (Fixed =0, Daily=1, Monthly=2, Yearly=3)] as FREQUENCY_TYPE, [FREQUENCY_START_DATE (mm-dd-yyyy)] as FREQUENCY_START_DATE FROM [Sheet1$]";

                    oleda = new OleDbDataAdapter(cmd);
                    oleda.Fill(dt);

                    return dt;
                }
                catch (OleDbException ex)
                {

                    // The exception is swallowed, so callers must check for null.
                    return null;
                }
                finally
                {
                    // This runs both after the return in the try and after the catch, so the
                    // workbook connection is closed on either path.
                    oleDBconnection.Close();
                }



          
        }



    }
}
