/*
 * Holds an Oracle connection string and builds System.Data.OracleClient parameters for
 * stored-procedure calls. The parameterless constructor reads the workflow database connection
 * string from configuration, while the other constructor takes one from the caller. Each
 * Create*Parameter method returns a new parameter with its name, type, value and direction set,
 * and callers add it to a command themselves. GetOracleType turns a type name into the OracleType
 * those methods take. The class itself never opens a connection.
 */
namespace Mibera.WorkFlow.DAL.OrganizationalCharts
{
    public class OrganizationalChart
    {
        private string _ConnectionString;

        public string ConnectionString
        {
            get
            {
                return _ConnectionString;
            }
            set
            {
                _ConnectionString = value;
            }
        }

        /// <summary>
        /// The configured string is read once, at construction, so later changes to the
        /// configuration don't reach an instance that already exists.
        /// </summary>
        public OrganizationalChart()
        {
            ConnectionString =
                MIBERA.Workflow.Configuration.DatabaseConfig.WorkflowDBConnectionString;
        }

        public OrganizationalChart(string sConn)
        {
            ConnectionString = sConn;
        }

        /// <summary>
        /// The string goes into Value unchanged, and the oType argument decides how the provider
        /// binds it.
        /// </summary>
        public System.Data.OracleClient.OracleParameter
            CreateInParameter
            (string sParamName, System.Data.OracleClient.OracleType oType, string sValue)
        {
            System.Data.OracleClient.OracleParameter param
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            param.Value = sValue;
            param.Direction = System.Data.ParameterDirection.Input;
            return param;
        }

        /// <summary>
        /// Works like the string overload, except that the integer is stored as the value, boxed as
        /// an object.
        /// </summary>
        public System.Data.OracleClient.OracleParameter CreateInParameter
            (string sParamName, System.Data.OracleClient.OracleType oType, int sValue)
        {
            System.Data.OracleClient.OracleParameter param
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            param.Value = sValue;
            param.Direction = System.Data.ParameterDirection.Input;
            return param;
        }

        /// <summary>
        /// Size is set because an output string needs a buffer length, and a returned value longer
        /// than 200 characters doesn't fit that buffer. sValue is only a starting value, since the
        /// direction is Output.
        /// </summary>
        public System.Data.OracleClient.OracleParameter CreateOutParameter(
            string sParamName, System.Data.OracleClient.OracleType oType, string sValue)
        {
            System.Data.OracleClient.OracleParameter param
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            param.Value = sValue;
            param.Size = 200;
            param.Direction = System.Data.ParameterDirection.Output;
            return param;
        }

        /// <summary>
        /// Unlike the string overload, this one sets no Size. The value starts as DBNull and holds
        /// the procedure's result once the command has run.
        /// </summary>
        public System.Data.OracleClient.OracleParameter CreateOutParameter(
            string sParamName, System.Data.OracleClient.OracleType oType)
        {
            System.Data.OracleClient.OracleParameter param
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            param.Value = System.DBNull.Value;
            param.Direction = System.Data.ParameterDirection.Output;
            return param;
        }

        /// <summary>
        /// Sends a database null into the procedure and receives the procedure's value back in the
        /// same parameter.
        /// </summary>
        public System.Data.OracleClient.OracleParameter CreateInOutParameter
            (string sParamName, System.Data.OracleClient.OracleType oType)
        {
            System.Data.OracleClient.OracleParameter param
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            param.Value = System.DBNull.Value;
            param.Direction = System.Data.ParameterDirection.InputOutput;
            return param;
        }

        /// <summary>
        /// Sends sValue in and reads the procedure's value back in the same parameter. No Size is
        /// set here.
        /// </summary>
        public System.Data.OracleClient.OracleParameter CreateInOutParameter
            (string sParamName, System.Data.OracleClient.OracleType oType, string sValue)
        {
            System.Data.OracleClient.OracleParameter param
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            param.Value = sValue;
            param.Direction = System.Data.ParameterDirection.InputOutput;
            return param;
        }

        /// <summary>
        /// Matches the name case-insensitively by lowering it first, and a null name throws on
        /// ToLower. Several names share a target: "date" and "datetime" give DateTime; "int16",
        /// "int32", "integer" and "number" give Number; "nvarchar" and "varchar2" both give
        /// NVarChar; "varchar" gives VarChar.
        /// </summary>
        public System.Data.OracleClient.OracleType GetOracleType(string Type)
        {
            // Starts as the enum's zero value. That value is what comes back for any name the
            // switch doesn't list, such as "string" or "bool".
            System.Data.OracleClient.OracleType OType = new System.Data.OracleClient.OracleType();
            switch (Type.ToLower())
            {
                case "char":
                    OType = System.Data.OracleClient.OracleType.Char;
                    break;
                case "cursor":
                    OType = System.Data.OracleClient.OracleType.Cursor;
                    break;
                case "datetime":
                    OType = System.Data.OracleClient.OracleType.DateTime;
                    break;
                case "date":
                    OType = System.Data.OracleClient.OracleType.DateTime;
                    break;
                case "double":
                    OType = System.Data.OracleClient.OracleType.Double;
                    break;
                case "float":
                    OType = System.Data.OracleClient.OracleType.Float;
                    break;
                case "int16":
                    OType = System.Data.OracleClient.OracleType.Number;
                    break;
                case "int32":
                    OType = System.Data.OracleClient.OracleType.Number;
                    break;
                case "number":
                    OType = System.Data.OracleClient.OracleType.Number;
                    break;
                case "integer":
                    OType = System.Data.OracleClient.OracleType.Number;
                    break;
                case "nvarchar":
                    OType = System.Data.OracleClient.OracleType.NVarChar;
                    break;
                case "varchar":
                    OType = System.Data.OracleClient.OracleType.VarChar;
                    break;
                case "varchar2":
                    OType = System.Data.OracleClient.OracleType.NVarChar;
                    break;
            }
            return OType;
        }
    }
}
