/*
 * Reads user data through DBPKG_USER_Objects stored procedures for one user, who is identified by
 * a user name and a numeric ID held on the instance. One connection is created in the constructor
 * and reused: each query member opens it if it is closed, runs its procedure, and closes it in a
 * finally block. The members share state. Reading UserID, and a getUserSignature call that returns
 * rows, both overwrite the stored ID. getUserStamps and GetUserName send that stored ID, so their
 * results depend on which calls came before them.
 */
using System;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class DMSUser
    {
        /// <summary>
        /// Holds -1 until it is set by the constructor, the UserID property or getUserSignature.
        /// getUserStamps and GetUserName send whatever value it holds at that moment.
        /// </summary>
        private long _userID;
        private string _connectionString;
        /// <summary>
        /// One connection per instance, created in the constructor and opened and closed again by
        /// each member that queries the database.
        /// </summary>
        private OracleConnection _connection;
        private string _userName = null;
        /// <summary>
        /// The command, adapter and parameter are shared fields that every query member reassigns;
        /// each member disposes the command, and where used the adapter, in its finally block.
        /// </summary>
        private OracleCommand _command = null;
        private OracleDataAdapter _adapter = null;
        private OracleParameter _parameter = null;

        public DMSUser()
        {
            _userID = -1;
            _connectionString = DatabaseConfig.WorkflowDBConnectionString;
            _connection = new OracleConnection(_connectionString);
        }

        public DMSUser(long UserID, string userName)
        {
            _userID = UserID;
            _userName = userName;
            _connectionString = DatabaseConfig.WorkflowDBConnectionString;
            _connection = new OracleConnection(_connectionString);
        }

        /// <summary>
        /// The getter looks the ID up by _userName on every read, stores it in _userID and returns
        /// it. The setter only stores the value, without any database call.
        /// </summary>
        public long UserID
        {
            get
            {
                try
                {
                    if (_connection.State == System.Data.ConnectionState.Closed)
                        _connection.Open();
                    _command = new OracleCommand();
                    _command.CommandText = "DBPKG_USER_Objects.GetUserID";
                    _command.CommandType = System.Data.CommandType.StoredProcedure;
                    _command.Connection = _connection;
                    
                    _parameter = new OracleParameter("P_UserName", OracleType.NVarChar);
                    _parameter.Value = _userName;
                    _command.Parameters.Add(_parameter);

                    _parameter = new OracleParameter("P_ID", OracleType.Number);
                    _parameter.Direction = System.Data.ParameterDirection.Output;
                    _command.Parameters.Add(_parameter);
                    _command.ExecuteNonQuery();
                    // Parameters[1] is the P_ID output added above. If the procedure leaves it
                    // null, Convert.ToInt64 receives DBNull and throws an InvalidCastException,
                    // which reaches the caller after the finally block has run.
                    _userID = Convert.ToInt64(_command.Parameters[1].Value);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
                finally
                {
                    // This runs on success and on failure alike, so the connection is closed again
                    // before the getter returns or throws.
                    if (_connection.State == System.Data.ConnectionState.Open)
                        _connection.Close();
                    if (_command != null) _command.Dispose();
                }
           
                return _userID;
            }
            set
            {
                _userID = value;
            }
        }

        public string Username
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
      
        /// <summary>
        /// Fills a table from the RefSelect cursor for _userName. When any row comes back, it also
        /// replaces _userID with the HRS_EMP_ID of the first row.
        /// </summary>
        public System.Data.DataTable getUserSignature()
        {
            System.Data.DataTable dtbUserSignature = new System.Data.DataTable();
            try
            {
                if (_connection.State == System.Data.ConnectionState.Closed)
                    _connection.Open();

                _command = new OracleCommand();
                _command.CommandText = "DBPKG_USER_Objects.GetUserSignature";
                _command.CommandType = System.Data.CommandType.StoredProcedure;
                _command.Connection = _connection;
                _parameter = new OracleParameter("P_UserName", OracleType.NVarChar);
                _parameter.Value = _userName;
                _command.Parameters.Add(_parameter);
				
                _parameter = new OracleParameter("RefSelect", OracleType.Cursor);
                _parameter.Direction = System.Data.ParameterDirection.Output;
                _command.Parameters.Add(_parameter);

                _adapter = new OracleDataAdapter(_command);

                _adapter.Fill(dtbUserSignature);
				
                if(dtbUserSignature.Rows.Count > 0)
				{
					// The column is parsed through its string form, so a null value turns into an
					// empty string and long.Parse throws a FormatException.
					_userID = long.Parse(dtbUserSignature.Rows[0]["HRS_EMP_ID"].ToString());
				}
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (_connection.State == System.Data.ConnectionState.Open)
                    _connection.Close();
                if (_command != null) _command.Dispose();
                if (_adapter != null) _adapter.Dispose();
            }
            return dtbUserSignature;
        }

        /// <summary>
        /// Looks stamps up by _userID, not by name, so the result depends on the ID set by the
        /// constructor, the UserID setter or getter, or getUserSignature before this call.
        /// </summary>
        public System.Data.DataTable getUserStamps()
        {
            System.Data.DataTable dtbUserStamps = new System.Data.DataTable();
            try
            {
                if (_connection.State == System.Data.ConnectionState.Closed)
                    _connection.Open();

                _command = new OracleCommand();
                _command.CommandText = "DBPKG_USER_Objects.GetUserStamps";
                _command.CommandType = System.Data.CommandType.StoredProcedure;
                _command.Connection = _connection;
                _parameter = new OracleParameter("P_UserID", OracleType.Int32);
                _parameter.Value = _userID;
                _command.Parameters.Add(_parameter);

                _parameter = new OracleParameter("RefSelect", OracleType.Cursor);
                _parameter.Direction = System.Data.ParameterDirection.Output;
                _command.Parameters.Add(_parameter);

                _adapter = new OracleDataAdapter(_command);

                _adapter.Fill(dtbUserStamps);
            }
            
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (_connection.State == System.Data.ConnectionState.Open)
                    _connection.Close();
                if (_command != null) _command.Dispose();
                if (_adapter != null) _adapter.Dispose();
            }
            return dtbUserStamps;
        }

        /// <summary>
        /// Also looks up by _userID. With the default constructor and no ID set first, -1 is sent
        /// to the procedure.
        /// </summary>
        public System.Data.DataTable GetUserName()
        {
            System.Data.DataTable dtbUserName = new System.Data.DataTable();
            try
            {
                if (_connection.State == System.Data.ConnectionState.Closed)
                    _connection.Open();

                _command = new OracleCommand();
                _command.CommandText = "DBPKG_USER_Objects.GetUserName";
                _command.CommandType = System.Data.CommandType.StoredProcedure;
                _command.Connection = _connection;
                _parameter = new OracleParameter("P_ID", OracleType.Int32);
                _parameter.Value = _userID;
                _command.Parameters.Add(_parameter);

                _parameter = new OracleParameter("RefSelect", OracleType.Cursor);
                _parameter.Direction = System.Data.ParameterDirection.Output;
                _command.Parameters.Add(_parameter);

                _adapter = new OracleDataAdapter(_command);

                _adapter.Fill(dtbUserName);
            }

            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (_connection.State == System.Data.ConnectionState.Open)
                    _connection.Close();
                if (_command != null) _command.Dispose();
                if (_adapter != null) _adapter.Dispose();
            }
            return dtbUserName;
        }
    }
}
