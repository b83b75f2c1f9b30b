/*
 * Exercises CHART_SETUP_DAL. One test takes a chart definition through insert, load, update,
 * filtered listing and delete. The other reads the dashboard chart list, finds the procedure
 * behind one chart code, reads its parameter metadata and runs it with typed values over a date
 * window. Each instance gets a random prefix P, so names and codes from other runs do not match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using Mibera.WorkFlow.DAL.Charts;
using Xunit;

namespace Tests.Org
{
    public class CHART_SETUP_DALTests
    {
        private readonly CHART_SETUP_DAL _dal = new CHART_SETUP_DAL();
        private readonly string P = "s" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Drains the reader into a list of its ID column; the using block disposes the reader even
        /// if a conversion throws.
        /// </summary>
        private static List<int> Ids(OracleDataReader reader)
        {
            var ids = new List<int>();
            using (reader) while (reader.Read()) ids.Add(Convert.ToInt32(reader["ID"]));
            return ids;
        }

        [Fact]
        public void AChartDefinitionIsStoredLoadedChangedAndDeletedWithAMessageWhenMissing()
        {
            int id = _dal.Insert(0, P, "SELECT 1", P + "sys");
            int other = _dal.Insert(0, P + "b", "SELECT 2", null);
            int loaded = 0; string name = null, query = null, code = null;
            // Loading id 0 leaves the ref id at 0, so a missing chart is reported through that
            // argument and no exception is thrown.
            _dal.Load(ref loaded, ref name, ref query, ref code);
            Assert.Equal(0, loaded);
            loaded = id;
            // The ref arguments are reused: once loaded holds the new id, the next Load fills
            // name, query and code.
            _dal.Load(ref loaded, ref name, ref query, ref code);
            Assert.Equal(new[] { P, "SELECT 1", P + "sys" }, new[] { name, query, code });

            _dal.Update(id, P + "x", "SELECT 3", P + "sys2");
            _dal.Load(ref loaded, ref name, ref query, ref code);
            Assert.Equal(new[] { P + "x", "SELECT 3", P + "sys2" }, new[] { name, query, code });
            Assert.Contains(other, Ids(_dal.LoadAll()));
            // After the update only the first chart carries code P+"sys2", so that filter returns
            // exactly its id; an empty filter still lists the second chart, whose code was null.
            Assert.Equal(new[] { id }, Ids(_dal.LoadAll_By(P + "sys2")));
            Assert.Contains(other, Ids(_dal.LoadAll_By("")));

            // Delete returns an empty string on success and a message naming the id when the row
            // is gone, so a second delete is not an error.
            Assert.Equal("", _dal.Delete(id));
            Assert.Equal("The chart setup " + id + " does not exist.", _dal.Delete(id));
            Assert.DoesNotContain(id, Ids(_dal.LoadAll()));
        }

        [Fact]
        public void TheDashboardListsItsChartProcedureAndCallsItWithTypedParameters()
        {
            // Single throws unless exactly one listed chart has this code.
            DataRow chart = _dal.getChartsList().Rows.Cast<DataRow>().Single(r => (string)r["CODE"] == "dbp_tasks_per_activity");
            Assert.Equal("Workflow tasks per activity", chart["NAME"]);
            // The procedure is looked up by the upper-cased code, while the chart list holds it
            // lower-cased.
            string proc = (string)_dal.getDashboardProc("DBP_TASKS_PER_ACTIVITY").Rows[0]["PROC_NAME"];
            DataRow[] parameters = _dal.getProcedureParameters(proc).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "P_USER_NAME#VARCHAR2", "P_STATUS#NUMBER" },
                parameters.Select(r => r["ARGUMENT_NAME"] + "#" + r["DATA_TYPE"]));
            Assert.Equal("NUMBER", _dal.getParameterName(proc, "p_status").Rows[0]["DATA_TYPE"]);

            DateTime now = DateTime.Now;
            // Five tasks for user P: two 'review' and one 'sign' at status 0 created now, one
            // 'sign' at status 1, and one 'sign' at status 0 created ten days back.
            Db.Execute("INSERT INTO wfl_tasks (activity_name, user_name, status, creation_date) VALUES "
                + "('review', '" + P + "', 0, now()), ('review', '" + P + "', 0, now()), ('sign', '" + P + "', 0, now()),"
                + "('sign', '" + P + "', 1, now()), ('sign', '" + P + "', 0, now() - interval '10 days')");
            // Each value is packed as value#type, the same ARGUMENT_NAME#DATA_TYPE shape asserted
            // above.
            var values = new Dictionary<string, string> { { "P_USER_NAME", P + "#VARCHAR2" }, { "P_STATUS", "0#NUMBER" } };
            DataRow[] rows = _dal.getProcrdure(proc, values, now.AddDays(-1), now.AddDays(1)).Rows.Cast<DataRow>().ToArray();
            // With status 0 and a window of one day either side of now, the status-1 task and the
            // ten-day-old task drop out, which leaves review:2 and sign:1.
            Assert.Equal(new[] { "review:2", "sign:1" }, rows.Select(r => r["ACTIVITY_NAME"] + ":" + Convert.ToInt32(r["TASKS"])));
        }
    }
}
