/*
 * Tests that DMSUser, built with a user ID of -1 and a user name, resolves the employee ID for
 * that name from hrs_employees and returns the signature, stamps and name tied to it. An unknown
 * name or the parameterless constructor leaves UserID at -1, and an unknown name finds no
 * signature.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
using Xunit;

namespace Tests.DMS
{
    public class DMSUserTests
    {
        private readonly string _user = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);

        [Fact]
        public void UserIsFoundByNameWithSignatureStampsAndName()
        {
            // RETURNING id gives the new employee's key, which the lookup by name must match.
            int id = Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + _user
                + "', 'Full " + _user + "') RETURNING id").Rows[0][0]);
            new HRSystem().AddSignature(_user, _user, _user + ".png", "2");
            new Stamps().InsertStamp("round", "/stamps/" + _user + ".png", _user);

            Assert.Equal(id, new DMSUser(-1, _user).UserID);
            Assert.Equal(-1, new DMSUser(-1, _user + "x").UserID);
            Assert.Equal(-1, new DMSUser().UserID);

            DMSUser user = new DMSUser(-1, _user);
            Assert.Equal(_user + ".png", user.getUserSignature().Rows[0]["SIG_IMAGE_NAME"]);
            Assert.Equal("/stamps/" + _user + ".png", user.getUserStamps().Rows.Cast<DataRow>().Single()["STAMP_PATH"]);
            Assert.Equal(_user, user.GetUserName().Rows[0]["USER_NAME"]);
            Assert.Empty(new DMSUser(-1, _user + "x").getUserSignature().Rows);
        }
    }
}
