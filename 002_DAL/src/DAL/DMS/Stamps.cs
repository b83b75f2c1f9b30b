/*
 * Wraps the workflow database's stamp and signature stored procedures. They read a user's stamps,
 * add, rename and delete a stamp, read one stamp by serial, and delete a user's signature. Each
 * public method puts a fresh connection and command into the shared fields, sets the procedure
 * name and input parameters, then either fills a caller-supplied DataTable from a ref-cursor
 * output or runs the procedure directly. Where a method checks WebsiteConfig.HRIntegrated, a true
 * value identifies the owner by a numeric employee id; a false value calls the matching _CORE
 * procedure with a username string. The same string argument feeds either branch.
 */
using System;
using System.Data.OracleClient;
using System.Data;
using MIBERA.Workflow.Configuration;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Stamps
    {
        /// <summary>
        /// Captured when the instance is constructed, so every method called on one instance uses
        /// the same connection string.
        /// </summary>
        private string _ConnectionString = DatabaseConfig.WorkflowDBConnectionString;
        #region Private Member
        /// <summary>
        /// Shared by all methods, but each call overwrites these fields with new objects first.
        /// Parameters added by an earlier call therefore never carry into a later one.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _dataAdapter;
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds the owner's stamps to the caller's dt, which the caller reads after the call. There
        /// is no explicit Open because Fill opens a closed connection itself and closes it again
        /// when it finishes, even when it throws.
        /// </summary>
        public void GetStamps(DataTable dt, string EmpID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;

            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_FORM.dbp_GetStamps";

                OracleParameter ownerParam = new OracleParameter("P_EMP_ID", OracleType.Number);
                ownerParam.Direction = ParameterDirection.Input;
                // Convert.ToInt32 turns "42" into 42 and a null string into 0. It throws
                // FormatException for text such as "user1" before the database is called, so in HR
                // mode EmpID must be numeric text.
                ownerParam.Value = Convert.ToInt32(EmpID);
                _cmdCommand.Parameters.Add(ownerParam);
            }
            else 
            {
                _cmdCommand.CommandText = "PKG_FORM.dbp_GetStamps_CORE";

                OracleParameter ownerParam = new OracleParameter("P_username", OracleType.VarChar);
                ownerParam.Direction = ParameterDirection.Input;
                ownerParam.Value = EmpID;
                _cmdCommand.Parameters.Add(ownerParam);
            }
            // The procedure returns its rows through this ref cursor. The value starts null, and
            // the adapter reads the opened cursor as the result set it copies into dt.
            OracleParameter cursorParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            cursorParam.Direction = ParameterDirection.Output;
            cursorParam.Value = null;
            _cmdCommand.Parameters.Add(cursorParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);
        }

        /// <summary>
        /// Adds one stamp for the owner, with the name and path stored exactly as passed.
        /// ExecuteNonQuery, unlike Fill, needs an already open connection, so Open comes first and
        /// the finally closes it whether or not the call throws.
        /// </summary>
        public void InsertStamp(string stampName, string stampPath, string empID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_FORM.dbp_InsertStamp";

                OracleParameter ownerParam = new OracleParameter("P_empID", OracleType.Number);
                ownerParam.Direction = ParameterDirection.Input;
                ownerParam.Value = empID;
                _cmdCommand.Parameters.Add(ownerParam);
            }
            else 
            {
                _cmdCommand.CommandText = "PKG_FORM.dbp_InsertStamp_core";

                OracleParameter ownerParam = new OracleParameter("P_username", OracleType.VarChar);
                ownerParam.Direction = ParameterDirection.Input;
                ownerParam.Value = empID;
                _cmdCommand.Parameters.Add(ownerParam);
            }

            OracleParameter nameParam = new OracleParameter("P_stampName", OracleType.VarChar);
            nameParam.Direction = ParameterDirection.Input;
            nameParam.Value = stampName;
            _cmdCommand.Parameters.Add(nameParam);

            OracleParameter pathParam = new OracleParameter("P_stampPath", OracleType.VarChar);
            pathParam.Direction = ParameterDirection.Input;
            pathParam.Value = stampPath;
            _cmdCommand.Parameters.Add(pathParam);

            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            finally
            {
                _conConnection.Close();
            }
        }

        /// <summary>
        /// Reads a single stamp by serial into dt. Only the procedure name depends on HRIntegrated;
        /// the serial and cursor parameters are identical in both modes.
        /// </summary>
        public void GetStampInfo(DataTable dt, string serial)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            if (WebsiteConfig.HRIntegrated) 
            {
                _cmdCommand.CommandText = "PKG_FORM.dbp_GetStampInfo";
            }
            else
            {
                _cmdCommand.CommandText = "PKG_FORM.dbp_GetStampInfo_core";
            }


            // The serial is bound as VarChar here, while UpdateStamp and DeleteStamp bind a serial
            // as Number.
            OracleParameter serialParam = new OracleParameter("P_serial", OracleType.VarChar);
            serialParam.Direction = ParameterDirection.Input;
            serialParam.Value = serial;
            _cmdCommand.Parameters.Add(serialParam);

            OracleParameter cursorParam = new OracleParameter("p_ref_cur", OracleType.Cursor);
            cursorParam.Direction = ParameterDirection.Output;
            cursorParam.Value = null;
            _cmdCommand.Parameters.Add(cursorParam);

            _dataAdapter.SelectCommand = _cmdCommand;
            _dataAdapter.Fill(dt);

        }

        #region Signature Section

        /// <summary>
        /// Renames the stamp with the given serial. This method and DeleteStamp call one procedure
        /// in both modes, because a serial alone identifies the stamp without an owner.
        /// </summary>
        public void UpdateStamp(string serial, string stampName)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_UpdateStamp";

            OracleParameter serialParam = new OracleParameter("P_serial", OracleType.Number);
            serialParam.Direction = ParameterDirection.Input;
            serialParam.Value = serial;
            _cmdCommand.Parameters.Add(serialParam);

            OracleParameter nameParam = new OracleParameter("P_stampName", OracleType.VarChar);
            nameParam.Direction = ParameterDirection.Input;
            nameParam.Value = stampName;
            _cmdCommand.Parameters.Add(nameParam);

            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            finally
            {
                _conConnection.Close();
            }

        }

        /// <summary>
        /// Removes the stamp by serial using the same open, execute and close sequence as
        /// UpdateStamp. No row count is read back, so a serial that matches nothing is left to the
        /// procedure to handle.
        /// </summary>
        public void DeleteStamp(string serial)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = this._ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_FORM.dbp_DeleteStamp";

            OracleParameter serialParam = new OracleParameter("P_serial", OracleType.Number);
            serialParam.Direction = ParameterDirection.Input;
            serialParam.Value = serial;
            _cmdCommand.Parameters.Add(serialParam);

            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            finally
            {
                _conConnection.Close();
            }

        }

        /// <summary>
        /// Deletes the owner's signature through the DMS package rather than the form package used
        /// above. The owner parameter follows the same HRIntegrated split as GetStamps, but the id
        /// is passed without conversion.
        /// </summary>
        public void DeleteSignature(string employeeID)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();
            _dataAdapter = new OracleDataAdapter();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            if (WebsiteConfig.HRIntegrated)
            {
                _cmdCommand.CommandText = "PKG_DMS.dbp_DeleteSignature";

                OracleParameter ownerParam = new OracleParameter("P_EmployeeID", OracleType.Number);
                ownerParam.Direction = ParameterDirection.Input;
                ownerParam.Value = employeeID;
                _cmdCommand.Parameters.Add(ownerParam);
            }
            else 
            {
                _cmdCommand.CommandText = "PKG_DMS.dbp_DeleteSignature_core";

                OracleParameter ownerParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                ownerParam.Direction = ParameterDirection.Input;
                ownerParam.Value = employeeID;
                _cmdCommand.Parameters.Add(ownerParam);
            }


            try
            {
                _conConnection.Open();
                _cmdCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Passes the failure on to the caller; the finally below still closes the
                // connection on this path.
                throw ex;
            }
            finally
            {
                _conConnection.Close();
            }
        }
        #endregion
        #endregion
    }


}
