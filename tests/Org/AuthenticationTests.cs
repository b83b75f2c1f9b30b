/*
 * Checks the Authentication class against the workflow database. One test seeds a password and an
 * application grant for a fresh user, then checks which name, password and application
 * combinations return 1. The other passes two failing checks to Sessions.LeftByFailures and
 * expects 1.
 */
using System;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.Org
{
    public class AuthenticationTests
    {
        [Fact]
        public void OnlyTheRightPasswordForAnAllowedApplicationAuthenticates()
        {
            // A random suffix keeps this user apart from rows left by other runs, because nothing
            // here deletes them.
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Db.Execute("INSERT INTO wfl_user_passwords (user_name, password) VALUES ('" + user + "', 'Secret1');"
                + "INSERT INTO wfl_user_applications (user_name, app_id) VALUES ('" + user + "', 4)");
            var auth = new Mibera.WorkFlow.DAL.Authentication.Authentication(DatabaseConfig.WorkflowDBConnectionString);

            // The upper-cased name still authenticates while the lower-cased password does not, so
            // the name is matched without regard to case and the password exactly; an empty
            // password and an ungranted application id both give 0.
            Assert.Equal(1, auth.IsAuthenticated(user.ToUpper(), "Secret1", "4"));
            Assert.Equal(0, auth.IsAuthenticated(user, "secret1", "4"));
            Assert.Equal(0, auth.IsAuthenticated(user, "", "4"));
            Assert.Equal(0, auth.IsAuthenticated(user, "Secret1", "5"));
        }

        [Fact]
        public void AFailedCheckClosesItsConnection()
        {
            // Both calls use a user name that was never seeded, so each check fails.
            Assert.Equal(1, Sessions.LeftByFailures(
                () => new Mibera.WorkFlow.DAL.Authentication.Authentication(DatabaseConfig.WorkflowDBConnectionString).IsAuthenticated("someone", "Secret1", "4"),
                () => new Mibera.WorkFlow.DAL.Authentication.Authentication(DatabaseConfig.WorkflowDBConnectionString).IsAuthenticated("someone", "Secret1", "4")));
        }
    }
}
