/*
 * Exercises the HR data class HRSystem against the live database: positions and their parents,
 * links between employees and positions, directory lookups, signatures, absences, replacements,
 * quotas and the active inbox. Every name, user name and description starts with the per-instance
 * prefix P, so each test finds only its own rows among whatever the tables already hold. Employees
 * are inserted straight through Db, while positions are created with HRSystem itself. Many calls
 * run inside Mode.Run. Under a first flag of true they pass employee ids, and under false they
 * pass user names. When the second flag is true, the expected rows also carry parent-position
 * columns.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
using Xunit;

namespace Tests.HR
{
    public class HRSystemTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own HRSystem and
        /// its own prefix.
        /// </summary>
        private readonly HRSystem _hr = new HRSystem();
        /// <summary>
        /// "h" plus the first 10 hex digits of a new GUID, 11 lower-case characters in all. Several
        /// lookups below deliberately upper-case part of a name to check that matching ignores
        /// case.
        /// </summary>
        private readonly string P = "h" + Guid.NewGuid().ToString("N").Substring(0, 10);

        // An employee (who is also a user): rows that no class of the project writes.
        private int Emp(string name)
        {
            // The employee gets user name P+name, full name "Full "+P+name and a matching email.
            // The new id is read from the single cell that RETURNING id yields.
            return Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name, full_name, email) VALUES ('"
                + P + name + "', 'Full " + P + name + "', '" + P + name + "@x.org') RETURNING id").Rows[0][0]);
        }

        /// <summary>
        /// Creates the position through HRSystem, with an optional parent id passed as a string,
        /// then reads its ID back by description, since AddPosition itself returns nothing used
        /// here.
        /// </summary>
        private int Position(string name, string parent = null)
        {
            _hr.AddPosition(P + name, P + name + "2", parent);
            return Convert.ToInt32(_hr.GetPositionByName(P + name).Rows[0]["ID"]);
        }

        /// <summary>
        /// Turns a table into an array, so LINQ and indexing can be used on its rows.
        /// </summary>
        private static DataRow[] Rows(DataTable table) { return table.Rows.Cast<DataRow>().ToArray(); }
        private static int Int(object value) { return Convert.ToInt32(value); }

        [Fact]
        public void PositionsWithAParentAreAddedFoundChangedAndDeletedWhenFree()
        {
            _hr.AddPosition(P + "root", P + "root2");
            // The position was added as "root" but is looked up as "ROOT", so the name lookup is
            // expected to ignore case.
            int root = Int(_hr.GetPositionByName(P + "ROOT").Rows[0]["ID"]);
            int child = Position("child", root.ToString());
            Assert.Equal(root, Int(_hr.GetPositionByID(child).Rows[0]["PARENT_POS_ID"]));
            // A position without a parent gives one row here, and a child gives none.
            Assert.Single(_hr.IsPositionRoot(root).Rows);
            Assert.Empty(_hr.IsPositionRoot(child).Rows);

            // With three arguments, the third is the id of the position to change: root is renamed
            // to boss, and its old description is no longer found.
            _hr.UpdatePosition(P + "boss", P + "boss2", root.ToString());
            Assert.Equal(P + "boss", _hr.GetPositionByID(root).Rows[0]["DESCRIPTION"]);
            Assert.True(_hr.CHECK_POSITION_EXISTS(P + "boss"));
            Assert.True(_hr.positionsExists(P + "boss"));
            Assert.False(_hr.positionsExists(P + "root"));
            // With four arguments, the fourth is the position's id and the third its parent. A
            // null parent turns child into a root again, and the next call gives it root as parent
            // once more.
            _hr.UpdatePosition(P + "free", P + "free2", null, child.ToString());
            Assert.Single(_hr.IsPositionRoot(child).Rows);
            _hr.UpdatePosition(P + "free", P + "free2", root.ToString(), child.ToString());
            // Only the two renamed positions, boss and free, carry the prefix by now.
            Assert.Equal(2, Rows(_hr.GetAllPositions()).Count(r => ((string)r["DESCRIPTION"]).StartsWith(P)));

            // Deleting a position that still has a child returns false and keeps it. Once the
            // child is gone, the same call returns true.
            Assert.False(_hr.DeletePosition(root));
            Assert.True(_hr.DeletePosition(child));
            Assert.True(_hr.DeletePosition(root));
            Assert.Empty(_hr.GetPositionByID(root).Rows);
            Assert.False(_hr.CHECK_POSITION_EXISTS(P + "boss"));
        }

        [Fact]
        public void AnEmployeeIsGivenPositionsMovedListedAndUnlinked()
        {
            // second is created under first, so a parent chain exists for the link lookups below.
            int emp = Emp("a"), first = Position("clerk"), second = Position("head", first.ToString());
            Mode.Run(true, false, () =>
            {
                _hr.AddEmpPosition(emp.ToString(), DateTime.Today, 10, first, "clerk", 1, "tester", null);
                _hr.AddEmpPosition(emp.ToString(), DateTime.Today, 10, first, "clerk", 1, "tester", P + "mgr");
                // The manager is found through the employee's user name and comes from the second
                // link.
                Assert.Equal(P + "mgr", _hr.GetManagerFromTable(P + "a"));
                Assert.Equal(2, _hr.GetPositionEmployees(first).Rows.Count);

                // Only one of the two identical links is expected to move, to department 20,
                // position second and access level 3. The other stays at department 10 and
                // position first and is listed first.
                _hr.UpdateEmpPosition(emp.ToString(), 20, second, 3);
                DataRow[] rows = Rows(_hr.GetEmpPositioin(emp.ToString()));
                Assert.Equal(new[] { 10, 20 }, rows.Select(r => Int(r["DEPT_ID"])));
                Assert.Equal(new[] { first, second }, rows.Select(r => Int(r["HRS_POS_ID"])));
                Assert.Equal(P + "head", rows[1]["DESCRIPTION"]);
                Assert.Equal(3, Int(rows[1]["ACCESS_LEVEL"]));
                Assert.Equal(emp, Int(_hr.GetPositionEmployees(second).Rows[0]["HRS_EMP_ID"]));
                // With 1 as the second argument the first is matched as a position id. With 0, as
                // on the next line, it is matched as the department id, here 20.
                Assert.Equal(emp, Int(_hr.GetEmployeesPositionByHRStructure(second, 1).Rows[0]["HRS_EMP_ID"]));
                Assert.Single(_hr.GetEmployeesPositionByHRStructure(20, 0).Rows.Cast<DataRow>(), r => Int(r["HRS_EMP_ID"]) == emp);

                // Clears DEPT_ID on every link of the user but keeps the link rows themselves.
                _hr.DeleteUserDepartments(P + "a");
                Assert.All(Rows(_hr.GetEmpPositioin(emp.ToString())), r => Assert.Equal(DBNull.Value, r["DEPT_ID"]));
                // Removes the links to position second, which leaves the single link to first.
                _hr.vUnlinkEmployeePostion(second);
                Assert.Equal(first, Int(_hr.GetEmpPositioin(emp.ToString()).Rows.Cast<DataRow>().Single()["HRS_POS_ID"]));
                _hr.DeleteAllPositionForEMP(emp.ToString());
                Assert.Empty(_hr.GetEmpPositioin(emp.ToString()).Rows);
            });
        }

        [Fact]
        public void DirectoryFindsEmployeesByUserNameIdDepartmentAndText()
        {
            int a = Emp("a"), b = Emp("b");
            // Sets columns that no HRSystem call here writes. ad_user_name is "DOM\" plus P, a
            // becomes its own company (company_id = id), and a is marked HR manager.
            Db.Execute("UPDATE hrs_employees SET ad_user_name = 'DOM\\" + P + "', company_id = id, is_hr_manager = 1 WHERE id = " + a);
            Mode.Run(false, false, () => _hr.AddEmpPosition(P + "b", DateTime.Today, 5, 0, "x", 1, "tester", null));
            // The count is 1 although the name is passed with an upper-case "A".
            Assert.Equal(1, _hr.CheckUserName(P + "A"));
            Assert.True(_hr.usernameExist(P + "a"));
            Assert.False(_hr.usernameExist(P + "none"));
            Assert.Equal(P + "a", _hr.GetEmployee(a)["USER_NAME"]);
            // An unknown id gives null rather than a row.
            Assert.Null(_hr.GetEmployee(-1));
            Assert.Equal(P + "a", _hr.GetEmployeeInfo(P + "a").Rows[0]["USER_NAME"]);
            Assert.Equal(P + "a", _hr.GetEmployeeInfo(a).Rows[0]["USER_NAME"]);
            Assert.Equal(a, Int(_hr.GetEmployeeInfo_By_Username(P + "a").Rows[0]["ID"]));

            // With -1 as the department, the text P alone selects both employees.
            Assert.Equal(2, _hr.GetAllEmp(-1, P).Rows.Count);
            Assert.Equal(b, Int(_hr.GetAllEmpUserManagement(5, P).Rows.Cast<DataRow>().Single()["ID"]));
            // The text is matched against the full name regardless of case: "full " and "A" still
            // find only a.
            Assert.Equal(a, Int(_hr.GetAllEmp(0, "full " + P + "A").Rows.Cast<DataRow>().Single()["ID"]));
            Assert.DoesNotContain(_hr.GetAllEmployeesExcludeOne(P + "a").Rows.Cast<DataRow>(), r => Int(r["ID"]) == a);
            Assert.Contains(_hr.GetAllEmployeesExcludeOne(P + "a").Rows.Cast<DataRow>(), r => Int(r["ID"]) == b);
            Assert.Contains(_hr.GetAllEmpForNewAutoComplete().Rows.Cast<DataRow>(), r => Int(r["ID"]) == b);
            // A list of user names separated by a comma and a space returns a row for each name.
            Assert.Equal(2, _hr.GetSelectedEmpoyeesAutoComplete(P + "a, " + P + "b").Rows.Count);

            Assert.Equal("Full " + P + "a", _hr.sGetEmployeeFullName(P + "a"));
            // The domain login is given as "dom\" but was stored as "DOM\", so the lookup is
            // expected to ignore case.
            Assert.Equal(P + "a", _hr.sDomainUserFromHR("dom\\" + P));
            // a's own user name is expected back, since a is marked HR manager and its company id
            // equals its own id.
            Assert.Equal(P + "a", _hr.GetCloudHRManager(a));
        }

        [Fact]
        public void SignaturesAreAddedForBothKeysAndUpdated()
        {
            int a = Emp("a"), b = Emp("b");
            // Under id keys, the second argument is a's employee id. Under user-name keys, on the
            // next line, it is b's user name.
            Mode.Run(true, false, () => _hr.AddSignature(P + "a", a.ToString(), "a.png", "1"));
            Mode.Run(false, false, () => _hr.AddSignature(P + "b", P + "b", "b.png", "2"));
            _hr.UpdateSignature(a.ToString(), "a2.png", "3");
            // The signatures are read straight from the table, ordered by id, so a's row comes
            // before b's.
            DataRow[] rows = Rows(Db.Query("SELECT * FROM hrs_signatures WHERE user_name LIKE '" + P + "%' ORDER BY id"));
            Assert.Equal(new[] { "a2.png", "b.png" }, rows.Select(r => (string)r["SIG_IMAGE_NAME"]));
            Assert.Equal(3, Int(rows[0]["ACCESS_LEVEL"]));
            // b's signature was added by user name, yet the row carries b's employee id.
            Assert.Equal(b, Int(rows[1]["HRS_EMP_ID"]));
        }

        [Fact]
        public void AnAbsenceWithAReplacementIsRecordedFoundAndRemoved()
        {
            Emp("a");
            Emp("r");
            DateTime today = DateTime.Today;
            // The dates are passed as "dd-MM-yyyy" strings and cover yesterday to tomorrow.
            _hr.SetEmployeeAbsent(P + "a", P + "r", today.AddDays(-1).ToString("dd-MM-yyyy"), today.AddDays(1).ToString("dd-MM-yyyy"));
            Assert.True(_hr.IsAbsent(P + "a"));
            int id = _hr.nGetAbsentPeriodForEmployee(P + "a").Value;
            // The period counts both ends, so yesterday, today and tomorrow make 3 days.
            Assert.Equal(3, _hr.GetEmployeeAbsentDays(P + "a"));
            DataRow row = Rows(_hr.GetAbsentEmployeesToday(today)).Single(r => Int(r["ID"]) == id);
            Assert.Equal(P + "r", row["USER_NAME_REP"]);
            Assert.Equal(today.AddDays(-1), row["DATE_FROM"]);
            Assert.Equal(today.AddDays(1), row["DATE_TO"]);
            // Null bounds list every absence of the employee, while a lower bound of today+2 falls
            // after the period, which ends tomorrow.
            Assert.Single(_hr.GetAbsentEmployees(P + "a", null, null).Rows);
            Assert.Equal("Full " + P + "r", _hr.GetAbsentEmployeesCore(P + "a", today, today).Rows[0]["FULL_NAME_REP"]);
            Assert.Empty(_hr.GetAbsentEmployees(P + "a", today.AddDays(2), null).Rows);

            // today+1 to today+5 shares tomorrow with the stored period, so it counts as an
            // overlap. The call on the next line passes the record's own id, which leaves that
            // record out.
            Assert.True(_hr.bAbsentRecordExist(null, P + "a", today.AddDays(1), today.AddDays(5)));
            Assert.False(_hr.bAbsentRecordExist(id, P + "a", today, today));
            Assert.False(_hr.bAbsentRecordExist(null, P + "a", today.AddDays(2), today.AddDays(5)));

            _hr.RemoveEmployeeAbsence(id);
            Assert.False(_hr.IsAbsent(P + "a"));
            Assert.Null(_hr.nGetAbsentPeriodForEmployee(P + "a"));
            // An empty replacement name is stored as a database null, as the next assertion
            // expects.
            _hr.SetEmployeeAbsent(P + "a", "", today.AddDays(3).ToString("dd-MM-yyyy"), today.AddDays(3).ToString("dd-MM-yyyy"));
            DataRow later = _hr.GetAbsentEmployees(P + "a", null, null).Rows[0];
            Assert.Equal(DBNull.Value, later["USER_NAME_REP"]);
            _hr.DeleteEmpAbsentDays(Int(later["ID"]));
            // This one-day period is deleted, and the three-day one was removed earlier, so no
            // absent days remain.
            Assert.Equal(0, _hr.GetEmployeeAbsentDays(P + "a"));
        }

        [Fact]
        public void SetAddsTheReplacementAndUpdateChangesIt()
        {
            int a = Emp("a"), b = Emp("b"), c = Emp("c");
            Mode.Run(true, false, () =>
            {
                _hr.SetEmployeeReplacment(a.ToString(), b.ToString());
                Assert.Equal(b, Int(_hr.GetReplacementEmployee(a.ToString()).Rows.Cast<DataRow>().Single()["HRS_EMP_ID_REP"]));
                _hr.UpdateEmployeeReplacment(a.ToString(), c.ToString());
                DataRow rep = _hr.GetReplacementEmployee(a.ToString()).Rows.Cast<DataRow>().Single();
                Assert.Equal(c, Int(rep["HRS_EMP_ID_REP"]));
                Assert.Equal("Full " + P + "c", rep["FULL_NAME_REP"]);
                // For a, c's id comes back as a string. For b, who has no replacement, b's own
                // user name comes back unchanged.
                Assert.Equal(c.ToString(), _hr.GetReplacementEmployeeID(P + "a"));
                Assert.Equal(P + "b", _hr.GetReplacementEmployeeID(P + "b"));
                // Looking up by the replacement, c, finds the employee it stands in for.
                Assert.Equal(a, Int(_hr.GetAllReplacedEmployees(c).Rows.Cast<DataRow>().Single()["HRS_EMP_ID"]));
                _hr.DeleteEmployeeReplacment(a.ToString(), c.ToString());
                Assert.Empty(_hr.GetReplacementEmployee(a.ToString()).Rows);
            });
        }

        [Fact]
        public void TheQuotaIsAddedOnlyWhenMissingThenUpdatedWithTheAccessLevel()
        {
            int a = Emp("a");
            Mode.Run(false, false, () =>
            {
                // The first call finds no quota row and adds one with 10. The second updates that
                // same row to 20, so a single row remains.
                _hr.UpdateUserAccessLevelWithQuota(P + "a", 4, 10m);
                _hr.UpdateUserAccessLevelWithQuota(P + "a", 5, 20m);
                Assert.Equal(20m, _hr.GetQuotaInfo(P + "a").Rows.Cast<DataRow>().Single()["QUOTA"]);
            });
            // The access level is written to the employee row itself and can be read outside
            // Mode.Run.
            Assert.Equal(5, Int(_hr.GetEmployee(a)["ACCESS_LEVEL"]));
            Mode.Run(true, false, () =>
            {
                Assert.Equal(20m, _hr.GetQuotaInfo(a.ToString()).Rows[0]["QUOTA"]);
                int b = Emp("b");
                // b already has a quota of 7, so the call below is expected to update it to 8 and
                // not add a second row.
                _hr.AddQuotaInfo(b.ToString(), 7m);
                _hr.UpdateUserAccessLevelWithQuota(b.ToString(), 2, 8m);
                Assert.Equal(8m, _hr.GetQuotaInfo(b.ToString()).Rows.Cast<DataRow>().Single()["QUOTA"]);
            });
        }

        [Fact]
        public void TheActiveInboxHoldsTheEmployeesPendingTasks()
        {
            int a = Emp("a");
            // Four tasks are inserted. P1 is for a's user name in upper case, P2 for a in lower
            // case, P3 for another user, and P4 for a with status 1.
            Db.Execute("INSERT INTO wfl_tasks (document_workflow_id, user_name, status) VALUES ('" + P + "1', '" + P.ToUpper() + "A', 0), ('"
                + P + "2', '" + P + "a', 0), ('" + P + "3', '" + P + "other', 0), ('" + P + "4', '" + P + "a', 1)");
            // Only a's status-0 tasks are expected, whatever the case of the user name, in the
            // order P2 then P1.
            Assert.Equal(new[] { P + "2", P + "1" }, Rows(_hr.GetActiveInbox(a.ToString())).Select(r => (string)r["DOCUMENT_WORKFLOW_ID"]));
        }

        [Fact]
        public void HrModeKeysByIdCoreModeByUserNameAndHrStructureAddsTheParent()
        {
            int a = Emp("a"), b = Emp("b"), c = Emp("c"), root = Position("root"), pos = Position("pos", root.ToString());
            Mode.Run(false, false, () =>
            {
                // Two identical links keyed by user name. The update then moves one of them to
                // department 2 and position pos.
                _hr.AddEmpPosition(P + "a", DateTime.Today, 1, root, "root", 1, "tester", null);
                _hr.AddEmpPosition(P + "a", DateTime.Today, 1, root, "root", 1, "tester", null);
                _hr.UpdateEmpPosition(P + "a", 2, pos, 1);
                Assert.Equal(new[] { root, pos }, Rows(_hr.GetEmpPositioin(P + "a")).Select(r => Int(r["HRS_POS_ID"])));
                Assert.Equal(P + "a", _hr.GetPositionEmployees(pos).Rows[0]["USER_NAME"]);
                Assert.Empty(_hr.IsPositionRoot(P + "a").Rows);
                Assert.False(_hr.GetAllPositions().Columns.Contains("PARENT_DESCRIPTION"));
                // The employee info reports the moved link's position, pos.
                Assert.Equal(pos, Int(_hr.GetEmployeeInfo(P + "a").Rows[0]["HRS_POS_ID"]));
                // Replacements keyed by user name: c is set, then replaced by b.
                _hr.SetEmployeeReplacment(P + "a", P + "c");
                _hr.UpdateEmployeeReplacment(P + "a", P + "b");
                Assert.Equal(P + "b", _hr.GetReplacementEmployee(P + "a").Rows.Cast<DataRow>().Single()["USER_NAME_REP"]);
            });
            // Both flags are set: calls are keyed by id, and the rows gain POSITION_TITLE,
            // PARENT_POS_ID and PARENT_DESCRIPTION.
            Mode.Run(true, true, () =>
            {
                DataRow[] rows = Rows(_hr.GetEmpPositioin(a.ToString()));
                Assert.Equal(P + "pos", rows[1]["POSITION_TITLE"]);
                Assert.Equal(root, Int(rows[1]["PARENT_POS_ID"]));
                Assert.Equal(root, Int(_hr.GetEmployeeInfo(P + "a").Rows[0]["PARENT_POS_ID"]));
                Assert.Equal(P + "root", Rows(_hr.GetAllPositions()).Single(r => Int(r["ID"]) == pos)["PARENT_DESCRIPTION"]);
                Assert.Equal(b, Int(_hr.GetReplacementEmployee(a.ToString()).Rows[0]["HRS_EMP_ID_REP"]));
                _hr.DeleteEmployeeReplacment(a.ToString(), null);
            });
            Mode.Run(false, false, () =>
            {
                Assert.Empty(_hr.GetReplacementEmployee(P + "a").Rows);
                // An upper-case "A" still matches a's user name and removes all its links.
                _hr.DeleteAllPositionForEMP(P + "A");
                Assert.Empty(_hr.GetEmpPositioin(P + "a").Rows);
            });
        }

        [Fact]
        public void ScalarOutValuesComeBackAsNumbersOrEmptyNeverNull()
        {
            int a = Emp("a");
            Mode.Run(true, false, () =>
            {
                // Counts the employees that match the key: 1 for a's id and 0 for the unknown id
                // -1.
                Assert.Equal(1, _hr.GetDuplicate(a.ToString()));
                Assert.Equal(0, _hr.GetDuplicate("-1"));
                Assert.Equal("Full " + P + "a", _hr.sGetEmployeeFullName(a.ToString()));
            });
            Mode.Run(false, false, () =>
            {
                Assert.Equal(1, _hr.GetDuplicate(P + "A"));
                Assert.Equal(0, _hr.GetDuplicate(P + "none"));
                // Under user-name keys, a's id string matches no user, so an empty string comes
                // back, not null.
                Assert.Equal("", _hr.sGetEmployeeFullName(a.ToString()));
            });
            // These calls run outside Mode.Run and expect 0, false or "" for unknown keys.
            Assert.Equal(0, _hr.GetEmployeeAbsentDays(P + "none"));
            Assert.False(_hr.DeletePosition(-1));
            Assert.False(_hr.CHECK_POSITION_EXISTS(P + "none"));
            Assert.False(_hr.bAbsentRecordExist(null, P + "none", DateTime.Today, DateTime.Today));
            Assert.Equal("", _hr.sGetEmployeeFullName(P + "none"));
            Assert.Equal("", _hr.sDomainUserFromHR(P + "none"));
            Assert.Equal("", _hr.GetCloudHRManager(-1));
        }
    }
}
