/*
 * Tests Stamps and signature deletion in both settings of WebsiteConfig.HRIntegrated, which a
 * helper switches for the length of one action and then restores. With the flag on, stamps and
 * signatures are keyed by employee ID; with it off, they are keyed by user name. A stamp stored in
 * one mode is found in the other for the same employee. GetStamps and GetStampInfo fill a table
 * the caller passes in, and the Get and Info helpers wrap that.
 */
using System;
using System.Data;
using System.Linq;
using MIBERA.Workflow.Configuration;
using Mibera.WorkFlow.DAL.DMS;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
using Xunit;

namespace Tests.DMS
{
    public class StampsTests
    {
        private readonly Stamps _stamps = new Stamps();
        private readonly string _user = "s" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private int Employee()
        {
            // Adds an employee with only a user name and returns its id, which links the two
            // keying modes.
            return Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name) VALUES ('" + _user + "') RETURNING id").Rows[0][0]);
        }

        private static void InHrMode(bool hr, Action action)
        {
            bool old = WebsiteConfig.HRIntegrated;
            WebsiteConfig.HRIntegrated = hr;
            // Restoring in finally keeps a failed assertion from leaving the static flag changed
            // for other tests.
            try { action(); }
            finally { WebsiteConfig.HRIntegrated = old; }
        }

        private DataRow[] Get(string owner) { DataTable t = new DataTable(); _stamps.GetStamps(t, owner); return t.Rows.Cast<DataRow>().ToArray(); }
        /// <summary>
        /// Info takes the first row, so the serial must exist.
        /// </summary>
        private DataRow Info(object serial) { DataTable t = new DataTable(); _stamps.GetStampInfo(t, serial.ToString()); return t.Rows[0]; }

        [Fact]
        public void StampIsAddedReadRenamedAndDeleted()
        {
            _stamps.InsertStamp("round", "/st/round.png", _user);
            string serial = Get(_user).Single()["SERIAL"].ToString();
            Assert.Equal(_user, Info(serial)["USER_NAME"]);

            // UpdateStamp only renames; the image path stays.
            _stamps.UpdateStamp(serial, "square");
            Assert.Equal("square", Info(serial)["STAMP_NAME"]);
            Assert.Equal("/st/round.png", Info(serial)["STAMP_PATH"]);

            _stamps.DeleteStamp(serial);
            Assert.Empty(Get(_user));
        }

        [Fact]
        public void HrStampsAreKeyedByEmployeeIdAndCoreStampsByUserNameOfTheSameEmployee()
        {
            int emp = Employee();
            InHrMode(true, () =>
            {
                _stamps.InsertStamp("hr", "/st/hr.png", emp.ToString());
                DataRow hr = Get(emp.ToString()).Single();
                Assert.Equal(emp, Convert.ToInt32(Info(hr["SERIAL"])["EMP_ID"]));
                // An ID with no employee finds no stamps.
                Assert.Empty(Get((emp + 100000).ToString()));
            });
            InHrMode(false, () =>
            {
                // The upper-cased user name is still found by the lower-case lookup below.
                _stamps.InsertStamp("core", "/st/core.png", _user.ToUpper());
                // Looking up by user name also finds the stamp stored under the employee ID, in
                // insert order.
                Assert.Equal(new[] { "hr", "core" }, Get(_user).Select(r => (string)r["STAMP_NAME"]));
                Assert.Empty(Get(_user + "x"));
            });
            // Looking up by employee ID finds both, including the one stored by user name.
            InHrMode(true, () => Assert.Equal(2, Get(emp.ToString()).Length));
        }

        [Fact]
        public void SignatureIsDeletedByEmployeeIdOrByUserName()
        {
            int emp = Employee();
            HRSystem hr = new HRSystem();
            Func<int> count = () => Convert.ToInt32(Db.Query("SELECT count(*) FROM hrs_signatures WHERE user_name = '" + _user + "'").Rows[0][0]);
            InHrMode(true, () =>
            {
                hr.AddSignature(_user, emp.ToString(), "a.png", "1");
                // An ID with no employee deletes nothing.
                _stamps.DeleteSignature((emp + 100000).ToString());
                Assert.Equal(1, count());
                _stamps.DeleteSignature(emp.ToString());
                Assert.Equal(0, count());
            });
            InHrMode(false, () =>
            {
                // Outside HR mode, the user name is the key both for storing and for deleting.
                hr.AddSignature(_user, _user, "b.png", "1");
                _stamps.DeleteSignature(_user);
                Assert.Equal(0, count());
            });
        }
    }
}
