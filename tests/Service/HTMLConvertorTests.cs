/*
 * Runs end-to-end checks on the WFLHTMLCONVERTOR notification service started by SmtpStandInHost.
 * A test writes the web answers a workflow needs, queues a notification through ServiceHost.Queue
 * and polls the queue row until is_send is 1. It then finds the delivered mail in the SMTP
 * server's log. Mail and Mails turn that log back into readable headers plus the decoded HTML body
 * so assertions can match markup. Other tests watch the forms folder for a generated image and
 * read a notification back from an unsaved NotificationQueue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WFLHTMLCONVERTOR;
using Xunit;

namespace Tests.Service
{
    // The service WFLHTMLCONVERTOR under mono-service with the SMTP stand-in: its two jobs and how a mail is made.
    public class HTMLConvertorTests : IClassFixture<SmtpStandInHost>
    {
        private readonly SmtpStandInHost _service;
        /// <summary>
        /// Ten random hex characters keep subjects, workflow ids and file names unique. Mail looks
        /// mails up by subject in one log shared by every test of the class.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 10);

        public HTMLConvertorTests(SmtpStandInHost service) { _service = service; }

        [Fact]
        public void QueuedNotificationIsMailedWithFormImageActionLinksAndAttachmentsAndMarkedSent()
        {
            // The action answer holds two flags, then the action titles separated by '#'. With the
            // first flag set, the mail uses the approve-or-reject template, with links titled
            // Agree and Decline.
            _service.WebFile("actions/wf" + _id + ".txt", "True,False,Agree#Decline");
            _service.WebFile("forms/form" + _id + ".html", "<html><head><title>Leave</title></head><body>Leave form</body></html>");
            // Two transactions for the workflow, and only the first has attachments. Their
            // bracketed parts are dropped from the link text but kept, URL-encoded, in the
            // imageSrc parameter.
            Db.Execute("INSERT INTO wfl_user_transactions (wfl_instance_id, user_name, status, attachments) VALUES " +
                "('wf" + _id + "', 'sara', 1, '/srv/files/report[12345].pdf,/srv/files/scan[99].png'), ('wf" + _id + "', 'ali', 2, NULL)");

            // The '^' separators in the body become paragraphs, and the HTML-encoded tail is
            // decoded, as the asserted markup shows.
            string id = ServiceHost.Queue("workflow@example.com", "Leave " + _id, "Dear Ali^Leave request 12 waits.^&lt;p&gt;Regards&lt;/p&gt;",
                "form" + _id, "wf" + _id, NotificationBodyTemplate.ActionOrNotifiedTemplate);

            Assert.True(ServiceHost.WaitFor(() => ServiceHost.Status(id) == 1));
            string mail = Mail("Leave " + _id);
            Assert.Contains("<p>Dear Ali</p><p>Leave request 12 waits.</p><p>Please approve or reject.</p><br/><img src='cid:1'/>", mail);
            // The body refers to cid:1 for the form image; content IDs 1 to 3 show three inline
            // parts in the mail.
            Assert.Contains("content-ID: <1>", mail);
            Assert.Contains("content-ID: <2>", mail);
            Assert.Contains("content-ID: <3>", mail);
            Assert.Matches("href='http://127.0.0.1:8381/Workflow/Process.aspx\\?action=approve&AT=Agree&CD=[^']*&WFID=[^&']+&ACTIVITY=[^&']+&DOCID=[^&']+&AUTUSER=[^&']+'", mail);
            Assert.Contains("action=Reject&AT=Decline", mail);
            Assert.DoesNotContain("WFID=wf" + _id, mail);  // encrypted
            Assert.Contains("imageSrc=%2fsrv%2ffiles%2freport%5b12345%5d.pdf'>report.pdf</a>", mail);
            Assert.Contains("imageSrc=%2fsrv%2ffiles%2fscan%5b99%5d.png'>scan.png</a>", mail);
            Assert.Contains("By sara on ", mail);
            Assert.DoesNotContain("No attachments found.", mail);
            Assert.EndsWith("<p>Regards</p>", mail);
            Assert.False(File.Exists(Path.Combine(_service.Work, "images\\form" + _id + ".png")));  // deleted once sent
        }

        [Fact]
        public void BodyTemplateFollowsTheUsersActionsOrTheBodyIsSentAsItIs()
        {
            // The first three answers select approve-or-reject, assigned to you and for your
            // information. The fourth goes with AsIsTemplate, where the answer must not change the
            // body.
            string[] answers = { "True,False,Approve#Reject", "False,True,Approve#Reject", "False,False,Approve#Reject", "True,False,Approve#Reject" };
            for (int i = 0; i < answers.Length; i++)
                _service.WebFile("actions/wf" + _id + i + ".txt", answers[i]);
            // The fourth body has {0} where the service puts the form image markup (<br/> and the
            // cid:1 image), as its assertion shows.
            string[] ids = Enumerable.Range(0, 4).Select(i => ServiceHost.Queue("workflow@example.com", "Task " + _id + i,
                i < 3 ? "Dear Ali^Task " + i + ".^" : "&lt;p&gt;Sent as it is&lt;/p&gt;{0}", "form" + _id, "wf" + _id + i,
                i < 3 ? NotificationBodyTemplate.ActionOrNotifiedTemplate : NotificationBodyTemplate.AsIsTemplate)).ToArray();

            Assert.True(ServiceHost.WaitFor(() => ids.All(id => ServiceHost.Status(id) == 1)));
            string[] mails = Enumerable.Range(0, 4).Select(i => Mail("Task " + _id + i)).ToArray();
            Assert.Contains("<p>Dear Ali</p><p>Task 0.</p><p>Please approve or reject.</p>", mails[0]);
            Assert.Contains("action=approve&AT=Approve", mails[0]);
            Assert.Contains("<p>Dear Ali</p><p>Task 1.</p><p>This task is assigned to you.</p>", mails[1]);
            Assert.Contains("<p>Dear Ali</p><p>Task 2.</p><p>For your information.</p>", mails[2]);
            Assert.Contains("<p>Sent as it is</p><br/><img src='cid:1'/>", mails[3]);
            Assert.DoesNotContain("Please approve or reject.", mails[3]);
            // Only the approve-or-reject template carries action links.
            foreach (string mail in mails.Skip(1))
                Assert.DoesNotContain("action=approve", mail);
            // No transactions exist for these workflows, so every mail shows the empty-attachments
            // paragraph.
            foreach (string mail in mails)
                Assert.Contains("<p>No attachments found.</p>", mail);
        }

        [Fact]
        public void EnqueuedNotificationIsReadBackWithItsCreationDate()
        {
            NotificationQueue queue = new NotificationQueue();
            DateTime before = DateTime.Now;
            // Unlike ServiceHost.Queue, no AcceptChanges call follows.
            queue.Enqueue("workflow@example.com", "ali@example.com", "Fresh " + _id, "Dear Ali^Task.^", "form" + _id + "#ali", "wf" + _id,
                "Approve", 12, "ali", NotificationBodyTemplate.ActionOrNotifiedTemplate);

            Notification read = queue.Single(n => n.Subject == "Fresh " + _id);  // not stored: the service does not see it
            Assert.Equal("wf" + _id, read.WorkflowID);
            Assert.Equal(12, read.DocumentID);
            // The creation date is set when the item is enqueued, so it lies between the two clock
            // reads around the call.
            Assert.InRange(read.CreationDate, before, DateTime.Now);
        }

        [Fact]
        public void FormDroppedIntoTheWatchedFolderGetsItsImage()
        {
            // A file named <Name>_email.html in the watched forms folder yields images/<name>.png.
            // As the expected path shows, the suffix is dropped and the name is lower-cased.
            File.WriteAllText(Path.Combine(_service.Work, "forms", "Expense" + _id + "_email.html"), "<html><body>Expense</body></html>");

            // Waits 10 seconds instead of WaitFor's 30-second default.
            Assert.True(ServiceHost.WaitFor(() => File.Exists(Path.Combine(_service.Work, "images\\expense" + _id + ".png")), 10));
        }

        // The mail with this subject that reached the SMTP stand-in, with its HTML body decoded. The stand-in's smtp.log
        // shows each line of a mail as a Python bytes literal.
        private string Mail(string subject)
        {
            string found = null;
            // Polls because the SMTP server may write the mail after the queue row already reads
            // sent. The assignment inside the lambda keeps the matched mail.
            ServiceHost.WaitFor(() => (found = Mails().FirstOrDefault(m => m.Contains("\nSubject: " + subject + "\n"))) != null, 10);
            Assert.NotNull(found);
            return found;
        }

        private IEnumerable<string> Mails()
        {
            string log = File.ReadAllText(Path.Combine(_service.Work, "smtp.log"));
            // Each message sits between the MESSAGE FOLLOWS and END MESSAGE dash rules. Singleline
            // lets .*? span lines, and laziness stops it at the first end marker.
            foreach (Match message in Regex.Matches(log, "MESSAGE FOLLOWS -+\n(.*?)\n-+ END MESSAGE", RegexOptions.Singleline))
            {
                // Each line is unwrapped from b'…' or b"…", then its escapes are undone. \xNN
                // becomes that character, and any other backslash pair yields its second
                // character, so \' becomes '.
                string text = string.Join("\n", message.Groups[1].Value.Split('\n').Select(line => Regex.Replace(
                    Regex.Replace(line, "^b(['\"])(.*)\\1$", "$2"), @"\\(x[0-9a-f]{2}|.)",
                    m => m.Value[1] == 'x' ? ((char)Convert.ToInt32(m.Value.Substring(2), 16)).ToString() : m.Value.Substring(1))));
                // Takes the first base64 block after the text/html part's headers. If there is
                // none, the group is empty and decodes to an empty string.
                string html = Regex.Match(text, "content-type: text/html.*\ncontent-transfer-encoding: base64\n\n([A-Za-z0-9+/=\n]+)").Groups[1].Value;
                // The decoded HTML is appended after the raw text, so one string holds both the
                // headers and the body.
                yield return text + "\n" + Encoding.UTF8.GetString(Convert.FromBase64String(html.Replace("\n", "")));
            }
        }
    }
}
