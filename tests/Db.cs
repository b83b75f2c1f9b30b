using System.Data;
using System.Data.OracleClient;
using MIBERA.Workflow.Configuration;

namespace Tests
{
    // SQL run as written on the product's database: rows that no class of this project writes, and checks of stored rows.
    internal static class Db
    {
        public static DataTable Query(string sql)
        {
            DataTable table = new DataTable();
            // Fill opens and closes the connection itself, whereas Execute must open it before
            // running the command.
            using (OracleConnection connection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
                new OracleDataAdapter(new OracleCommand(sql, connection)).Fill(table);
            return table;
        }

        public static void Execute(string sql)
        {
            // Each call uses its own connection, so nothing run here joins a caller's transaction.
            using (OracleConnection connection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                connection.Open();
                new OracleCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }
}
