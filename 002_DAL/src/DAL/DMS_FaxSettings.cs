/*
 * Wraps the fax rows of the Oracle package Pkg_DMS. Insert, Update and Delete each run one stored
 * procedure with input parameters and return nothing. GetAllFaxes and GetOneFax read a ref cursor
 * output into a new DataTable. Every method builds a fresh connection and command from the
 * workflow connection string and stores them in the instance fields, so the methods can be called
 * in any order with no set-up. Only DEPARTMENT is turned into DBNull when null; the other strings
 * go to the database as given.
 */
using System;
using System.Data.OracleClient;
using System.Data;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.DMS
{
    #region Class
    public class FaxSettings
    {
        #region Fields
        /// <summary>
        /// Read from the configuration once, when the object is created; every connection this
        /// instance makes later uses this value.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Reassigned by every method, so these fields hold only the objects of the most recent
        /// call.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;


        #endregion

        #region Methods
        /// <summary>
        /// Adds a fax row through Pkg_DMS.DBP_INSERT_FAX; the parameter names below must match the
        /// procedure's argument names.
        /// </summary>
        public void Insert(string IP, string NAME, string DEPARTMENT, string CREATED_BY)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.DBP_INSERT_FAX";

            OracleParameter parIP = _cmdCommand.Parameters.Add("P_IP", OracleType.VarChar);
            parIP.Direction = ParameterDirection.Input;
            parIP.Value = IP;

            OracleParameter parNAME = _cmdCommand.Parameters.Add("P_NAME", OracleType.VarChar);
            parNAME.Direction = ParameterDirection.Input;
            parNAME.Value = NAME;

            OracleParameter parDEPARTMENT = _cmdCommand.Parameters.Add("P_DEPARTMENT", OracleType.VarChar);
            parDEPARTMENT.Direction = ParameterDirection.Input;
            // A null department is sent as DBNull so the column is stored as a database NULL.
            parDEPARTMENT.Value = DEPARTMENT == null ? (object)DBNull.Value : DEPARTMENT;

            OracleParameter parCREATED_BY = _cmdCommand.Parameters.Add("P_CREATED_BY", OracleType.VarChar);
            parCREATED_BY.Direction = ParameterDirection.Input;
            parCREATED_BY.Value = CREATED_BY;


            _conConnection.Open();
            // The finally block closes the connection even when the procedure raises an Oracle
            // error, and that exception still reaches the caller.
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

        }

        /// <summary>
        /// Changes the row whose key is ID through DBP_UPDATE_FAX; unlike Insert it takes no
        /// creator argument.
        /// </summary>
        public void Update(int ID, string IP, string NAME, string DEPARTMENT)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.DBP_UPDATE_FAX";

            OracleParameter parID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            parID.Direction = ParameterDirection.Input;
            parID.Value = ID;

            OracleParameter parIP = _cmdCommand.Parameters.Add("P_IP", OracleType.VarChar);
            parIP.Direction = ParameterDirection.Input;
            parIP.Value = IP;

            OracleParameter parNAME = _cmdCommand.Parameters.Add("P_NAME", OracleType.VarChar);
            parNAME.Direction = ParameterDirection.Input;
            parNAME.Value = NAME;

            OracleParameter parDEPARTMENT = _cmdCommand.Parameters.Add("P_DEPARTMENT", OracleType.VarChar);
            parDEPARTMENT.Direction = ParameterDirection.Input;
            parDEPARTMENT.Value = DEPARTMENT == null ? (object)DBNull.Value : DEPARTMENT;

            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Removes the row with the given ID through DBP_DELETE_FAX; the ID is bound as an Oracle
        /// NUMBER.
        /// </summary>
        public void Delete(int ID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.DBP_DELETE_FAX";


            OracleParameter parID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            parID.Direction = ParameterDirection.Input;
            parID.Value = ID;




            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();

        }

        /// <summary>
        /// Returns the rows the procedure places in its ref cursor as a new DataTable whose columns
        /// are taken from that cursor.
        /// </summary>
        public DataTable GetAllFaxes()
        {

            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.DBP_GET_ALL_FAXES";

            // The procedure hands back its rows through this output cursor parameter, and the
            // adapter reads the cursor's result set to fill the table.
            OracleParameter parRecords = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            parRecords.Direction = ParameterDirection.Output;
            parRecords.Value = null;


            _dataAdapter.SelectCommand = _cmdCommand;
            // The connection is not opened here because Fill opens the closed connection itself
            // and closes it again once the rows are read.
            _dataAdapter.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Follows the same steps as GetAllFaxes but also sends ID; which rows come back depends on
        /// what the procedure selects for that ID.
        /// </summary>
        public DataTable GetOneFax(int ID)
        {

            DataTable dt = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;

            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "Pkg_DMS.DBP_GetOneFax";


            OracleParameter parID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            parID.Direction = ParameterDirection.Input;
            parID.Value = ID;

            OracleParameter parRecords = _cmdCommand.Parameters.Add("P_REF_CUR", OracleType.Cursor);
            parRecords.Direction = ParameterDirection.Output;
            parRecords.Value = null;


            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

            return dt;
        }
        #endregion
    }
    #endregion
}
