/*
 * Tests the Plans DAL: plans, plan details that tie a plan to a form, a position and a day, the
 * employees holding a planned position, and the log of sent forms. The helpers create plans, forms
 * through FormControls, positions and employee assignments through HRSystem, all under the random
 * prefix P. _day is a random day, so date-based checks rarely meet other runs' rows. InHRMode
 * switches only WebsiteConfig.HRIntegrated and restores it afterwards.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Mibera.WorkFlow.DAL.FormBuilder;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.Plans
{
    public class PlansTests
    {
        private readonly Mibera.WorkFlow.DAL.PLANS.Plans _plans = new Mibera.WorkFlow.DAL.PLANS.Plans();
        private readonly HRSystem _hr = new HRSystem();
        private readonly string P = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private readonly DateTime _day = new DateTime(2031, 1, 1).AddDays(new Random(Guid.NewGuid().GetHashCode()).Next(0, 3000));

        /// <summary>
        /// The check methods take days as dd-MM-yyyy text in the invariant culture.
        /// </summary>
        private static string Text(DateTime day) { return day.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture); }
        private static int[] Ids(DataTable table, string column = "ID") { return table.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[column])).ToArray(); }

        private int Plan(string name, DateTime start, DateTime end)
        {
            _plans.InsertPlan(P + name, "about " + name, start, end);
            // Single throws unless the prefixed name matches exactly one plan.
            return Ids(_plans.SearchPlan(P + name, null, null, null)).Single();
        }

        private int Form(string name)
        {
            int code = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue);
            new FormControls().addForm(code, P + name, P + name + "-ar", null, "tester", 1, "~/f.aspx", "f.png");
            return code;
        }

        private int Position(string name)
        {
            _hr.AddPosition(P + name, P + name + "-ar");
            return Convert.ToInt32(_hr.GetPositionByName(P + name).Rows[0]["ID"]);
        }

        // An employee (rows no class writes) holding the position under the manager (core mode: kept by user name).
        private int Employee(string name, int position, string manager)
        {
            // full_name is the user name plus " Full"; AddEmpPosition then assigns the position
            // from _day, with the manager given by user name.
            int id = Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + P + name + "', '" + P + name
                + " Full') RETURNING id").Rows[0][0]);
            _hr.AddEmpPosition(P + name, _day, 1, position, "job", 1, "tester", manager);
            return id;
        }

        private void InHRMode(bool hr, Action action)
        {
            bool old = WebsiteConfig.HRIntegrated;
            WebsiteConfig.HRIntegrated = hr;
            try { action(); }
            finally { WebsiteConfig.HRIntegrated = old; }
        }

        [Fact]
        public void PlansAreAddedFoundSearchedChangedCheckedAndDeleted()
        {
            int plan = Plan("q1", _day, _day.AddDays(89));
            int other = Plan("q2", _day.AddDays(90), _day.AddDays(179));
            Assert.Equal("about q1", _plans.GetPlan(plan).Rows[0]["PLANDESCRIPTION"]);
            Assert.Contains(plan, Ids(_plans.GetPlans()));
            // The upper-case "Q2" still picks out the second plan. With _day+100 as the last
            // argument only the first plan, which ends on day 89, is returned, not the second,
            // which ends on day 179.
            Assert.Equal(new[] { other }, Ids(_plans.SearchPlan(P, "Q2", _day, null)));
            Assert.Equal(new[] { plan }, Ids(_plans.SearchPlan(P, null, null, _day.AddDays(100))));

            // UpdatePlan takes the plan id as a string.
            _plans.UpdatePlan(plan.ToString(), P + "first", "changed", _day.AddDays(1), _day.AddDays(30));
            DataRow changed = _plans.GetPlan(plan).Rows[0];
            Assert.Equal(new object[] { P + "first", "changed", _day.AddDays(1), _day.AddDays(30) },
                new[] { "PLANNAME", "PLANDESCRIPTION", "STARTDATE", "ENDDATE" }.Select(c => changed[c]));

            // The name is matched regardless of case. The updated plan runs from day 1 to day 30,
            // so a range starting on day 30 returns its id; one starting on day 31, or an unknown
            // name, gives 0.
            Assert.Equal(plan, _plans.CheckExistPlans(P + "FIRST", Text(_day.AddDays(30)), Text(_day.AddDays(60))));
            Assert.Equal(0, _plans.CheckExistPlans(P + "first", Text(_day.AddDays(31)), Text(_day.AddDays(60))));
            Assert.Equal(0, _plans.CheckExistPlans(P + "none", Text(_day), Text(_day.AddDays(60))));

            _plans.InsertPlanDetails(plan, Form("f"), Position("pos"), _day);
            // DeletePlan also removes the detail added just before and leaves the other plan in
            // place.
            _plans.DeletePlan(plan);
            Assert.Empty(_plans.GetPlan(plan).Rows);
            Assert.Empty(_plans.GetPlanDetails(plan).Rows);
            Assert.Single(_plans.GetPlan(other).Rows);
        }

        [Fact]
        public void DetailsAreCheckedAndReadByPlanDayPositionFormAndTaskThenDeleted()
        {
            int plan = Plan("d", _day, _day.AddDays(30)), form = Form("f"), form2 = Form("g"), pos = Position("pos"), pos2 = Position("pos2");
            _plans.InsertPlanDetails(plan, form, pos, _day.AddHours(10));
            _plans.InsertPlanDetails(plan, form2, pos2, _day);
            _plans.InsertPlanDetails(plan, form, pos2, _day.AddDays(1));
            // Details come back ordered by date: ids[0] is form2/pos2 on _day, ids[1] is form/pos
            // at 10:00 the same day, and ids[2] is form/pos2 the next day.
            int[] ids = Ids(_plans.GetPlanDetails(plan));
            Assert.Equal(3, ids.Length);
            DataRow first = _plans.GetPlanDetails(plan).Rows[1];
            Assert.Equal(new object[] { P + "f", P + "pos", P + "d" }, new[] { "FORM_NAME", "POSITION_NAME", "PLANNAME" }.Select(c => first[c]));

            // Only the day is compared, so the detail stored at 10:00 is found from the date text;
            // the next day, or form2 with pos, gives 0.
            int found = _plans.CheckPlansDetails(plan, form, pos, Text(_day));
            Assert.Equal(ids[1], found);
            Assert.Equal(0, _plans.CheckPlansDetails(plan, form, pos, Text(_day.AddDays(1))));
            Assert.Equal(0, _plans.CheckPlansDetails(plan, form2, pos, Text(_day)));

            // The result is filtered to this test's ids; both details on _day fall on the day of
            // _day+15h.
            Assert.Equal(new[] { ids[0], ids[1] }, Ids(_plans.GetPlanDetailsByDate(_day.AddHours(15), null)).Where(ids.Contains));
            Assert.Equal(new[] { ids[0] }, Ids(_plans.SearchPlanDetails(_day, pos2)));
            Assert.Equal(new[] { ids[0], ids[2] }, Ids(_plans.GetPlansDetailsByPositionId(pos2)));
            Assert.Equal(new[] { ids[1], ids[2] }, Ids(_plans.GetPlansDetailsByFormId(form)));
            // The form is matched by its second name regardless of case; its first name finds
            // nothing.
            Assert.Equal(new[] { ids[2] }, Ids(_plans.DBP_GET_PLAN_TASK(P + "F-AR", P + "pos2", Text(_day.AddDays(1)), plan)));
            Assert.Empty(_plans.DBP_GET_PLAN_TASK(P + "f", P + "pos2", Text(_day), plan).Rows);

            // Deletes one detail by id, and DeletePlanDetailsByPlanID then clears the rest.
            _plans.DeletePlanDetails(ids[0]);
            Assert.Equal(new[] { ids[1], ids[2] }, Ids(_plans.GetPlanDetails(plan)));
            _plans.DeletePlanDetailsByPlanID(plan);
            Assert.Empty(_plans.GetPlanDetails(plan).Rows);
        }

        [Fact]
        public void EmployeesAndFormsOfAPlannedPositionInBothHRModes()
        {
            int plan = Plan("e", _day, _day.AddDays(30)), form = Form("f"), form2 = Form("g"), pos = Position("pos"), other = Position("other");
            // a and b hold pos, a under manager P+"boss" and b under "else"; c holds other under
            // P+"boss".
            int a = Employee("a", pos, P + "boss"), b = Employee("b", pos, "else");
            Employee("c", other, P + "boss");
            _plans.InsertPlanDetails(plan, form, pos, _day);
            _plans.InsertPlanDetails(plan, form2, pos, _day.AddDays(2));
            _plans.InsertPlanDetails(plan, form2, other, _day);
            int detail = Ids(_plans.GetPlanDetails(plan))[0];

            InHRMode(true, () =>
            {
                // In HR mode employees come back by HRS_EMP_ID. PlanForms lists the forms planned
                // for a user's position: a gets both forms of pos, and c only form2 of other.
                Assert.Equal(new[] { a, b }, Ids(_plans.GetPlanEmployees(detail, null), "HRS_EMP_ID"));
                Assert.Equal(new[] { form, form2 }, Ids(_plans.PlanForms(P + "a"), "FORM_ID"));
                Assert.Equal(new[] { form2 }, Ids(_plans.PlanForms(P + "c"), "FORM_ID"));
            });
            InHRMode(false, () =>
            {
                // In core mode a manager filter, matched regardless of case, keeps only a; without
                // it both holders come back with their full names.
                Assert.Equal(new[] { P + "a" }, _plans.GetPlanEmployees(detail, P + "BOSS").Rows.Cast<DataRow>().Select(r => r["USER_NAME"]));
                Assert.Equal(new[] { P + "a Full", P + "b Full" }, _plans.GetPlanEmployees(detail, null).Rows.Cast<DataRow>().Select(r => r["FULL_NAME"]));
                Assert.Equal(new[] { form, form2 }, Ids(_plans.PlanForms(P + "B"), "FORM_ID"));
            });
            // Outside InHRMode these pick the forms planned for the user's position on that day: a
            // on _day gets form, since form2 is two days later; c gets form2; and a gets none on
            // the next day.
            Assert.Equal(new[] { form }, Ids(_plans.dtGetPlanFormsByUser(P + "a", _day.AddHours(8)), "FORM_ID"));
            Assert.Equal(new[] { form2 }, Ids(_plans.dtGetPlanFormsByUser(P + "c", _day), "FORM_ID"));
            Assert.Empty(_plans.dtGetPlanFormsByUser(P + "a", _day.AddDays(1)).Rows);
        }

        [Fact]
        public void SentFormsAreLoggedAndTheSubmittedCheckIsByUserFormAndDay()
        {
            int form = Form("f"), form2 = Form("g");
            Assert.False(_plans.PlanSent(form.ToString(), DateTime.Now));
            _plans.InsertPlanLog(form, P + "a", P + "wf1");

            // PlanSent checks only the given day: true today, false yesterday, and false for a
            // form never logged.
            Assert.True(_plans.PlanSent(form.ToString(), DateTime.Now));
            Assert.False(_plans.PlanSent(form.ToString(), DateTime.Now.AddDays(-1)));
            Assert.False(_plans.PlanSent(form2.ToString(), DateTime.Now));
            // Returns 1 for the logged form, today and the upper-cased user, and 0 for another
            // day, another user or another form.
            Assert.Equal(1, _plans.CheckSubmitForms(form, Text(DateTime.Now), P + "A"));
            Assert.Equal(0, _plans.CheckSubmitForms(form, Text(DateTime.Now.AddDays(1)), P + "a"));
            Assert.Equal(0, _plans.CheckSubmitForms(form, Text(DateTime.Now), P + "b"));
            Assert.Equal(0, _plans.CheckSubmitForms(form2, Text(DateTime.Now), P + "a"));
            Assert.Equal(P + "wf1", Db.Query("SELECT workflow_id FROM wfl_plan_log WHERE form_id = " + form).Rows[0][0]);
        }
    }
}
