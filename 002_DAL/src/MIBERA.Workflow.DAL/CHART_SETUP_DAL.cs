/*
 * Reads and writes chart setup rows through stored procedures on the workflow database, and runs
 * chart data procedures whose name and input values come from the caller. Every method builds a
 * new connection and command from the configured connection string, stores them in the shared
 * instance fields, and adds stored procedure parameters by type and direction. The single-row
 * methods open and close the connection themselves around ExecuteNonQuery or ExecuteReader.
 * LoadAll and LoadAll_By hand an open reader back to the caller. The DataTable methods leave
 * opening and closing to OracleDataAdapter.Fill.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.Charts
{
    public class CHART_SETUP_DAL
    {

        /// <summary>
        /// The connection string is read once, when the instance is created, so every method of one
        /// instance talks to the same database.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Each call replaces these fields, so calls running at the same time on one instance share
        /// and overwrite them. A reader returned by LoadAll or LoadAll_By stays referenced here
        /// until the next call.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataReader _dtrDataReader;
        private OracleParameter _RefCursor;
        private OracleParameter _ERR_MSG;
        private OracleParameter _ID;
        private OracleParameter _NAME;
        private OracleParameter _QUERY;
        private OracleParameter _CAM_SYS_CODE;
        private OracleDataAdapter _dataAdapter;

        /// <summary>
        /// Deletes the chart setup row with the given ID and returns the text the procedure writes
        /// to P_ERR_MSG.
        /// </summary>
        public string Delete(int ID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPK_HR.HRS_CHART_SETUP_DELETE";

            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;

            // The size of 200 bounds the buffer the provider allocates for the returned message.
            _ERR_MSG = _cmdCommand.Parameters.Add("P_ERR_MSG", OracleType.VarChar);
            _ERR_MSG.Direction = ParameterDirection.Output;
            _ERR_MSG.Value = null;
            _ERR_MSG.Size = 200;


            // The connection is closed in finally, and the message is read from the command
            // afterwards; a DBNull message becomes an empty string through ToString.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

            // Read Output Variables here
            return _cmdCommand.Parameters["P_ERR_MSG"].Value.ToString();
        }

        /// <summary>
        /// Inserts a chart setup row and returns the ID that the procedure writes back through the
        /// P_ID output parameter.
        /// </summary>
        public int Insert(int ID, string NAME, string QUERY, string CAM_SYS_CODE)
        {
            int Output = 0;

            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
			_cmdCommand.CommandText = "DBPK_HR.HRS_CHART_SETUP_INSERT";



            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Output;
            _ID.Value = ID;

            _NAME = _cmdCommand.Parameters.Add("P_NAME", OracleType.VarChar);
            _NAME.Direction = ParameterDirection.Input;
            _NAME.Value = NAME;

            // QUERY is bound as a Clob, so the stored query text is not held to VarChar length
            // limits.
            _QUERY = _cmdCommand.Parameters.Add("P_QUERY", OracleType.Clob);
            _QUERY.Direction = ParameterDirection.Input;
            _QUERY.Value = QUERY;

            _CAM_SYS_CODE = _cmdCommand.Parameters.Add("P_CAM_SYS_CODE", OracleType.VarChar);
            _CAM_SYS_CODE.Direction = ParameterDirection.Input;
            // A null or empty code is sent as DBNull, so the procedure receives NULL instead of a
            // string.
            _CAM_SYS_CODE.Value = string.IsNullOrEmpty(CAM_SYS_CODE) ? (object)DBNull.Value : CAM_SYS_CODE;

            // The connection is opened just for this call and closed after P_ID has been read and
            // converted.
            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();

            // Read Output Variables here
            Output = Convert.ToInt32(_cmdCommand.Parameters["P_ID"].Value);

            _conConnection.Close();
            return (Output);
        }

        /// <summary>
        /// Fills the ref arguments from the row with the given ID. When no row comes back they keep
        /// the values the caller passed in, and when several rows come back only the first is read.
        /// </summary>
        public void Load(ref int ID, ref string NAME, ref string QUERY, ref string CAM_SYS_CODE)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
			_cmdCommand.CommandText = "DBPK_HR.HRS_CHART_SETUP_LOAD";

            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;

            // The row arrives through the P_REF_CURSOR output cursor, which ExecuteReader exposes
            // as the reader's result set.
            _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
            _RefCursor.Direction = ParameterDirection.Output;
            _RefCursor.Value = null;


            _conConnection.Open();
            _dtrDataReader = _cmdCommand.ExecuteReader();

            if (_dtrDataReader.HasRows)
            {
                _dtrDataReader.Read();
                ID = System.Convert.ToInt32(_dtrDataReader["ID"]);
                NAME = System.Convert.ToString(_dtrDataReader["NAME"]);
                QUERY = System.Convert.ToString(_dtrDataReader["QUERY"]);
                CAM_SYS_CODE = System.Convert.ToString(_dtrDataReader["CAM_SYS_CODE"]);

            }

            // Both the reader and the connection are closed only after the values have been copied
            // into the ref arguments.
            _dtrDataReader.Close();
            _conConnection.Close();
        }

        /// <summary>
        /// Returns an open reader over all chart setup rows, which the caller must close. Because
        /// of CommandBehavior.CloseConnection, closing the reader also closes its connection.
        /// </summary>
        public OracleDataReader LoadAll()
        {
           
            try
            {
                // The field is reset first so that the catch block cannot close a reader left over
                // from an earlier call.
                _dtrDataReader = null;
                _conConnection = new OracleConnection();
                _cmdCommand = new OracleCommand();
                _conConnection.ConnectionString = _ConnectionString;
                _cmdCommand.Connection = _conConnection;
                _cmdCommand.CommandType = CommandType.StoredProcedure;
				_cmdCommand.CommandText = "DBPK_HR.HRS_CHART_SETUP_LOAD_ALL";

                _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
                _RefCursor.Direction = ParameterDirection.Output;
                _RefCursor.Value = null;


                _conConnection.Open();
                _dtrDataReader = _cmdCommand.ExecuteReader(CommandBehavior.CloseConnection);

                return (_dtrDataReader);
            }
            catch (Exception e)
            {
                // On failure, the connection and any reader are closed, and a new plain Exception
                // carrying only the message is thrown, so callers see neither the original
                // exception type nor its stack trace.
                _conConnection.Close();
                if (_dtrDataReader != null)
                    _dtrDataReader.Close();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Works like LoadAll but calls a procedure in a different package and filters the rows by
        /// CAM_SYS_CODE; a null or empty code is sent as DBNull.
        /// </summary>
        public OracleDataReader LoadAll_By(string CAM_SYS_CODE)
        {
            try
            {
                _dtrDataReader = null;
                _conConnection = new OracleConnection();
                _cmdCommand = new OracleCommand();


                _conConnection.ConnectionString = _ConnectionString;

                _cmdCommand.Connection = _conConnection;
                _cmdCommand.CommandType = CommandType.StoredProcedure;
                _cmdCommand.CommandText = "DBPK_HR_BUSINESS.HRS_CHART_SETUP_LOAD_BY";

                _RefCursor = _cmdCommand.Parameters.Add("P_REF_CURSOR", OracleType.Cursor);
                _RefCursor.Direction = ParameterDirection.Output;
                _RefCursor.Value = null;

                _CAM_SYS_CODE = _cmdCommand.Parameters.Add("P_CAM_SYS_CODE", OracleType.VarChar);
                _CAM_SYS_CODE.Direction = ParameterDirection.Input;
                _CAM_SYS_CODE.Value = string.IsNullOrEmpty(CAM_SYS_CODE) ? (object)DBNull.Value : CAM_SYS_CODE;

                _conConnection.Open();
                _dtrDataReader = _cmdCommand.ExecuteReader(CommandBehavior.CloseConnection);

                return (_dtrDataReader);
            }
            catch (Exception e)
            {
                _conConnection.Close();
                if (_dtrDataReader != null)
                    _dtrDataReader.Close();
                throw new Exception(e.Message);
            }
        }
        
        /// <summary>
        /// Updates the name, query and code of the row with the given ID and returns nothing. As in
        /// Insert, an empty code is stored as NULL.
        /// </summary>
        public void Update(int ID, string NAME, string QUERY, string CAM_SYS_CODE)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
			_cmdCommand.CommandText = "DBPK_HR.HRS_CHART_SETUP_UPDATE";

            _ID = _cmdCommand.Parameters.Add("P_ID", OracleType.Number);
            _ID.Direction = ParameterDirection.Input;
            _ID.Value = ID;

            _CAM_SYS_CODE = _cmdCommand.Parameters.Add("P_CAM_SYS_CODE", OracleType.VarChar);
            _CAM_SYS_CODE.Direction = ParameterDirection.Input;
            _CAM_SYS_CODE.Value = string.IsNullOrEmpty(CAM_SYS_CODE) ? (object)DBNull.Value : CAM_SYS_CODE;


            _NAME = _cmdCommand.Parameters.Add("P_NAME", OracleType.VarChar);
            _NAME.Direction = ParameterDirection.Input;
            _NAME.Value = NAME;

            _QUERY = _cmdCommand.Parameters.Add("P_QUERY", OracleType.Clob);
            _QUERY.Direction = ParameterDirection.Input;
            _QUERY.Value = QUERY;


            _conConnection.Open();
            _cmdCommand.ExecuteNonQuery();

            _conConnection.Close();

        }
		
		
		/// <summary>
		/// Runs a caller-named procedure from the chart package and returns its cursor rows as a
		/// DataTable. Each dictionary value has the form value#TYPE: the text before the first '#'
		/// becomes the value, and the type is chosen by substring. For example, "42#NUMBER" binds
		/// the key as a Number with value "42", and "Sales#VARCHAR" binds it as a VarChar "Sales".
		/// </summary>
		public DataTable getProcrdure(string procName, Dictionary<string,string> dictParameters, DateTime dtiFrom,DateTime dtiTo)
        {
            // The name is appended to the package prefix in the command text, so it is limited to
            // letters, digits, '_', '$' and '#'. A null or empty name skips this check.
            if (!string.IsNullOrEmpty(procName) && !Regex.IsMatch(procName, "^[A-Za-z0-9_$#]+$"))
                throw new ArgumentException("Invalid procedure name.", "procName");

            System.Data.DataTable dt = new System.Data.DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "DBPKG_CHART_MODULE." + procName;

            // Create input parameters

            if (dictParameters != null)
            {
                foreach (KeyValuePair<string, string> keypair in dictParameters)
                {

                    // VARCHAR is tested first, so a value containing both words is bound as
                    // VarChar. Entries that contain neither word are never added to the command.
                    if (keypair.Value.Contains("VARCHAR"))
                    {
                        OracleParameter paramName = new OracleParameter(keypair.Key, OracleType.VarChar);
                        paramName.Direction = ParameterDirection.Input;
                        paramName.Value = keypair.Value.Split('#')[0];
                        _cmdCommand.Parameters.Add(paramName);

                    }
                    else if (keypair.Value.Contains("NUMBER"))
                    {
                        OracleParameter paramName = new OracleParameter(keypair.Key, OracleType.Number);
                        paramName.Direction = ParameterDirection.Input;
                        // The number is passed as its text, for example "42", and the provider is
                        // left to convert it.
                        paramName.Value = keypair.Value.Split('#')[0];
                        _cmdCommand.Parameters.Add(paramName);

                    }


                }
            }


            // P_FROM and P_TO are always added after the dictionary entries, and P_REF_CUR is
            // added last, whatever the dictionary holds.
            OracleParameter from = new OracleParameter("P_FROM", OracleType.DateTime);
            from.Direction = ParameterDirection.Input;
            from.Value = dtiFrom;
            _cmdCommand.Parameters.Add(from);
            OracleParameter to = new OracleParameter("P_TO", OracleType.DateTime);
            to.Direction = ParameterDirection.Input;
            to.Value = dtiTo;
            _cmdCommand.Parameters.Add(to);



            OracleParameter oracleParameter = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oracleParameter.Direction = ParameterDirection.Output;
            oracleParameter.Value = null;
            _cmdCommand.Parameters.Add(oracleParameter);
            _dataAdapter.SelectCommand = _cmdCommand;
            // Fill opens the closed connection, reads every row from the P_REF_CUR cursor and
            // closes the connection again, so no explicit Open or Close is needed.
            _dataAdapter.Fill(dt);
            return dt;

        }


        
        /// <summary>
        /// Returns the chart list from the monitoring package as a DataTable, read from the
        /// P_REF_CUR cursor.
        /// </summary>
        public DataTable getChartsList()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "WORKFLOW_MONITORING_PKG.DBPRO_GET_CHARTS_LIST";
            

            OracleParameter oracleParameter = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oracleParameter.Direction = ParameterDirection.Output;
            oracleParameter.Value = null;
            _cmdCommand.Parameters.Add(oracleParameter);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }


        /// <summary>
        /// Returns the rows the dashboard procedure yields for sCode; as in the other DataTable
        /// methods, Fill opens and closes the connection.
        /// </summary>
        public DataTable getDashboardProc(string sCode)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "WORKFLOW_MONITORING_PKG.DBPRO_GET_DASHBOARD_PROC";


            OracleParameter paramCode = new OracleParameter("P_CODE", OracleType.VarChar);
            paramCode.Direction = ParameterDirection.Input;
            paramCode.Value = sCode;
            _cmdCommand.Parameters.Add(paramCode);


            OracleParameter oracleParameter = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oracleParameter.Direction = ParameterDirection.Output;
            oracleParameter.Value = null;
            _cmdCommand.Parameters.Add(oracleParameter);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Passes procName to DBPRO_PROC_PARAMS as an ordinary VarChar input and returns the rows
        /// it yields. Unlike getProcrdure, the name is not built into the command text, so it is
        /// not checked against a pattern.
        /// </summary>
        public DataTable getProcedureParameters(string procName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "WORKFLOW_MONITORING_PKG.DBPRO_PROC_PARAMS";


            OracleParameter paramProcName = new OracleParameter("P_PROCNAME", OracleType.VarChar);
            paramProcName.Direction = ParameterDirection.Input;
            paramProcName.Value = procName;
            _cmdCommand.Parameters.Add(paramProcName);


            OracleParameter oracleParameter = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oracleParameter.Direction = ParameterDirection.Output;
            oracleParameter.Value = null;
            _cmdCommand.Parameters.Add(oracleParameter);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;

        }
        /// <summary>
        /// Sends both the procedure name and the parameter name as VarChar inputs and returns the
        /// rows of the P_REF_CUR cursor.
        /// </summary>
        public DataTable getParameterName(string procName,string parameter)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();
            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "WORKFLOW_MONITORING_PKG.DBPRO_PARAM_NAME";


            OracleParameter paramProcName = new OracleParameter("P_PROCNAME", OracleType.VarChar);
            paramProcName.Direction = ParameterDirection.Input;
            paramProcName.Value = procName;
            _cmdCommand.Parameters.Add(paramProcName);

            OracleParameter param = new OracleParameter("P_PARAM", OracleType.VarChar);
            param.Direction = ParameterDirection.Input;
            param.Value = parameter;
            _cmdCommand.Parameters.Add(param);


            OracleParameter oracleParameter = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            oracleParameter.Direction = ParameterDirection.Output;
            oracleParameter.Value = null;
            _cmdCommand.Parameters.Add(oracleParameter);
            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
            return dt;
        }

    }
}
