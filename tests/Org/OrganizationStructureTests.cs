/*
 * Tests OrganizationStructure and HRSystem against the chart, position, employee, signature and
 * task tables. The helpers seed employees by raw insert, positions through HRSystem and charts
 * through PopupAddChart under a per-instance chart type T. Nodes are added through addNode, and
 * each new node is read back as the highest id on its chart. Mode.Run sets WebsiteConfig's HR
 * flags around each block, so the same calls are checked with employees given by id in HR mode and
 * by user name in core mode. Names carry the random prefix P.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
using Mibera.WorkFlow.DAL.OrganizationStructure;
using Xunit;

namespace Tests.Org
{
    public class OrganizationStructureTests
    {
        private readonly OrganizationStructure _org = new OrganizationStructure();
        private readonly HRSystem _hr = new HRSystem();
        private readonly string P = "o" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// A random chart type per test instance, so GetTreeByType and the chart-detail queries see
        /// only charts made here.
        /// </summary>
        private readonly int T = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue);

        private int Emp(string name)
        {
            // Returns the generated id; full_name is "Full " plus the user name, which the
            // FULL_NAME assertions rely on.
            return Int(Db.Query("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + P + name + "', 'Full " + P + name
                + "') RETURNING id").Rows[0][0]);
        }

        private int Position(string name, string parent = null)
        {
            // parent is the parent position's id as text, or null for a top position; the new id
            // is read back by its prefixed name.
            _hr.AddPosition(P + name, P + name + "2", parent);
            return Int(_hr.GetPositionByName(P + name).Rows[0]["ID"]);
        }

        private int Chart()
        {
            // A random id from 1000000 up keeps this chart apart from other runs; the chart is
            // registered under type T.
            int id = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue);
            new PopupAddChart().AddNewChart(id, P + "chart", P + "chart2", T, DateTime.Today);
            return id;
        }

        // A node added through the string overload (the employee's id in HR mode, his user name in core mode).
        private int Node(int chart, int parent, int position, string emp)
        {
            // addNode returns 1 when it inserts and 0 when it refuses.
            Assert.Equal(1, _org.addNode(chart, "N", parent, 1, 2, position, emp));
            return LastNode(chart);
        }

        /// <summary>
        /// max(id) is the node just inserted only while node ids grow with each insert.
        /// </summary>
        private static int LastNode(int chart) { return Int(Db.Query("SELECT max(id) FROM hrs_chart_nodes WHERE chart_id = " + chart).Rows[0][0]); }
        private static int Int(object value) { return Convert.ToInt32(value); }
        private static int[] Ids(DataTable table, string column = "ID") { return table.Rows.Cast<DataRow>().Select(r => Int(r[column])).ToArray(); }
        private static DataRow Row(DataTable table, int id) { return table.Rows.Cast<DataRow>().Single(r => Int(r["ID"]) == id); }

        [Fact]
        public void ANestedChartIsReadAsATreeThenANodeIsMovedAndAnotherDeletedWithItsSubTree()
        {
            Emp("a"); Emp("b"); Emp("d");
            int pos = Position("pos"), chart = Chart();
            Mode.Run(false, false, () =>
            {
                // Builds root (parent 0), child under root holding position pos, grand under
                // child, and sibling under root.
                int root = Node(chart, 0, 0, ""), child = Node(chart, root, pos, P + "a");
                int grand = Node(chart, child, 0, P + "b"), sibling = Node(chart, root, 0, P + "d");

                DataTable byType = _org.GetTreeByType(T);
                // Rows come depth-first with each child after its parent, and LEVEL counts from 1
                // at the root: root 1, child 2, grand 3, sibling 2.
                Assert.Equal(new[] { root, child, grand, sibling }, Ids(byType));
                Assert.Equal(new[] { 1, 2, 3, 2 }, Ids(byType, "LEVEL"));
                Assert.Equal("Full " + P + "a", Row(byType, child)["FULL_NAME"]);
                Assert.Equal(P + "pos", Row(byType, child)["DESCRIPTION"]);
                // getTree(n) lists only n's direct children; getTree(0) includes root nodes.
                Assert.Equal(new[] { child, sibling }, Ids(_org.getTree(root)));
                Assert.Contains(root, Ids(_org.getTree(0)));
                // getSubTree starts with the node itself and then its descendants;
                // GetTreeWithoutSub drops the given node together with its whole sub-tree.
                Assert.Equal(new[] { child, grand }, Ids(_org.getSubTree(child)));
                Assert.Equal(new[] { root, sibling }, Ids(_org.GetTreeWithoutSub(chart, child)));
                // Only child holds a position, so it is the only node GetPositionTree returns
                // under root.
                Assert.Equal(new[] { child }, Ids(_org.GetPositionTree(root)));
                // The user name of grand's employee, given in upper case, still yields grand's
                // parent, child; an unknown name yields -1.
                Assert.Equal(child, _org.nGetParentNodeIdCode(P + "B"));
                Assert.Equal(-1, _org.nGetParentNodeIdCode(P + "none"));

                // With these arguments CHART_NAME and DESCRIPTION come from the chart's and the
                // position's second names, unlike GetTreeByType's DESCRIPTION above.
                DataTable details = _org.GetAllChartDetails(T, false, 1);
                Assert.Equal(P + "chart2", Row(details, child)["CHART_NAME"]);
                Assert.Equal(P + "pos2", Row(details, child)["DESCRIPTION"]);
                // root has no employee, which is why it is missing from the active-employee chart.
                Assert.Equal(new[] { child, grand, sibling }, Ids(_org.GetChartForActiveEmployees(T, false, 0)));

                // Moves grand under sibling, so sibling's sub-tree becomes sibling then grand.
                _org.UpdateChart(grand, sibling);
                Assert.Equal(new[] { sibling, grand }, Ids(_org.getSubTree(sibling)));
                // Deleting sibling also removes grand, now beneath it, leaving root and child.
                _org.DeleteChartNode(sibling);
                Assert.Equal(new[] { root, child }, Ids(_org.GetTreeByType(T)));
            });
        }

        [Fact]
        public void HrAndCoreInsertsRefuseAnEmployeeAlreadyOnTheChartOrAParentOfAnotherChart()
        {
            int a = Emp("a"), b = Emp("b"), chart = Chart(), other = Chart();
            // clerk is created under boss, whose id is passed as text.
            int parent = Position("boss"), pos = Position("clerk", parent.ToString());
            Mode.Run(true, true, () =>
            {
                // In HR mode the string overload takes the employee's numeric id as text.
                int root = Node(chart, 0, pos, a.ToString());
                // The same employee cannot be placed twice on one chart, and a node cannot be
                // added to chart other under a parent node that belongs to chart.
                Assert.Equal(0, _org.addNode(chart, "N", root, 1, 2, 0, a.ToString()));
                Assert.Equal(0, _org.addNode(other, "N", root, 1, 2, 0, b.ToString()));
                // The overload taking an int employee id and a company id stores the id, the user
                // name found for it and company 9.
                Assert.Equal(1, _org.addNode(chart, "N", root, 1, 2, 0, b, 9));
                DataRow node = Db.Query("SELECT * FROM hrs_chart_nodes WHERE id = " + LastNode(chart)).Rows[0];
                Assert.Equal(new object[] { root, b, P + "b", 9 }, new object[] { Int(node["PARENT_ID"]), Int(node["HRS_EMP_ID"]), node["USER_NAME"], Int(node["COMPANY_ID"]) });
                // Repeating the insert is refused because b is now on this chart.
                Assert.Equal(0, _org.addNode(chart, "N", root, 1, 2, 0, b, 9));
                Assert.Equal(root, _org.nGetParentNodeIdCode(b.ToString()));
                Assert.Equal("Full " + P + "b", Row(_org.getTree(root), LastNode(chart))["FULL_NAME"]);
                // In HR mode the chart details expose the position's parent position as
                // PARENT_POS_ID.
                Assert.Equal(parent, Int(Row(_org.GetAllChartDetails(T, true, 0), root)["PARENT_POS_ID"]));
                Assert.Equal(new[] { pos }, Ids(_org.GetPositionTree(root)));
            });
            Mode.Run(false, false, () =>
            {
                // Core mode still sees a, added in HR mode; the upper-cased user name matches and
                // the insert is refused.
                Assert.Equal(0, _org.addNode(chart, "N", 0, 1, 2, 0, P + "A"));
                int root = Node(other, 0, 0, P + "a");
                // In core mode the string overload stores company id -1.
                Assert.Equal(-1, Int(Db.Query("SELECT company_id FROM hrs_chart_nodes WHERE id = " + root).Rows[0][0]));
                // Refused because the parent node is on chart, not on other.
                Assert.Equal(0, _org.addNode(other, "N", LastNode(chart), 1, 2, 0, P + "b"));
                int child = Node(other, root, 0, P + "b");
                Assert.Equal(new[] { root }, Ids(_org.GetTreeWithoutSub(other, child)));
                Assert.Equal(root, _org.nGetParentNodeIdCode(P + "b"));
            });
        }

        [Fact]
        public void APositionInUseIsListedByTheValidationAndDeletedOnceFree()
        {
            // node holds position boss, and clerk is a sub-position of boss; both references block
            // deleting boss.
            int parent = Position("boss"), pos = Position("clerk", parent.ToString()), chart = Chart();
            int node = Node(chart, 0, parent, "");
            // Each blocking reference is listed with its REF_TYPE, CHART_NODE or POSITION, and its
            // id.
            Assert.Equal(new[] { "CHART_NODE:" + node, "POSITION:" + pos },
                _org.ValidatePositionDeletion(parent).Rows.Cast<DataRow>().Select(r => r["REF_TYPE"] + ":" + Int(r["ID"])));
            _org.DeletePositionByID(pos);
            _org.DeleteChartNode(node);
            // With the sub-position and the node gone, the validation returns no rows and the
            // delete goes through.
            Assert.Empty(_org.ValidatePositionDeletion(parent).Rows);
            _org.DeletePositionByID(parent);
            Assert.Empty(_hr.GetPositionByID(parent).Rows);
        }

        [Fact]
        public void AnEmployeeAndHisSignatureAreFoundByIdOrUserName()
        {
            int a = Emp("a");
            Assert.Equal(P + "a", _org.GetEmployeeByID(a).Rows[0]["USER_NAME"]);
            Mode.Run(true, false, () =>
            {
                // The signature is stored against the employee's id with access level "2".
                _hr.AddSignature(P + "a", a.ToString(), "a.png", "2");
                Assert.Equal(a, Int(_org.GetEmployeeInfo(P + "a").Rows[0]["ID"]));
                // In HR mode GetSignature takes the id as text; in core mode it takes the user
                // name, matched regardless of case.
                Assert.Equal("a.png", _org.GetSignature(a.ToString()).Rows[0]["SIG_IMAGE_NAME"]);
            });
            Mode.Run(false, false, () =>
            {
                Assert.Equal(a, Int(_org.GetEmployeeInfo(P + "a").Rows[0]["ID"]));
                Assert.Equal(2, Int(_org.GetSignature(P + "A").Rows[0]["ACCESS_LEVEL"]));
            });
        }

        [Fact]
        public void WaitingTasksAreHandedToTheReplacementLoggedAndRestored()
        {
            string e = P + "e", r = P + "r";
            // Four tasks for e: documents 1 and 2 waiting now in forms F1 and F2, document 3
            // finished (status 1), and document 4 waiting but ten days old.
            Db.Execute("INSERT INTO wfl_tasks (document_workflow_id, form_code, user_name, status, creation_date) VALUES "
                + "('" + P + "1', 'F1', '" + e + "', 0, now()), ('" + P + "2', 'F2', '" + e + "', 0, now()), "
                + "('" + P + "3', 'F1', '" + e + "', 1, now()), ('" + P + "4', 'F1', '" + e + "', 0, now() - interval '10 days')");
            // docs lists a user's waiting document ids with P stripped; names does the same for a
            // returned table, sorted.
            Func<string, string[]> docs = user => Db.Query("SELECT document_workflow_id FROM wfl_tasks WHERE user_name = '" + user
                + "' AND status = 0 ORDER BY 1").Rows.Cast<DataRow>().Select(x => ((string)x[0]).Substring(P.Length)).ToArray();
            Func<DataTable, string[]> names = t => t.Rows.Cast<DataRow>().Select(x => ((string)x["DOCUMENT_WORKFLOW_ID"]).Substring(P.Length)).OrderBy(x => x).ToArray();

            int trans = 0;
            Mode.Run(true, false, () =>
            {
                // Null filters return every waiting task; form F1 with a yesterday-to-today window
                // narrows to document 1, and the upper-cased user name still matches.
                Assert.Equal(new[] { "1", "2", "4" }, names(_org.GetNeedsActionTasksByUserName(e, null, null, null)));
                Assert.Equal(new[] { "1" }, names(_org.GetNeedsActionTasksByUserName(e.ToUpper(), "F1", DateTime.Today.AddDays(-1), DateTime.Today)));
                // The document variant is limited to a comma-separated id list; when none of the
                // listed documents is waiting it returns null, not an empty table.
                Assert.Equal(new[] { "2", "4" }, names(_org.GetNeedsActionDocuemntByUserName(e, null, null, null, P + "2, " + P + "4")));
                Assert.Null(_org.GetNeedsActionDocuemntByUserName(e, null, null, null, P + "3"));

                // Handing over documents 1 and 2 moves them to r and leaves document 4 with e; a
                // list holding only the finished document 3 moves nothing and returns false.
                Assert.True(_org.vUpdateWFLEmpSubOnAllProcesses("Emp", e, "Rep", r, "Admin", "admin", null, "Form", null, null, P + "1," + P + "2"));
                Assert.Equal(new[] { "1", "2" }, docs(r));
                Assert.Equal(new[] { "4" }, docs(e));
                Assert.False(_org.vUpdateWFLEmpSubOnAllProcesses("Emp", e, "Rep", r, "Admin", "admin", null, "Form", null, null, P + "3"));
                // Exactly one transaction is logged for e; its details filtered by the
                // replacement's name list the moved documents, and any other name gives none.
                trans = Int(_org.dtGetAllProcessTransactions().Rows.Cast<DataRow>().Single(x => (string)x["EMP_USERNAME"] == e)["ID"]);
                Assert.Equal(new[] { "1", "2" }, names(_org.dtGetTransactionDetails(trans, "Rep")));
                Assert.Empty(_org.dtGetTransactionDetails(trans, "Other").Rows);
            });
            Mode.Run(false, false, () =>
            {
                // Restoring document 1 returns it to e; the same restore again has nothing to
                // move, returns false and leaves IS_RESTORED at 0.
                Assert.True(_org.vUpdate_WFLRestoreTransaction(trans, "Admin", "admin", P + "1"));
                Assert.Equal(new[] { "1", "4" }, docs(e));
                Assert.False(_org.vUpdate_WFLRestoreTransaction(trans, "Admin", "admin", P + "1"));
                Assert.Equal(0, Int(Row(_org.dtGetAllProcessTransactions(), trans)["IS_RESTORED"]));
                // Document 2 is finished before the full restore (null list); the restore returns
                // true, yet document 2 stays with r, and the log is marked restored by "boss".
                Db.Execute("UPDATE wfl_tasks SET status = 1 WHERE document_workflow_id = '" + P + "2'");
                Assert.True(_org.vUpdate_WFLRestoreTransaction(trans, "Boss", "boss", null));
                Assert.Equal(r, Db.Query("SELECT user_name FROM wfl_tasks WHERE document_workflow_id = '" + P + "2'").Rows[0][0]);
                DataRow log = Row(_org.dtGetAllProcessTransactions(), trans);
                Assert.Equal(new object[] { 1, "boss" }, new object[] { Int(log["IS_RESTORED"]), log["MODIFIED_BY_USERNAME"] });
                // A transaction already marked restored cannot be restored again.
                Assert.False(_org.vUpdate_WFLRestoreTransaction(trans, "Boss", "boss", null));
            });
        }
    }
}
