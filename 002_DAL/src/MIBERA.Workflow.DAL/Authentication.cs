/*
 * Checks a user's credentials for an application by calling a database stored procedure through
 * the connection string held on the Authentication object, and returns how many user records
 * match. The connection string must be set, through the constructor or the property, before
 * IsAuthenticated is called.
 */
using System;
using System.Data.OracleClient;
using System.Data;

namespace Mibera.WorkFlow.DAL.Authentication
{
    public class Authentication
    {
        private string _ConnectionString;

        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }

        /// <summary>
        /// The parameterless constructor leaves the connection string empty, so ConnectionString
        /// has to be assigned before IsAuthenticated can connect.
        /// </summary>
        public Authentication()
        {
            ConnectionString = "";
        }
        public Authentication(string sConn)
        {
            ConnectionString = sConn;
        }

        /// <summary>
        /// Checks the user's credentials for the given system
        /// </summary>
        /// <returns>Number of matching users</returns>
        public int IsAuthenticated(string sUserName, string sPassword, string sSystemNo)
        {
            OracleConnection oracleConn = new OracleConnection();
            oracleConn.ConnectionString = ConnectionString;

            OracleCommand oracleCmd = new OracleCommand("DBPKG_USER_Objects.DBP_AUTHENTICATE_USER", oracleConn);
            oracleCmd.CommandType = CommandType.StoredProcedure;

            OracleParameter oracleParam1 = new OracleParameter("P_USERNAME", OracleType.VarChar, 1024);
            oracleParam1.Direction = ParameterDirection.Input;
            oracleParam1.Value = sUserName;
            oracleCmd.Parameters.Add(oracleParam1);

            OracleParameter oracleParam2 = new OracleParameter("P_PASSWORD", OracleType.VarChar, 1024);
            oracleParam2.Direction = ParameterDirection.Input;
            oracleParam2.Value = sPassword;
            oracleCmd.Parameters.Add(oracleParam2);

            OracleParameter oracleParam3 = new OracleParameter("P_APP_ID", OracleType.Int32, 3);
            oracleParam3.Direction = ParameterDirection.Input;
            oracleParam3.Value = sSystemNo;
            oracleCmd.Parameters.Add(oracleParam3);

            // P_COUNT is the fourth parameter added, which is why the result is later read from
            // Parameters[3].
            OracleParameter oracleParam4 = new OracleParameter("P_COUNT", OracleType.Int32, 22);
            oracleParam4.Direction = ParameterDirection.Output;
            oracleCmd.Parameters.Add(oracleParam4);

            oracleConn.Open();

            // Because Close runs in finally, the connection is released even when the procedure
            // throws; the output value stays readable on the command afterwards.
            try { oracleCmd.ExecuteNonQuery(); }
            finally { oracleConn.Close(); }

            // The count comes back as an object that is turned into text and then parsed, so a
            // null output would make int.Parse throw.
            return int.Parse(oracleCmd.Parameters[3].Value.ToString());
        }      
    }
}
