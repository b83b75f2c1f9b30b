/*
 * Checks that the BLL's GetWorkflowDocuments returns the same rows for one workflow under three
 * combinations of the HR settings. It must return only that workflow's transactions, oldest first,
 * with their attachments and creation date. The settings are static, so they are restored in
 * finally.
 */
using System;
using System.Data;
using System.Linq;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.Service
{
    // The workflow's documents that the service lists under "Attachments", through each variant the HR settings choose.
    public class WorkflowDocumentsTests
    {
        [Fact]
        public void EveryHRVariantGivesTheWorkflowsActionsWithAttachmentsUserAndDate()
        {
            string wf = "wf" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // Rows are inserted newest first, and a third row belongs to a workflow whose id
            // extends this one. The asserts therefore show ordering by creation date and exact
            // matching of the id.
            Db.Execute("INSERT INTO wfl_user_transactions (wfl_instance_id, user_name, status, attachments, creation_date) VALUES " +
                "('" + wf + "', 'ali', 2, NULL, '2026-01-03 11:00'), ('" + wf + "', 'sara', 1, '/srv/a[1].pdf,/srv/b[2].png', '2026-01-02 10:00'), " +
                "('" + wf + "x', 'omar', 1, '/srv/c[3].pdf', '2026-01-04')");
            bool hrIntegrated = WebsiteConfig.HRIntegrated, hrStructure = WebsiteConfig.HRStructure;
            try
            {
                // HRStructure is only turned on together with HRIntegrated.
                foreach (bool[] hr in new[] { new[] { false, false }, new[] { true, false }, new[] { true, true } })
                {
                    WebsiteConfig.HRIntegrated = hr[0];
                    WebsiteConfig.HRStructure = hr[1];
                    DataTable documents = new Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions().GetWorkflowDocuments(wf);
                    Assert.Equal(new[] { "sara", "ali" }, documents.Rows.Cast<DataRow>().Select(r => (string)r["user_name"]));
                    Assert.Equal("/srv/a[1].pdf,/srv/b[2].png", documents.Rows[0]["attachments"]);
                    // The timestamp reads back as a DateTime equal to the inserted value.
                    Assert.Equal(new DateTime(2026, 1, 2, 10, 0, 0), documents.Rows[0]["creation_date"]);
                }
            }
            finally
            {
                WebsiteConfig.HRIntegrated = hrIntegrated;
                WebsiteConfig.HRStructure = hrStructure;
            }
        }
    }
}
