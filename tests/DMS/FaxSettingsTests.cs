/*
 * Tests the fax settings table through one add, list, update and delete cycle, using a random name
 * to find the new row among all faxes. The update changes the address and department but keeps
 * CREATED_BY, and the null department given on insert comes back as DBNull.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using Xunit;

namespace Tests.DMS
{
    public class FaxSettingsTests
    {
        [Fact]
        public void FaxIsAddedListedChangedAndDeleted()
        {
            FaxSettings faxes = new FaxSettings();
            string name = "f" + Guid.NewGuid().ToString("N").Substring(0, 10);
            faxes.Insert("10.0.0.9", name, null, "admin");
            DataRow row = faxes.GetAllFaxes().Rows.Cast<DataRow>().Single(r => (string)r["NAME"] == name);
            int id = Convert.ToInt32(row["ID"]);
            Assert.Equal(DBNull.Value, row["DEPARTMENT"]);

            faxes.Update(id, "10.0.0.10", name, "Sales");
            row = faxes.GetOneFax(id).Rows[0];
            Assert.Equal("10.0.0.10", row["IP"]);
            Assert.Equal("Sales", row["DEPARTMENT"]);
            Assert.Equal("admin", row["CREATED_BY"]);

            faxes.Delete(id);
            Assert.Empty(faxes.GetOneFax(id).Rows);
        }
    }
}
