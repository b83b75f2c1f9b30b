/*
 * Wraps stored procedures in the dbpkg_wfl_objects package for rows that pair an object id with a
 * relation text and a relation code. Each method opens its own connection built from the
 * configured connection string, binds named parameters, and runs exactly one procedure. Results
 * come back as an output id, an output message, a DataTable, or values copied into ref arguments.
 * Insert yields the id that Load, Update and Delete use as their key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public class WFL_OBJECT_RELATIONS
    {
        /// <summary>
        /// Objects of the latest call. Every method replaces them with new instances, so calls
        /// share no live connection or command.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;
        private OracleDataReader _dtrDataReader;

        /// <summary>
        /// Parameter handles that each method reassigns as it binds parameters of the same name.
        /// </summary>
        private OracleParameter _RefCursor;
        private OracleParameter _ERR_MSG;
        private OracleParameter _WFL_OBJ_ID;
        private OracleParameter _RELATION;
        private OracleParameter _RELATION_CODE;
        private OracleParameter _ID;

        /// <summary>
        /// Captured once per instance at construction time.
        /// </summary>
        string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Deletes a record 
        /// </summary>
        public string Delete(int ID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // The procedure performs the delete; only the key goes in and only a message comes
            // out.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_RELATIONS_DELETE";
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            // A Size is required on an output VarChar so the provider can reserve room for the
            // returned message.
            _ERR_MSG = _cmdCommand.Parameters.Add("P_ERR_MSG", OracleType.VarChar);
            _ERR_MSG.Direction = ParameterDirection.Output;
            _ERR_MSG.Value = null;
            _ERR_MSG.Size = 200;
            _conConnection.Open();
            // The finally closes the connection even when the procedure raises an error, which
            // then propagates as an exception instead of a message.
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }
            // The output value stays on the parameter after Close, so it can be read here.
            return _cmdCommand.Parameters["P_ERR_MSG"].Value.ToString();
        }

        /// <summary>
        /// Inserts a new record into the DataBase
        /// </summary>
        public int Insert(int WFL_OBJ_ID, string RELATION, string RELATION_CODE, int ID)
        {
            int ret = 0;
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            // P_ID is bound after the three inputs, matching how Insert in the column wrapper
            // orders its output id.
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_RELATIONS_INSERT";
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            _RELATION = _cmdCommand.Parameters.Add("P_RELATION", OracleType.VarChar);
            _RELATION.Direction = ParameterDirection.Input;
            _RELATION.Value = RELATION;
            _RELATION_CODE = _cmdCommand.Parameters.Add("P_RELATION_CODE", OracleType.VarChar);
            _RELATION_CODE.Direction = ParameterDirection.Input;
            _RELATION_CODE.Value = RELATION_CODE;
            
            // Direction Output means the procedure's value replaces the ID argument assigned here.
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Output;
            _ID.Value = ID;
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            // The id is read while the connection is still open and then returned. For example, a
            // P_ID of 7 makes Insert return 7.
            ret = Convert.ToInt32(_cmdCommand.Parameters["P_ID"].Value);
            _conConnection.Close();
            return ret;
        }

        /// <summary>
        /// Loads record based on ID
        /// </summary>
        public void Load(ref int WFL_OBJ_ID, ref string RELATION, ref string RELATION_CODE, ref int ID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_RELATIONS_LOAD";
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            // The REF CURSOR output carries the procedure's result set, and ExecuteReader reads
            // from it.
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;
            _conConnection.Open();
            try
            {
                _dtrDataReader = _cmdCommand.ExecuteReader();
                // On a miss, nothing is assigned and the ref arguments keep the values the caller
                // passed.
                if (_dtrDataReader.HasRows)
                {
                    // Only the first row is copied; later rows are ignored.
                    _dtrDataReader.Read();
                    WFL_OBJ_ID = Convert.ToInt32(_dtrDataReader["WFL_OBJ_ID"]);
                    RELATION = Convert.ToString(_dtrDataReader["RELATION"]);
                    RELATION_CODE = Convert.ToString(_dtrDataReader["RELATION_CODE"]);
                    ID = Convert.ToInt32(_dtrDataReader["ID"]);
                }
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
        public DataTable LoadAll(int? WFL_OBJ_ID)
        {
            DataTable ret = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_RELATIONS_LOAD_All";
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            // A null argument becomes DBNull, so the procedure receives SQL NULL for the object
            // id.
            _WFL_OBJ_ID.Value = WFL_OBJ_ID.HasValue ? WFL_OBJ_ID.Value : (object)DBNull.Value;
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;
            // The connection is opened before Fill, so Fill leaves it open. The explicit Close
            // after Fill is what releases it.
            _conConnection.Open();
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(ret);
            _conConnection.Close();
            return ret;
        }

        /// <summary>
        /// Updates a record in the DataBase
        /// </summary>
        public void Update(int WFL_OBJ_ID, string RELATION, string RELATION_CODE,int ID)
        {

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "dbpkg_wfl_objects.WFL_OBJECT_RELATIONS_UPDATE";
            _WFL_OBJ_ID = _cmdCommand.Parameters.Add("P_WFL_OBJ_ID", OracleType.Number);
            _WFL_OBJ_ID.Direction = ParameterDirection.Input;
            _WFL_OBJ_ID.Value = WFL_OBJ_ID;
            _RELATION = _cmdCommand.Parameters.Add("P_RELATION", OracleType.VarChar);
            _RELATION.Direction = ParameterDirection.Input;
            _RELATION.Value = RELATION;
            _RELATION_CODE = _cmdCommand.Parameters.Add("P_RELATION_CODE", OracleType.VarChar);
            _RELATION_CODE.Direction = ParameterDirection.Input;
            _RELATION_CODE.Value = RELATION_CODE;
            
            // Here P_ID is an input that picks the row to update, unlike the output P_ID in
            // Insert.
            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();
            _conConnection.Close();
        }
    }
}
