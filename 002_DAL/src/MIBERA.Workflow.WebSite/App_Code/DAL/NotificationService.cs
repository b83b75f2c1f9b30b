/*
 * Wraps stored procedures in the Oracle package WORKFLOW_MONITORING_PKG: it records, disables and
 * lists user tokens tied to a username and IP, and reads a user's task and email counts. Each
 * method opens its own connection from DatabaseConfig.WorkflowDBConnectionString and builds a
 * stored-procedure command with named, typed parameters. It then runs the command, and nested
 * using blocks close the connection on return or exception. No state is kept between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;


namespace Mibera.WorkFlow.DAL
{
    /// <summary>
    /// Database access layer for notification service
    /// </summary>
    public static class NotificationService
    {
        /// <summary>
        /// Inserts one token row through DBPRO_AddUserToken for the given username, IP and expiry
        /// time; nothing is returned.
        /// </summary>
        public static void AddUserToken(string sUsername, string sIP, DateTime oExpiryTime)
        {
            using (OracleConnection oConnection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                using (OracleCommand oCommand = new OracleCommand("WORKFLOW_MONITORING_PKG.DBPRO_AddUserToken", oConnection))
                {
                    oCommand.CommandType = CommandType.StoredProcedure;

                    OracleParameter oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = sUsername;
                    oCommand.Parameters.Add(oParam);

                    oParam = new OracleParameter("P_IP", OracleType.VarChar);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = sIP;
                    oCommand.Parameters.Add(oParam);

                    oParam = new OracleParameter("P_EXPIRY_TIME", OracleType.DateTime);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = oExpiryTime;
                    oCommand.Parameters.Add(oParam);

                    // P_IS_VALID is passed as 1 on every call; callers cannot choose another
                    // value.
                    oParam = new OracleParameter("P_IS_VALID", OracleType.Number);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = 1;
                    oCommand.Parameters.Add(oParam);


                    // The connection is opened only after all parameters are attached, so it stays
                    // open just for the single execution.
                    oConnection.Open();
                    oCommand.ExecuteNonQuery();

                }

            }
        }

        /// <summary>
        /// Runs DBPRO_DisableUserTokens with only the username, so the IP plays no part in which
        /// tokens the procedure acts on.
        /// </summary>
        public static void DisableUserTokens(string sUsername)
        {
            using (OracleConnection oConnection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                using (OracleCommand oCommand = new OracleCommand("WORKFLOW_MONITORING_PKG.DBPRO_DisableUserTokens", oConnection))
                {
                    oCommand.CommandType = CommandType.StoredProcedure;

                    OracleParameter oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = sUsername;
                    oCommand.Parameters.Add(oParam);

                    oConnection.Open();
                    oCommand.ExecuteNonQuery();

                }

            }
        }

        /// <summary>
        /// Returns the rows the procedure exposes through its P_REF_CUR output cursor for the given
        /// username and IP.
        /// </summary>
        public static DataTable GetUserTokens(string sUsername, string sIP)
        {
            // The table is created outside the using blocks so it can still be returned after the
            // connection is disposed; if the cursor yields no rows, it is returned with no rows.
            DataTable oResult = new DataTable();
            using (OracleConnection oConnection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                using (OracleCommand oCommand = new OracleCommand("WORKFLOW_MONITORING_PKG.DBPRO_GetUserTokens", oConnection))
                {
                    oCommand.CommandType = CommandType.StoredProcedure;

                    OracleParameter oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = sUsername;
                    oCommand.Parameters.Add(oParam);

                    oParam = new OracleParameter("P_IP", OracleType.VarChar);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = sIP;
                    oCommand.Parameters.Add(oParam);

                    // The cursor output parameter is what OracleDataAdapter reads rows from when
                    // Fill runs the command.
                    oParam = new OracleParameter("P_REF_CUR", OracleType.Cursor);
                    oParam.Direction = ParameterDirection.Output;
                    oParam.Value = null;
                    oCommand.Parameters.Add(oParam);

                    OracleDataAdapter oAdapter = new OracleDataAdapter();
                    oAdapter.SelectCommand = oCommand;

                    oConnection.Open();
                    oAdapter.Fill(oResult);
                }
            }

            return oResult;
        }
        /// <summary>
        /// Returns three counts through ref parameters rather than a return value.
        /// </summary>
        public static void GetUserTasks(string sUserName, ref int nEmails, ref int nTasks, ref int nTasksUnRead)
        {
            // The email and task counts are written to the caller's variables before any database
            // work, so if opening or executing fails, those two already read 0.
            nEmails = nTasks = 0;
            using (OracleConnection oConnection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                using (OracleCommand oCommand = new OracleCommand("WORKFLOW_MONITORING_PKG.DBPRO_GET_USER_TASKS", oConnection))
                {
                    oCommand.CommandType = CommandType.StoredProcedure;

                    OracleParameter oParam = new OracleParameter("P_USERNAME", OracleType.VarChar);
                    oParam.Direction = ParameterDirection.Input;
                    oParam.Value = sUserName;
                    oCommand.Parameters.Add(oParam);

                    // Each count is an Output parameter; its starting value is sent, and
                    // afterwards the value is read back from the same parameter object by name.
                    oParam = new OracleParameter("P_TASKS_COUNT", OracleType.Number);
                    oParam.Direction = ParameterDirection.Output;
                    oParam.Value = 99999;
                    oCommand.Parameters.Add(oParam);

                    oParam = new OracleParameter("P_TASKS_COUNT_UNREAD", OracleType.Number);
                    oParam.Direction = ParameterDirection.Output;
                    oParam.Value = 99999;
                    oCommand.Parameters.Add(oParam);

                    oParam = new OracleParameter("P_EMAILS_COUNT", OracleType.Number);
                    oParam.Direction = ParameterDirection.Output;
                    oParam.Value = 99999;
                    oCommand.Parameters.Add(oParam);

                    oParam = new OracleParameter("P_PAUSE_BY_INTITIATOR", OracleType.Number);
                    oParam.Direction = ParameterDirection.Input;
                    // The configuration setting is converted to an integer to fill this numeric
                    // input parameter.
                    oParam.Value = Convert.ToInt32(WebsiteConfig.PauseTaskForInitiatorOnly);
                    oCommand.Parameters.Add(oParam);

                    oConnection.Open();
                    // The scalar return value is discarded; the results come only from the output
                    // parameters.
                    oCommand.ExecuteScalar();
                    // Convert.ToInt32 throws InvalidCastException if the procedure leaves an
                    // output as DBNull, so each count must be set by the procedure.
                    nTasks = Convert.ToInt32(oCommand.Parameters["P_TASKS_COUNT"].Value);
                    nTasksUnRead = Convert.ToInt32(oCommand.Parameters["P_TASKS_COUNT_UNREAD"].Value);
                    nEmails = Convert.ToInt32(oCommand.Parameters["P_EMAILS_COUNT"].Value);


                }
            }

        }
    }

}
