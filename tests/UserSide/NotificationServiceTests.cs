/*
 * Exercises the DAL's static NotificationService against the database. It covers user tokens kept
 * per user and IP, and the counts of unread mails, waiting tasks and unread tasks for a user. Each
 * instance uses a random user prefix so that rows from other runs don't count.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.UserSide
{
    public class NotificationServiceTests
    {
        private readonly string P = "n" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// A null ip lists all of the user's live tokens.
        /// </summary>
        private string[] Ips(string user, string ip)
        {
            return NotificationService.GetUserTokens(user, ip).Rows.Cast<DataRow>().Select(r => (string)r["ip"]).ToArray();
        }

        [Fact]
        public void TokensAreAddedReadByUserAndIpUntilTheyExpireAndDisabled()
        {
            NotificationService.AddUserToken(P, "10.0.0.1", DateTime.Now.AddHours(1));
            NotificationService.AddUserToken(P, "10.0.0.2", DateTime.Now.AddHours(1));
            NotificationService.AddUserToken(P, "10.0.0.3", DateTime.Now.AddMinutes(-1));
            NotificationService.AddUserToken(P + "x", "10.0.0.1", DateTime.Now.AddHours(1));

            // The user name matches regardless of case, and the token of the other user with the
            // same prefix is left out.
            Assert.Equal(new[] { "10.0.0.1" }, Ips(P.ToUpper(), "10.0.0.1"));
            // Tokens come back in reverse order of insertion, and the expired one is left out.
            Assert.Equal(new[] { "10.0.0.2", "10.0.0.1" }, Ips(P, null));
            Assert.Empty(Ips(P, "10.0.0.3"));

            NotificationService.DisableUserTokens(P);
            Assert.Empty(Ips(P, null));
            // Disabling sets is_valid to 0 on all three of the user's tokens, the expired one
            // included. The other user's token stays live.
            Assert.Equal(3, Convert.ToInt32(Db.Query("SELECT count(*) FROM wfl_user_tokens WHERE user_name = '" + P + "' AND is_valid = 0").Rows[0][0]));
            Assert.Equal(new[] { "10.0.0.1" }, Ips(P + "x", "10.0.0.1"));
        }

        [Fact]
        public void CountsAreTheWaitingTasksTheUnreadOnesAndTheUnreadMailsWithPausedTasksByTheSetting()
        {
            // Starting at -1 shows that the call writes zeros when the user has no rows.
            int emails = -1, tasks = -1, unread = -1;
            NotificationService.GetUserTasks(P, ref emails, ref tasks, ref unread);
            Assert.Equal(new[] { 0, 0, 0 }, new[] { emails, tasks, unread });

            // P waits on two tasks (one read), has one done and one paused; P started a workflow whose task is paused at u.
            Db.Execute("INSERT INTO wfl_tasks (document_workflow_id, user_name, initiator, status, is_read) VALUES "
                + "('" + P + "1', '" + P + "', 'i', 0, 0), ('" + P + "2', '" + P + "', 'i', 0, 1), ('" + P + "3', '" + P + "', 'i', 1, 0), "
                + "('" + P + "4', '" + P + "', 'i', 4, 0), ('" + P + "5', '" + P + "u', '" + P + "', 4, 1)");
            Db.Execute("INSERT INTO wdm_mail_trans (mail_no, user_name, status) VALUES (-1, '" + P + "', 2), (-2, '" + P + "', 2), "
                + "(-3, '" + P + "', 1), (-4, '" + P + "u', 2)");
            bool pause = WebsiteConfig.PauseTaskForInitiatorOnly;
            try
            {
                WebsiteConfig.PauseTaskForInitiatorOnly = false;
                NotificationService.GetUserTasks(P.ToUpper(), ref emails, ref tasks, ref unread);
                // Mails: the user's two rows with status 2. Tasks: the two waiting ones plus the
                // paused task 4. Unread: tasks 1 and 4.
                Assert.Equal(new[] { 2, 3, 2 }, new[] { emails, tasks, unread });

                WebsiteConfig.PauseTaskForInitiatorOnly = true;
                NotificationService.GetUserTasks(P, ref emails, ref tasks, ref unread);
                // With the setting on, the paused task counts for its initiator instead. Read task
                // 5 replaces task 4, so tasks stay 3 and unread drops to task 1.
                Assert.Equal(new[] { 2, 3, 1 }, new[] { emails, tasks, unread });
            }
            finally { WebsiteConfig.PauseTaskForInitiatorOnly = pause; }
        }
    }
}
