/*
 * Calls two procedures of the organization-structure Oracle package. One adds a chart from an ID,
 * two names, a type code and an effective date, and the other reads charts into a DataTable. Each
 * call builds a fresh connection and command from the configured workflow connection string and
 * stores them in the instance fields, replacing the ones from the previous call. The data adapter
 * field is created once and reused by every GetCharts call.
 */
using System.Data.OracleClient;
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.OrganizationalCharts
{
    public class PopupAddChart
    {
        private string _ConnectionString
            = MIBERA.Workflow.Configuration.DatabaseConfig.WorkflowDBConnectionString;

        /// <summary>
        /// Both fields are replaced on each call, so they only refer to the objects of the latest
        /// call.
        /// </summary>
        private OracleConnection _conConnection;
        private OracleCommand _cmdCommand;
        private OracleDataAdapter _OracleAdapter = new OracleDataAdapter();

        public void AddNewChart(int ID, string Name, string Name2, int Chart_Type, DateTime Effective_Date)
        {
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.dbp_AddNewChart";

            OracleParameter paramID = new OracleParameter("P_ID", OracleType.Number);
            paramID.Direction = ParameterDirection.Input;
            paramID.Value = ID;
            _cmdCommand.Parameters.Add(paramID);

            OracleParameter paramName = new OracleParameter("P_NAME", OracleType.VarChar);
            paramName.Direction = ParameterDirection.Input;
            paramName.Value = Name;
            _cmdCommand.Parameters.Add(paramName);

            OracleParameter paramName2 = new OracleParameter("P_NAME2", OracleType.VarChar);
            paramName2.Direction = ParameterDirection.Input;
            paramName2.Value = Name2;
            _cmdCommand.Parameters.Add(paramName2);


            OracleParameter paramChartType = new OracleParameter("P_CHART_TYPE", OracleType.Number);
            paramChartType.Direction = ParameterDirection.Input;
            paramChartType.Value = Chart_Type;
            _cmdCommand.Parameters.Add(paramChartType);

            // The date is sent as text rather than as a date type: two-digit day, two-digit month
            // and four-digit year, separated by slashes. The invariant culture keeps that layout
            // and its digits independent of the current locale, so the procedure must parse the
            // same layout. The parameter name must match the procedure's own spelling.
            OracleParameter paramEffectiveDate = new OracleParameter("P_EFECTIVE_DATE", OracleType.VarChar);
            paramEffectiveDate.Direction = ParameterDirection.Input;
            paramEffectiveDate.Value = Effective_Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            _cmdCommand.Parameters.Add(paramEffectiveDate);


            // The connection opens just before execution. The finally block closes it even when
            // the procedure raises an error, and that error still reaches the caller.
            _conConnection.Open();
            try { _cmdCommand.ExecuteNonQuery(); }
            finally { _conConnection.Close(); }

        }

        public DataTable GetCharts()
        {
            DataTable dtbData = new DataTable();
            _conConnection = new OracleConnection();
            _cmdCommand = new OracleCommand();

            _conConnection.ConnectionString = _ConnectionString;
            _cmdCommand.Connection = _conConnection;
            _cmdCommand.CommandType = CommandType.StoredProcedure;
            _cmdCommand.CommandText = "PKG_ORGANIZATIONSTRUCTURE.DBP_GETCHARTS";

            // The procedure returns its rows through this ref cursor, and the adapter reads the
            // cursor into the table.
            OracleParameter paramRefCur = new OracleParameter("P_REF_CUR", OracleType.Cursor);
            paramRefCur.Direction = ParameterDirection.Output;
            paramRefCur.Value = null;
            _cmdCommand.Parameters.Add(paramRefCur);


            _OracleAdapter.SelectCommand = _cmdCommand;
            // Fill opens the closed connection itself and closes it again afterwards, so no
            // explicit Open or Close is needed here. An empty cursor yields a table with no rows.
            _OracleAdapter.Fill(dtbData);

            return dtbData;
        }
    }
}
