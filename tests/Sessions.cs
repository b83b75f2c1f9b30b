using System;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests
{
    // The database sessions that failed DAL calls leave open. The calls run under a connection string of their own
    // (its Application Name), whose search path holds none of the product's tables, so that each procedure that
    // reads or writes a table raises an error. A call that closes its connection on the error hands it back to the
    // pool, and the next call takes it again: a run of such calls leaves one session, a leaking call one more each.
    internal static class Sessions
    {
        public static int LeftByFailures(params Action[] calls)
        {
            // The unique Application Name lets the count below see only the sessions these calls
            // opened.
            string old = DatabaseConfig.WorkflowDBConnectionString, name = "t" + Guid.NewGuid().ToString("N");
            // Search Path=none makes each procedure that touches a table fail.
            DatabaseConfig.WorkflowDBConnectionString = old + ";Application Name=" + name + ";Search Path=none";
            try
            {
                foreach (Action call in calls)
                    Assert.ThrowsAny<Exception>(call);
            }
            finally { DatabaseConfig.WorkflowDBConnectionString = old; }
            // Counts the sessions still open, idle pooled ones included.
            return Convert.ToInt32(Db.Query("SELECT count(*) FROM pg_stat_activity WHERE application_name = '" + name + "'").Rows[0][0]);
        }
    }
}
