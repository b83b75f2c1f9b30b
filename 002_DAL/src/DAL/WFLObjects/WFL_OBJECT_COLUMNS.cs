/*
 * Wraps stored procedures in the dbpkg_wfl_objects package for rows that pair a column name and
 * alias with a table id and an object id. Each public method builds a fresh connection and command
 * from the configured connection string, binds named parameters, runs one procedure, and hands
 * back an output parameter, a filled DataTable, or values copied into ref arguments. The instance
 * fields only hold the objects of the latest call, and every method reassigns them before use, so
 * no method depends on another having run first. Insert returns the id produced by the procedure,
 * and that id is the key Load, Update and Delete take.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECT_COLUMNS
    {
        /// <summary>
        /// Connection, command, adapter and reader of the most recent call. Every method assigns
        /// new instances here before using them, so nothing carries over from one call to the next.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;
        private OracleDataReader _dtrDataReader;

        /// <summary>
        /// Parameter handles, reassigned by whichever method binds a parameter of that name. They
        /// are kept only so a method can set direction, value and size after Parameters.Add
        /// returns.
        /// </summary>
        private OracleParameter _RefCursor;
        private OracleParameter _ERR_MSG;
        private OracleParameter _WFL_TBL_ID;
        private OracleParameter _WFL_OBJ_ID;
        private OracleParameter _COLUMN_ALIAS;
        private OracleParameter _COLUMN_NAME;
        private OracleParameter _IS_PRIMARY;
        private OracleParameter _CREATED_BY;
        private OracleParameter _ID;

        /// <summary>
        /// Read once when the instance is constructed, so a later change to DatabaseConfig reaches
        /// only instances created afterwards.
        /// </summary>
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Deletes a record 
        /// </summary>
        public string Delete(int ID)
        {

            // The connection is created unopened and is opened only after every parameter is
            // bound, which keeps it open for as short a time as possible.
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // The delete itself happens inside the stored procedure. This method sends only the
            // key and collects the message the procedure writes back.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_COLUMNS_DELETE";
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            // Output VarChar parameters need a Size so the provider can reserve a buffer for the
            // returned text; 200 sets that buffer for the message.
            _ERR_MSG = _cmdCommand.Parameters.Add("P_ERR_MSG", OracleType.VarChar);
            _ERR_MSG.Direction = ParameterDirection.Output;
            _ERR_MSG.Value = null;
            _ERR_MSG.Size = 200;
            _conConnection.Open();
            // The try/finally closes the connection even when the procedure raises an Oracle
            // error. That error then reaches the caller as an exception, and no message is
            // returned.
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // Output values are copied into the parameter during execution, so reading them after
            // Close still works.
            return _cmdCommand.Parameters["P_ERR_MSG"].Value.ToString();
        }

        /// <summary>
        /// Inserts a new record into the DataBase
        /// </summary>
        public int Insert(int WFL_TBL_ID, int WFL_OBJ_ID, string COLUMN_ALIAS, string COLUMN_NAME, int ID, 
            int IS_PRIMARY, int CREATED_BY)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // All seven values go to the procedure. The row id is not chosen here but comes back
            // from the procedure.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_COLUMNS_INSERT";
            _WFL_TBL_ID = _cmdCommand.Parameters.Add("P_WFL_TBL_ID", OracleType.Number);
            _WFL_TBL_ID.Direction = ParameterDirection.Input;
            _WFL_TBL_ID.Value = WFL_TBL_ID;
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            _COLUMN_ALIAS = _cmdCommand.Parameters.Add("P_COLUMN_ALIAS", OracleType.VarChar);
            _COLUMN_ALIAS.Direction = ParameterDirection.Input;
            _COLUMN_ALIAS.Value = COLUMN_ALIAS;
            _COLUMN_NAME = _cmdCommand.Parameters.Add("P_COLUMN_NAME", OracleType.VarChar);
            _COLUMN_NAME.Direction = ParameterDirection.Input;
            _COLUMN_NAME.Value = COLUMN_NAME;
            _IS_PRIMARY = _cmdCommand.Parameters.Add("P_IS_PRIMARY", OracleType.Number);
            _IS_PRIMARY.Direction = ParameterDirection.Input;
            _IS_PRIMARY.Value = IS_PRIMARY;
            _CREATED_BY = _cmdCommand.Parameters.Add("P_CREATED_BY", OracleType.Number);
            _CREATED_BY.Direction = ParameterDirection.Input;
            _CREATED_BY.Value = CREATED_BY;

            // Because the direction is Output, the value the procedure writes replaces the ID
            // argument assigned here. The caller's ID only fills the parameter until execution.
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Output;
            _ID.Value = ID;
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // Example: if the procedure sets P_ID to 42, the method returns 42. Convert.ToInt32
            // turns the Oracle NUMBER value into an int.
            return Convert.ToInt32(_cmdCommand.Parameters["P_ID"].Value);
        }

        /// <summary>
        /// Loads record based on ID
        /// </summary>
        public void Load(ref int WFL_TBL_ID, ref int WFL_OBJ_ID, ref string COLUMN_ALIAS, ref string COLUMN_NAME, ref int ID, ref int IS_PRIMARY, ref int CREATED_BY)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_COLUMNS_LOAD";
            // Only ID is read as input. The other ref arguments are pure outputs, filled from the
            // matching row.
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            // The procedure returns its rows through this REF CURSOR output parameter, and
            // ExecuteReader exposes that cursor as the reader.
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;
            _conConnection.Open();
            try
            {
                _dtrDataReader = _cmdCommand.ExecuteReader();
                // With no matching row, nothing is assigned and every ref argument keeps the value
                // the caller passed in.
                if (_dtrDataReader.HasRows)
                {
                    // Only the first row is copied; any further rows from the cursor are ignored.
                    _dtrDataReader.Read();
                    // The column names used here must match the names the cursor returns.
                    // Convert.ToInt32 accepts the decimal values that Oracle NUMBER columns arrive
                    // as.
                    WFL_TBL_ID = Convert.ToInt32(_dtrDataReader["WFL_TBL_ID"]);
                    WFL_OBJ_ID = Convert.ToInt32(_dtrDataReader["WFL_OBJ_ID"]);
                    COLUMN_ALIAS = Convert.ToString(_dtrDataReader["COLUMN_ALIAS"]);
                    COLUMN_NAME = Convert.ToString(_dtrDataReader["COLUMN_NAME"]);
                    ID = Convert.ToInt32(_dtrDataReader["ID"]);
                    IS_PRIMARY = Convert.ToInt32(_dtrDataReader["IS_PRIMARY"]);
                    CREATED_BY = Convert.ToInt32(_dtrDataReader["CREATED_BY"]);
                }
                // The reader is closed inside the try, before the finally closes the connection.
                _dtrDataReader.Close();
            }
            finally
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Loads all records
        /// </summary>
        public DataTable LoadAll(int? WFL_TBL_ID, int? WFL_OBJ_ID)
        {
            DataTable ret = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_COLUMNS_LOAD_All";
            _WFL_TBL_ID = _cmdCommand.Parameters.Add("P_WFL_TBL_ID", OracleType.Number);
            _WFL_TBL_ID.Direction = ParameterDirection.Input;
            // A null argument is sent as DBNull, so the procedure receives SQL NULL. For example,
            // LoadAll(3, null) binds 3 for the table id and NULL for the object id.
            _WFL_TBL_ID.Value = WFL_TBL_ID.HasValue ? WFL_TBL_ID.Value : (object)DBNull.Value;
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID.HasValue ? WFL_OBJ_ID.Value : (object)DBNull.Value;
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;
            // The connection is never opened here. Fill opens a closed connection itself and
            // closes it again when done, so no Close call is needed.
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(ret);
            return ret;
        }

        /// <summary>
        /// Updates a record in the DataBase
        /// </summary>
        public void Update(int WFL_TBL_ID, int WFL_OBJ_ID, string COLUMN_ALIAS, string COLUMN_NAME, int ID,
            int IS_PRIMARY, int CREATED_BY)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // The same fields as Insert are sent, in the same order, so the two methods stay in
            // step with the procedure signatures.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_COLUMNS_UPDATE";
            _WFL_TBL_ID = _cmdCommand.Parameters.Add("P_WFL_TBL_ID", OracleType.Number);
            _WFL_TBL_ID.Direction = ParameterDirection.Input;
            _WFL_TBL_ID.Value = WFL_TBL_ID;
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            _COLUMN_ALIAS = _cmdCommand.Parameters.Add("P_COLUMN_ALIAS", OracleType.VarChar);
            _COLUMN_ALIAS.Direction = ParameterDirection.Input;
            _COLUMN_ALIAS.Value = COLUMN_ALIAS;
            _COLUMN_NAME = _cmdCommand.Parameters.Add("P_COLUMN_NAME", OracleType.VarChar);
            _COLUMN_NAME.Direction = ParameterDirection.Input;
            _COLUMN_NAME.Value = COLUMN_NAME;
            _IS_PRIMARY = _cmdCommand.Parameters.Add("P_IS_PRIMARY", OracleType.Number);
            _IS_PRIMARY.Direction = ParameterDirection.Input;
            _IS_PRIMARY.Value = IS_PRIMARY;
            _CREATED_BY = _cmdCommand.Parameters.Add("P_CREATED_BY", OracleType.Number);
            _CREATED_BY.Direction = ParameterDirection.Input;
            _CREATED_BY.Value = CREATED_BY;

            // Unlike in Insert, P_ID is an input here and selects the row to change.
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
        /// <summary>
        /// Loads the columns of an object by the object's name
        /// </summary>
        public DataTable LoadByName(string OBJECT_NAME)
        {
            DataTable ret = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_COLUMNS_LOAD_BY_OBJNAME";

            // This is a local rather than a field because only this method binds P_OBJECT_NAME.
            OracleParameter _OBJECT_NAME;
            _OBJECT_NAME = _cmdCommand.Parameters.Add("P_OBJECT_NAME", OracleType.VarChar);
            _OBJECT_NAME.Direction = ParameterDirection.Input;
            _OBJECT_NAME.Value = OBJECT_NAME;

            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;
            // The connection is already open when Fill runs, so Fill leaves it open. The explicit
            // Close afterwards is what releases it.
            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(ret);
            _conConnection.Close();
            return ret;
        }

        public void ResetIsPrimary(int WFL_OBJ_ID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // Only the object id is sent. Whatever the procedure changes for that object is
            // defined in the database, and nothing comes back to the caller.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_COLUMNS_RESET_IS_PRIMARY";
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }

        public void ResetCreatedByFLag(int WFL_OBJ_ID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // Same pattern as ResetIsPrimary: one object id goes in, a single procedure runs, and
            // no output is read.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_COLUMNS_RESET_CREATED_BY";
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();


        }
    }
}
