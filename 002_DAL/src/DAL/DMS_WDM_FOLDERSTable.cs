/*
 * Holds one folder record's values as boxed objects that start as DBNull. It uses the folder
 * number among them to read that folder's sub-folders from PKG_DMS.SPU_GET_SUB_FOLDERS. Callers
 * set FOLDER_NO through its property, or leave it DBNull, and then call GetSubFolders, which
 * returns the procedure's ref cursor as a DataTable.
 */
using System;
using System.Data.OracleClient;
using System.Data;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.DMS
{
    #region Class
    public class WDM_FOLDERSTable
    {

        // Stored Procedure names
        private const string _PKG_DMS_SPU_GET_SUB_FOLDERS = "PKG_DMS.SPU_GET_SUB_FOLDERS";




        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        // Declare objects
        private object _FOLDER_NO = DBNull.Value;
        /// <summary>
        /// Each field is typed object so it can hold either a value or DBNull. Each getter casts
        /// straight to its type, so reading a property while its field still holds DBNull throws
        /// InvalidCastException.
        /// </summary>
        private object _FOLDER_PATH = DBNull.Value;
        private object _WDM_CAB_NO = DBNull.Value;
        private object _WDM_CAB_NO2 = DBNull.Value;
        private object _WDM_FOLDER_NO2 = DBNull.Value;
        private object _FOLDER_NAME = DBNull.Value;


        // Declare OracleConnections
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;


        #region Public Properties
        public long FOLDER_NO
        {
            get { return (long)_FOLDER_NO; }
            set { _FOLDER_NO = value; }
        }

        public string FOLDER_PATH
        {
            get { return (string)_FOLDER_PATH; }
            // A null string is stored as DBNull rather than null, matching the DBNull convention
            // of the other fields.
            set { if (value != null) { _FOLDER_PATH = value; } else { _FOLDER_PATH = DBNull.Value; } }
        }
        public int WDM_CAB_NO
        {
            get { return (int)_WDM_CAB_NO; }
            set { _WDM_CAB_NO = value; }
        }

        public int WDM_CAB_NO2
        {
            get { return (int)_WDM_CAB_NO2; }
            set { _WDM_CAB_NO2 = value; }
        }

        public long WDM_FOLDER_NO2
        {
            get { return (long)_WDM_FOLDER_NO2; }
            set { _WDM_FOLDER_NO2 = value; }
        }

        public string FOLDER_NAME
        {
            get { return (string)_FOLDER_NAME; }
            set { if (value != null) { _FOLDER_NAME = value; } else { _FOLDER_NAME = DBNull.Value; } }
        }


        /// <summary>
        /// Resets the folder number so that GetSubFolders sends a database NULL for P_Folder_No.
        /// </summary>
        public void SetFOLDER_NOToDBNull()
        {
            _FOLDER_NO = DBNull.Value;
        }
        public void SetFOLDER_PATHToDBNull()
        {
            _FOLDER_PATH = DBNull.Value;
        }


        public void SetWDM_CAB_NOToDBNull()
        {
            _WDM_CAB_NO = DBNull.Value;
        }

        public void SetWDM_CAB_NO2ToDBNull()
        {
            _WDM_CAB_NO2 = DBNull.Value;
        }

        public void SetWDM_FOLDER_NO2ToDBNull()
        {
            _WDM_FOLDER_NO2 = DBNull.Value;
        }

        public void SetFOLDER_NAMEToDBNull()
        {
            _FOLDER_NAME = DBNull.Value;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the folder number is sent to the procedure; the cabinet, path and name fields are
        /// not passed.
        /// </summary>
        public DataTable GetSubFolders()
        {
            // create a OracleDataAdapter and DataTable
            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();



            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = _PKG_DMS_SPU_GET_SUB_FOLDERS;

            OracleParameter parameter_key = new OracleParameter("P_Folder_No", OracleType.Number);
            parameter_key.Direction = ParameterDirection.Input;
            // _FOLDER_NO is passed as it is stored, so if FOLDER_NO was never set or was reset,
            // DBNull reaches Oracle as NULL.
            parameter_key.Value = _FOLDER_NO;
            _cmdCommand.Parameters.Add(parameter_key);


            OracleParameter parRecords = new OracleParameter("p_ref_cur", OracleType.Cursor);
            parRecords.Direction = ParameterDirection.Output;
            parRecords.Value = null;
            _cmdCommand.Parameters.Add(parRecords);

            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill opens and closes the connection itself; the table's columns come from the
            // cursor that the procedure returns in p_ref_cur.
            _dataAdapter.Fill(dt);
            return dt;
        }

        #endregion


    }
    #endregion
}
