/*
 * Tests the DAL's WorkflowUserTransactions against the database. It records users' actions on
 * workflows and reads them back per workflow, per user within dates, for send-back and for the
 * last user. It also covers the runtime queries over wfl_tasks, task authorization and the
 * task-to-menu lookup. Tasks builds a three-step workflow that several tests share. Static
 * configuration flags are saved and restored around the tests that set them.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.FormBuilder;
using Mibera.WorkFlow.DAL.MenuBuilder;
using Mibera.WorkFlow.DAL.UserSide;
using MIBERA.Workflow.Configuration;
using Xunit;
using Status = Mibera.WorkFlow.DAL.UserSide.WorkflowUserTransactions.DocumentStatus;

namespace Tests.UserSide
{
    public class WorkflowUserTransactionsTests
    {
        private readonly WorkflowUserTransactions _trans = new WorkflowUserTransactions();
        /// <summary>
        /// Prefixes workflow ids and user names; rows are never deleted, so it keeps tests and runs
        /// apart.
        /// </summary>
        private readonly string P = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// SingleOrDefault gives null once the row is deleted, which the delete test relies on.
        /// </summary>
        private DataRow Stored(int id) { return Db.Query("SELECT * FROM wfl_user_transactions WHERE id = " + id).Rows.Cast<DataRow>().SingleOrDefault(); }
        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, which the full-name assertion
        /// expects.
        /// </summary>
        private static string[] Col(DataTable table, string column) { return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray(); }

        // A workflow P + "wf" that ran activities A1 (event 1, done by a), A2 (event 2, done by b) and waits at A3 for c.
        private void Tasks(string formCode = null)
        {
            // A null formCode concatenates as empty, giving ''. Status 1 and 2 mark the done steps
            // and 0 the waiting one, and event_order fixes their order.
            Db.Execute("INSERT INTO wfl_tasks (document_workflow_id, activity_name, form_code, user_name, initiator, event_order, status, creation_date) VALUES "
                + "('" + P + "wf', 'A1', '" + formCode + "', '" + P + "a', '" + P + "a', 1, 1, '2026-01-01'), "
                + "('" + P + "wf', 'A2', '" + formCode + "', '" + P + "b', '" + P + "a', 2, 2, '2026-01-02'), "
                + "('" + P + "wf', 'A3', '" + formCode + "', '" + P + "c', '" + P + "a', 3, 0, '2026-01-03')");
        }

        [Fact]
        public void ActionsAreRecordedWithTheirIdAndTheLanguageOfTheTitle()
        {
            // AddTransaction returns the new row's id. The optional seventh argument is the action
            // title.
            int plain = _trans.AddTransaction(P, "Leave", P + "a", Status.Approve, "ok", "/f/a.pdf");
            int english = _trans.AddTransaction(P, "Leave", P + "b", Status.SentBack, null, null, "Return");
            int arabic = _trans.AddTransaction(P, "Leave", P + "c", Status.Reject, "لا", null, "رفض");

            // Ids grow with each insert, so the order of the calls is the order of the ids.
            Assert.True(plain > 0 && english > plain && arabic > english);
            DataRow[] rows = _trans.GetWorkflowDocuments(P).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { plain, english, arabic }, rows.Select(r => Convert.ToInt32(r["id"])));
            // With the overload that takes no title, action_title and lang stay NULL. Status reads
            // back as decimal, with Approve stored as 1.
            Assert.Equal(new object[] { "Leave", P + "a", 1m, "ok", "/f/a.pdf", DBNull.Value, DBNull.Value },
                new[] { "wfl_instance_name", "user_name", "status", "comments", "attachments", "action_title", "lang" }.Select(c => rows[0][c]));
            // A Latin-script title is tagged Eng, and SentBack is stored as 7.
            Assert.Equal(new object[] { "Return", "Eng", 7m }, new[] { "action_title", "lang", "status" }.Select(c => rows[1][c]));
            // A title in Arabic script is tagged Ar.
            Assert.Equal(new object[] { "رفض", "Ar", "لا" }, new[] { "action_title", "lang", "comments" }.Select(c => rows[2][c]));
            // A longer title with spaces and punctuation is still Eng. An explicit null title also
            // stores Eng, unlike the overload without a title.
            Assert.Equal(new object[] { "Eng", "Eng" }, new[] { "Send back, please", null }
                .Select(title => Stored(_trans.AddTransaction(P + "x", "Leave", P + "d", Status.SentBack, null, null, title))["lang"]));
        }

        [Fact]
        public void PersistedFlagFirstAttachmentsAndDeleteActOnTheirWorkflowOnly()
        {
            int first = _trans.AddTransaction(P, "Leave", P + "a", Status.Approve, null, null);
            int second = _trans.AddTransaction(P, "Leave", P + "b", Status.Approve, "second", "/f/b.pdf");
            int other = _trans.AddTransaction(P + "x", "Leave", P + "a", Status.Approve, null, null);

            // Flags every transaction of P and none of P+"x".
            _trans.UpdateTransactionPersisted(P);
            Assert.Equal(new object[] { 1m, 1m, 0m }, new[] { first, second, other }.Select(id => Stored(id)["is_persisted"]));

            // Fills in attachments and comments only on the workflow's first transaction; the
            // second keeps its own attachment.
            _trans.AddAttatchmentsAndCommentsFirstTime(P, "/f/init.pdf,/f/init2.png", "started");
            Assert.Equal(new object[] { "/f/init.pdf,/f/init2.png", "started" }, new[] { "attachments", "comments" }.Select(c => Stored(first)[c]));
            Assert.Equal("/f/b.pdf", Stored(second)["attachments"]);
            // A 4001-character comment throws, and the comment stored before is unchanged
            // afterwards.
            Assert.ThrowsAny<Exception>(() => _trans.AddAttatchmentsAndCommentsFirstTime(P, "/f/init.pdf", new string('x', 4001)));
            Assert.Equal("started", Stored(first)["comments"]);

            // Deletes by transaction id and leaves the workflow's other rows alone.
            _trans.DeleteWFLTransaction(first);
            Assert.Null(Stored(first));
            Assert.NotNull(Stored(second));
        }

        [Fact]
        public void SentWorkflowsAreTheUsersLastActionPerWorkflowWithinTheDays()
        {
            // User a acts twice on workflow 1 and once on workflow 2. User z's action on workflow
            // 2 must not appear for a.
            int a1 = _trans.AddTransaction(P + "1", "Leave", P + "a", Status.Approve, null, null);
            int a2 = _trans.AddTransaction(P + "1", "Leave", P + "a", Status.Assign, null, null);
            int b = _trans.AddTransaction(P + "2", "Trip", P + "a", Status.Reject, null, null);
            _trans.AddTransaction(P + "2", "Trip", P + "z", Status.Approve, null, null);
            // Dates are set afterwards: a1 earliest, a2 two days later at 17:00, and both workflow
            // 2 rows latest.
            Db.Execute("UPDATE wfl_user_transactions SET creation_date = CASE id WHEN " + a1 + " THEN timestamp '2026-02-01 09:00' WHEN "
                + a2 + " THEN '2026-02-03 17:00' ELSE '2026-02-05 08:00' END WHERE user_name LIKE '" + P + "%'");

            // The user name matches regardless of case, and an empty from and a null to mean no
            // bound. Only the latest action per workflow returns, newest first: b, then a2, which
            // hides a1.
            DataTable all = _trans.GetSentWorkflowDocuments(P + "A", "", null);
            Assert.Equal(new[] { b.ToString(), a2.ToString() }, Col(all, "id"));
            // Dates are day-month-year strings. A range ending on a2's day includes its 17:00
            // action, so the end day counts in full.
            Assert.Equal(new[] { a2.ToString() }, Col(_trans.GetSentWorkflowDocuments(P + "a", "01-02-2026", "03-02-2026"), "id"));
            // With the bound before a2, a1 is returned. The latest action per workflow is chosen
            // after the date filter.
            Assert.Equal(new[] { a1.ToString() }, Col(_trans.GetSentWorkflowDocuments(P + "a", null, "02-02-2026"), "id"));
            // A start after every action returns nothing.
            Assert.Empty(_trans.GetSentWorkflowDocuments(P + "a", "06-02-2026", "").Rows);
        }

        [Fact]
        public void SendBackUsersAreThoseWhoActedInTheirOrderWithTheirNames()
        {
            // An HR employee for user b; its numeric id is then recorded as a user name.
            int emp = Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + P + "b', 'Bee " + P
                + "') RETURNING id").Rows[0][0]);
            _trans.AddTransaction(P, "Leave", P + "b", Status.Approve, null, null);
            _trans.AddTransaction(P, "Leave", emp.ToString(), Status.Approve, null, null);
            _trans.AddTransaction(P, "Leave", P + "b", Status.Approve, null, null);

            // Each acting user appears once, in the order of their first action, even though b
            // acted twice.
            DataTable core = _trans.GetWorkflowSendBackDocuments(P, false);
            Assert.Equal(new[] { P + "b", emp.ToString() }, Col(core, "user_name"));
            // With false, only b's name is found by user name. The id-named row has none and reads
            // back empty.
            Assert.Equal(new[] { "Bee " + P, "" }, Col(core, "full_name"));
            // With true, the numeric user name resolves through the employee id, so both rows get
            // the employee's name.
            Assert.Equal(new[] { "Bee " + P, "Bee " + P }, Col(_trans.GetWorkflowSendBackDocuments(P, true), "full_name"));
        }

        [Fact]
        public void RuntimeStateGivesTheCurrentUsersAndNextActivities()
        {
            Tasks();
            // Only the task with status 0 is current.
            Assert.Equal(new[] { "A3:" + P + "c" }, _trans.dtGetCurrentActivity(P + "wf").Rows.Cast<DataRow>()
                .Select(r => r["activity_name"] + ":" + r["user_name"]));
            Assert.Empty(_trans.dtGetCurrentActivity(P + "none").Rows);

            DataRow a2 = _trans.dtGetUserActivity(P + "wf", "A2").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { P + "b", 2m }, new[] { "user_name", "status" }.Select(c => a2[c]));

            // Returns the activity after the given event order, and none after the last.
            Assert.Equal(new[] { "A2" }, Col(_trans.dtGetNextExecutingActivity(P + "wf", 1), "activity_name"));
            Assert.Equal(new[] { "A3" }, Col(_trans.dtGetNextExecutingActivity(P + "wf", 2), "activity_name"));
            Assert.Empty(_trans.dtGetNextExecutingActivity(P + "wf", 3).Rows);
        }

        [Fact]
        public void LastTaskUserAndLastTransactionUserInBothHRModes()
        {
            Tasks();
            int emp = Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + P + "b', 'Bee') RETURNING id").Rows[0][0]);
            _trans.AddTransaction(P + "wf", "Leave", P + "a", Status.Approve, null, null);
            _trans.AddTransaction(P + "wf", "Leave", P + "b", Status.Reject, null, null);
            bool hr = WebsiteConfig.HRIntegrated;
            try
            {
                WebsiteConfig.HRIntegrated = true;
                DataRow last = _trans.dtGetTaskLastUser(P + "wf").Rows.Cast<DataRow>().Single();
                // The last task user comes from the latest task that isn't waiting, A2. HR
                // integration joins it to the employee for the id and name.
                Assert.Equal(new object[] { P + "b", (decimal)emp, "Bee", "A2" }, new[] { "user_name", "hrs_emp_id", "full_name", "activity_name" }.Select(c => last[c]));
                Assert.Equal(P + "b", _trans.sGetTransLastUser(P + "wf"));
                // A workflow without transactions gives an empty string, not null.
                Assert.Equal("", _trans.sGetTransLastUser(P + "none"));

                WebsiteConfig.HRIntegrated = false;
                last = _trans.dtGetTaskLastUser(P + "wf").Rows.Cast<DataRow>().Single();
                // Without HR integration, only the user, name and activity are checked, and the
                // name is still joined.
                Assert.Equal(new object[] { P + "b", "Bee", "A2" }, new[] { "user_name", "full_name", "activity_name" }.Select(c => last[c]));
                Assert.Equal(P + "b", _trans.sGetTransLastUser(P + "wf"));
                // An unknown workflow gives an empty table, not a row of nulls.
                Assert.Empty(_trans.dtGetTaskLastUser(P + "none").Rows);
            }
            finally { WebsiteConfig.HRIntegrated = hr; }
        }

        [Fact]
        public void OnlyTheUserTheActivityWaitsForIsAuthorizedAndATaskLeadsToItsFormsMenu()
        {
            // A menu with parent -1 is made, then a form with a random id, linked to the menu, so
            // the tasks' form_code leads to it.
            int menu = new MenuForms().AddMenu(-1, P + "menu", "m.png", null);
            // A Random seeded from a new Guid, so repeated runs pick different form ids in that
            // range.
            int form = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue);
            new FormControls().addForm(form, P + "form", null, null, "tester", 1, "~/f.aspx", "f.png");
            new MenuForms().AddMenuForm(menu.ToString(), form.ToString());
            Tasks(form.ToString());

            // The waiting user c, matched regardless of case, is authorized at A3.
            Assert.True(_trans.AuthorizeTaskForUser(P + "C", P + "wf", "1", true, "A3"));
            // b is refused at A3, the activity waiting for c.
            Assert.False(_trans.AuthorizeTaskForUser(P + "b", P + "wf", "1", true, "A3"));
            // b is also refused at A2, a step b has already done.
            Assert.False(_trans.AuthorizeTaskForUser(P + "b", P + "wf", "1", false, "A2"));

            string task = Db.Query("SELECT id FROM wfl_tasks WHERE document_workflow_id = '" + P + "wf' AND activity_name = 'A3'").Rows[0][0].ToString();
            // The task's form_code leads through the menu-form link to the menu id.
            Assert.Equal(menu, _trans.GetMenuNameFromTaskID(task));
            // An id with no task gives -1.
            Assert.Equal(-1, _trans.GetMenuNameFromTaskID("0"));
        }
    }
}
