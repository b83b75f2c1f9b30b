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

        public OrganizationalChart()
        {
            ConnectionString =
                MIBERA.Workflow.Configuration.DatabaseConfig.WorkflowDBConnectionString;
        }

        public OrganizationalChart(string sConn)
        {
            ConnectionString = sConn;
        }

        public System.Data.OracleClient.OracleParameter
            CreateInParameter
            (string sParamName, System.Data.OracleClient.OracleType oType, string sValue)
        {
            System.Data.OracleClient.OracleParameter paramInt
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            paramInt.Value = sValue;
            paramInt.Direction = System.Data.ParameterDirection.Input;
            return paramInt;
        }

        public System.Data.OracleClient.OracleParameter CreateInParameter
            (string sParamName, System.Data.OracleClient.OracleType oType, int sValue)
        {
            System.Data.OracleClient.OracleParameter paramInt
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            paramInt.Value = sValue;
            paramInt.Direction = System.Data.ParameterDirection.Input;
            return paramInt;
        }

        public System.Data.OracleClient.OracleParameter CreateOutParameter(
            string sParamName, System.Data.OracleClient.OracleType oType, string sValue)
        {
            System.Data.OracleClient.OracleParameter paramInt
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            paramInt.Value = sValue;
            paramInt.Size = 200;
            paramInt.Direction = System.Data.ParameterDirection.Output;
            return paramInt;
        }

        public System.Data.OracleClient.OracleParameter CreateOutParameter(
            string sParamName, System.Data.OracleClient.OracleType oType)
        {
            System.Data.OracleClient.OracleParameter paramInt
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            paramInt.Value = System.DBNull.Value;
            paramInt.Direction = System.Data.ParameterDirection.Output;
            return paramInt;
        }

        public System.Data.OracleClient.OracleParameter CreateInOutParameter
            (string sParamName, System.Data.OracleClient.OracleType oType)
        {
            System.Data.OracleClient.OracleParameter paramInt
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            paramInt.Value = System.DBNull.Value;
            paramInt.Direction = System.Data.ParameterDirection.InputOutput;
            return paramInt;
        }

        public System.Data.OracleClient.OracleParameter CreateInOutParameter
            (string sParamName, System.Data.OracleClient.OracleType oType, string sValue)
        {
            System.Data.OracleClient.OracleParameter paramInt
                = new System.Data.OracleClient.OracleParameter(sParamName, oType);
            paramInt.Value = sValue;
            paramInt.Direction = System.Data.ParameterDirection.InputOutput;
            return paramInt;
        }

        public System.Data.OracleClient.OracleType GetOracleType(string Type)
        {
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
