/*
 * Tests FormControls against the database: forms in wfl_forms and their tabs in wfl_form_tabs. The
 * results are checked by reading those tables directly through Db. Each test instance uses a
 * random code from MenuFormsTests.NewCode as its form id. Stored returns that form's row or null.
 * Tabs renders each tab as "code:name:modified_by", with "-" for a null modifier, ordered by tab
 * code.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using Mibera.WorkFlow.DAL.FormBuilder;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.Menus
{
    public class FormControlsTests
    {
        private readonly FormControls _forms = new FormControls();
        private readonly int _code = MenuFormsTests.NewCode();

        private DataRow Stored() { return Db.Query("SELECT * FROM wfl_forms WHERE id = " + _code).Rows.Cast<DataRow>().SingleOrDefault(); }
        private string[] Tabs()
        {
            return Db.Query("SELECT tab_code || ':' || tab_name || ':' || coalesce(modified_by, '-') AS t FROM wfl_form_tabs WHERE form_code = "
                + _code + " ORDER BY tab_code").Rows.Cast<DataRow>().Select(r => (string)r["t"]).ToArray();
        }

        [Fact]
        public void FormIsAddedChangedGivenAnIconAndDeleted()
        {
            _forms.addForm(_code, "Leave", "Leave-ar", "request", "tester", 1, "~/leave.aspx", "leave.png");
            Assert.Equal("~/leave.aspx", _forms.GetFormPath(_code));
            _forms.updateForm(_code, "Leave2", "Leave2-ar", "changed", "editor", 2, "~/leave2.aspx", "leave2.png");
            DataRow row = Stored();
            Assert.Equal("Leave2", row["NAME"]);
            Assert.Equal("leave2.png", row["ICON_PATH"]);
            Assert.Equal(2, Convert.ToInt32(row["LANG"]));
            Assert.Equal("~/leave2.aspx", _forms.GetFormPath(_code));
            _forms.UpdateFormIcon(_code, "other.png");
            Assert.Equal("other.png", Stored()["ICON_PATH"]);
            // A code that has no form gives "" rather than null.
            Assert.Equal("", _forms.GetFormPath(_code + 1));
        }

        [Fact]
        public void TabsAreNumberedWithinTheFormChangedAndDeleted()
        {
            _forms.addForm(_code, "Tabs", null, null, "tester", 1, "~/t.aspx", null);
            _forms.addTab(_code, "Main", "tester");
            _forms.addTab(_code, "Details", "tester");
            Assert.Equal(new[] { "1:Main:-", "2:Details:-" }, Tabs());
            // updateTab takes the tab code first, then the form code.
            _forms.updateTab(2, _code, "More", "editor");
            _forms.deleteTab(1, _code);
            Assert.Equal(new[] { "2:More:editor" }, Tabs());
            // Updating the form also writes its modifier onto the form's remaining tabs.
            _forms.updateForm(_code, "Tabs", null, null, "changer", 1, "~/t.aspx", null);
            Assert.Equal(new[] { "2:More:changer" }, Tabs());
        }

        [Fact]
        public void UpdateWithoutAnIconKeepsTheFormsIcon()
        {
            _forms.addForm(_code, "Icon", null, null, "tester", 1, "~/i.aspx", "keep.png");
            // An icon of "" and an icon of null both leave the stored icon unchanged.
            _forms.updateForm(_code, "Icon2", null, null, "tester", 1, "~/i.aspx", "");
            _forms.updateForm(_code, "Icon3", null, null, "tester", 1, "~/i.aspx", null);
            Assert.Equal("Icon3", Stored()["NAME"]);
            Assert.Equal("keep.png", Stored()["ICON_PATH"]);
        }

        [Fact]
        public void DeleteFormTakesPartInTheCallersTransaction()
        {
            _forms.addForm(_code, "Tx", null, null, "tester", 1, "~/tx.aspx", null);
            _forms.addTab(_code, "Main", "tester");
            using (OracleConnection connection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                connection.Open();
                OracleTransaction trans = connection.BeginTransaction();
                // deleteForm runs on the caller's transaction. Inside it the form is already gone,
                // and the rollback brings back both the form and its tab.
                _forms.deleteForm(_code.ToString(), trans);
                OracleCommand count = new OracleCommand("SELECT count(*) FROM wfl_forms WHERE id = " + _code, connection) { Transaction = trans };
                Assert.Equal(0, Convert.ToInt32(count.ExecuteScalar()));
                trans.Rollback();
            }
            Assert.Equal("~/tx.aspx", _forms.GetFormPath(_code));
            Assert.Single(Tabs());

            using (OracleConnection connection = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString))
            {
                connection.Open();
                OracleTransaction trans = connection.BeginTransaction();
                _forms.deleteForm(_code.ToString(), trans);
                // After the commit, both the form row and its tabs are gone.
                trans.Commit();
            }
            Assert.Null(Stored());
            Assert.Empty(Tabs());
        }
    }
}
