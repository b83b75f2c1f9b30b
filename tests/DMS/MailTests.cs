/*
 * Tests mail registration and routing. AddMail registers a mail with a serial and segment code per
 * type and year, SendInwardMail writes one transaction per recipient, and the inbox and sent-items
 * queries read those transactions back as MailObject lists. Each test owns a random prefix and
 * derives the sender and recipient names from it, so inbox lookups see only that test's mail. The
 * later tests cover search filters, read and closed status, sending on from a transaction,
 * attachments copied between documents of one mail, and group and contact look-ups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using Xunit;
using Status = Mibera.WorkFlow.DAL.DMS.Mail.MailStatus;

namespace Tests.DMS
{
    public class MailTests
    {
        private readonly Mibera.WorkFlow.BLL.DMS.Mail _mail = new Mibera.WorkFlow.BLL.DMS.Mail();
        private readonly string _p = "m" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Serials are counted per year, so the current year is both passed in and expected inside
        /// the segment codes.
        /// </summary>
        private readonly int _year = DateTime.Now.Year;

        private string Sender { get { return _p + "s"; } }
        private string U1 { get { return _p + "u1"; } }
        private string U2 { get { return _p + "u2"; } }

        private long Register(int type, string subject)
        {
            long mailNo;
            // Dates go in as dd/MM/yyyy text, as the first test's MAIL_DATE check confirms.
            _mail.AddMail(out mailNo, type, "05/03/2025 10:00:00", subject, "06/03/2025 09:30:00", _p + " details", Sender,
                "07/03/2025 08:00:00", "Outside Co " + _p, "Registry", "Mail", _year, 1);
            return mailNo;
        }

        /// <summary>
        /// The fifth and sixth arguments pair up by position, comma- and semicolon-separated, and
        /// each name gets its own transaction. -1 stands where the send-on test passes a parent
        /// transaction ID.
        /// </summary>
        private void SendToBoth(long mailNo) { _mail.SendInwardMail(mailNo, Sender, -1, "Mail", "1,2", U1 + ";" + U2, "", "", "see"); }

        private MailObject Inbox(string user, long mailNo, Status status = Status.All)
        {
            // SingleOrDefault gives null when the mail is not in that user's inbox under the given
            // status.
            return _mail.GetUserSideMail(user, null, null, status).SingleOrDefault(m => m.MailNo == mailNo);
        }

        [Fact]
        public void MailIsRegisteredSentToTwoUsersAndSeenInTheirInboxesAndTheSendersSentItems()
        {
            long mailNo;
            int serial = _mail.AddMail(out mailNo, 1, "05/03/2025 10:00:00", _p + " subject", "06/03/2025 09:30:00", "details",
                Sender, "07/03/2025 08:00:00", "Outside Co", "Registry", "Mail", _year, 2);
            DataRow row = _mail.getMail(mailNo.ToString()).Rows[0];
            // The segment code is a fixed prefix, the year, the mail type and the serial,
            // slash-separated; for example type 1 with serial 5 ends in /1/5.
            Assert.Equal("MIBERA - " + _year + "/1/" + serial, row["SEGMENT_CODE"]);
            Assert.Equal(new DateTime(2025, 3, 5, 10, 0, 0), row["MAIL_DATE"]);
            Assert.Equal(serial, Convert.ToInt32(row["MAIL_SERIAL"]));

            _mail.UpdateMail((int)mailNo, 1, "05/03/2025 10:00:00", _p + " changed", "06/03/2025 09:30:00", "details", Sender,
                "08/03/2025 08:00:00", "Outside Co", "Registry", "Fax", 2);
            Assert.Equal(_p + " changed", _mail.getMail(mailNo.ToString()).Rows[0]["SUBJECT"]);

            // No transactions exist until the mail is sent; sending to two names then yields two.
            Assert.Empty(_mail.checkMailTransExist(mailNo).Rows);
            SendToBoth(mailNo);
            Assert.Equal(2, _mail.checkMailTransExist(mailNo).Rows.Count);
            foreach (string user in new[] { U1, U2 })
            {
                MailObject got = Inbox(user, mailNo);
                Assert.Equal(Sender, got.CreatedBy);
                Assert.Equal(_p + " changed", got.Subject);
                Assert.Equal("MIBERA - " + _year + "/1/" + serial, got.SegmentCode);
                // Each recipient's row starts unread and open, and ReceivedBy shows the channel
                // from the update, not from the registration.
                Assert.Equal(Status.UnRead, got.Status);
                Assert.Equal(MailObject.MailAction.Open, got.MailStatus);
                Assert.Equal("Fax", got.ReceivedBy);
            }

            MailObject sent = _mail.GetUserSentMail(null, null, Sender, MailObject.MailTypeEnum.Inward).Single();
            Assert.Equal(mailNo, sent.MailNo);
            // The sender's single sent item lists both recipients in MailFrom, comma-separated in
            // send order.
            Assert.Equal(U1 + "," + U2, sent.MailFrom);
            Assert.Equal(Sender, sent.SenderName);

            // Deleting the mail also removes it from the recipients' inboxes.
            _mail.deleteMail((int)mailNo);
            Assert.Empty(_mail.getMail(mailNo.ToString()).Rows);
            Assert.Null(Inbox(U1, mailNo));
        }

        [Fact]
        public void EachRecipientOfARepeatedToNameOrOfTheCcGetsHisOwnNameOnHisRow()
        {
            long mailNo = Register(1, "many");
            string u3 = _p + "u3", u4 = _p + "u4";
            // Codes 1,2,1,3 name U1 twice, yet U1 gets one row, not two. The CC name u4 gets a row
            // of its own with its name in CC_USERNAMES and an empty TO.
            _mail.SendInwardMail(mailNo, Sender, -1, "Mail", "1,2,1,3", U1 + ";" + U2 + ";" + U1 + ";" + u3, "4", u4, null);
            DataTable rows = new Mibera.WorkFlow.DAL.UserSide.WorkflowUserTransactions().IsSentEmail(mailNo);
            Assert.Equal(new[] { U1 + "|" + U1 + "|", U2 + "|" + U2 + "|", u3 + "|" + u3 + "|", u4 + "||" + u4 },
                rows.Rows.Cast<DataRow>().Select(r => r["USER_NAME"] + "|" + r["TO_USERNAMES"] + "|" + r["CC_USERNAMES"]));
            Assert.NotNull(Inbox(u4, mailNo));
        }

        [Fact]
        public void SerialCountsOnPerTypeAndYearAndIsNeverEmpty()
        {
            long first, second, outward;
            int s1 = _mail.AddMail(out first, 1, "05/03/2025 10:00:00", "a", null, null, Sender, null, null, null, "Mail", _year, 1);
            int s2 = _mail.AddMail(out second, 1, "05/03/2025 10:00:00", "b", null, null, Sender, null, null, null, "Mail", _year, 1);
            // The type 2 mail's segment code carries its own type digit and serial.
            int s3 = _mail.AddMail(out outward, 2, "05/03/2025 10:00:00", "c", null, null, Sender, null, null, null, "Mail", _year, 1);
            Assert.Equal(s1 + 1, s2);
            Assert.Equal("MIBERA - " + _year + "/1/" + s2, _mail.getMail(second.ToString()).Rows[0]["SEGMENT_CODE"]);
            Assert.Equal("MIBERA - " + _year + "/2/" + s3, _mail.getMail(outward.ToString()).Rows[0]["SEGMENT_CODE"]);
            Mibera.WorkFlow.DAL.DMS.Mail dal = new Mibera.WorkFlow.DAL.DMS.Mail();
            // getMaxMailSerial returns the next serial to use, one past the highest for that type
            // and year.
            Assert.Equal((s2 + 1).ToString(), dal.getMaxMailSerial("1", _year.ToString()));
            // A type and year with no mails gives "1" rather than an empty result.
            Assert.Equal("1", dal.getMaxMailSerial("3", "1800"));
        }

        [Fact]
        public void InboxFiltersByStatusDatesAndRegisterFieldsAndSentItemsByTypeAndSubject()
        {
            long mailNo = Register(1, _p + " budget");
            SendToBoth(mailNo);
            string segment = _mail.getMail(mailNo.ToString()).Rows[0]["SEGMENT_CODE"].ToString();
            // Date filters take dd-MM-yyyy text: today matches the send, while tomorrow as a start
            // date excludes it.
            string today = DateTime.Now.ToString("dd-MM-yyyy"), tomorrow = DateTime.Now.AddDays(1).ToString("dd-MM-yyyy");

            Assert.NotNull(Inbox(U1, mailNo, Status.UnRead));
            Assert.Null(Inbox(U1, mailNo, Status.Read));
            Assert.Single(_mail.GetUserSideMail(U1, today, today, Status.All));
            Assert.Empty(_mail.GetUserSideMail(U1, tomorrow, null, Status.All));
            // The sender has no transaction of their own, so the sender's inbox doesn't show the
            // mail.
            Assert.Empty(_mail.GetUserSideMail(Sender, null, null, Status.All));

            // The third lambda argument is a dd-MM-yyyy date that must equal the registered mail
            // date; the received date the mail was registered with finds nothing.
            Func<string, string, string, List<MailObject>> search = (seg, subject, mailFrom) => _mail.GetUserSideMail(U2, null,
                null, seg, subject, "Outside", null, null, null, null, mailFrom, null, Status.All, null, null);
            // The subject matches regardless of case, but the segment code must match in full,
            // since appending a digit finds nothing.
            Assert.Single(search(segment, "BUDGET", "05-03-2025"));
            Assert.Empty(search(segment + "9", null, null));
            Assert.Empty(search(null, "other", null));
            Assert.Empty(search(null, null, "06-03-2025"));

            // Once U1 has an hrs_employees row, sent items show that full name in MailFrom, while
            // U2, with no row, stays a user name.
            Db.Execute("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + U1 + "', 'First " + _p + "')");
            MailObject sent = _mail.GetUserSentMail("", "dd-mm-yyyy", Sender, MailObject.MailTypeEnum.Inward, null, "budget",
                null, null, null, null, null, null, null).Single();
            Assert.Equal("First " + _p + "," + U2, sent.MailFrom);
            Assert.Empty(_mail.GetUserSentMail(null, null, Sender, MailObject.MailTypeEnum.Inward, null, "other", null, null,
                null, null, null, null, null));
            Assert.Empty(_mail.GetUserSentMail(null, null, Sender, MailObject.MailTypeEnum.Outward));
            // A start date of tomorrow excludes today's send.
            Assert.Empty(_mail.GetUserSentMail(tomorrow, null, Sender, MailObject.MailTypeEnum.Inward));
        }

        [Fact]
        public void ReadStatusAndClosingChangeOnlyTheChosenTransactionsAndShowInTheHistory()
        {
            long mailNo = Register(1, "status");
            SendToBoth(mailNo);
            MailObject one = Inbox(U1, mailNo), two = Inbox(U2, mailNo);

            // Marking one transaction read leaves the other recipient's copy unread.
            _mail.UpdateMailTransStatus(int.Parse(one.TransactionID), Status.Read);
            Assert.NotNull(Inbox(U1, mailNo, Status.Read));
            Assert.NotNull(Inbox(U2, mailNo, Status.UnRead));

            // The closing call takes a comma-terminated list of transaction IDs.
            _mail.SetMailStatusIsClosed(one.TransactionID + ",");
            // The status-date filter of today finds the just-closed mail, and its MailStatusDate
            // is filled.
            MailObject closed = _mail.GetUserSideMail(U1, null, null, null, null, null, null, null, null, null, null, null,
                Status.All, DateTime.Now.ToString("dd-MM-yyyy"), null).Single();
            Assert.Equal(MailObject.MailAction.Close, closed.MailStatus);
            Assert.NotEqual("", closed.MailStatusDate);
            Assert.Equal(MailObject.MailAction.Open, Inbox(U2, mailNo).MailStatus);

            // U1 sends it on from his transaction: the new row names it as its parent.
            _mail.SendInwardMail(mailNo, U1, int.Parse(one.TransactionID), "Mail", "3", _p + "u3", "", "", null);
            Assert.Equal(one.TransactionID, Inbox(_p + "u3", mailNo).ParentTransaction);
            // Given a transaction ID, checkMailTransExist finds that transaction's children: one
            // under U1's, none under U2's.
            Assert.Single(_mail.checkMailTransExist(mailNo, int.Parse(one.TransactionID)).Rows);
            Assert.Empty(_mail.checkMailTransExist(mailNo, int.Parse(two.TransactionID)).Rows);
            DataTable history = _mail.GetMailHistory((int)mailNo);
            // History lists each transaction's user in creation order, with the sent-on one last.
            Assert.Equal(new[] { U1, U2, _p + "u3" }, history.Rows.Cast<DataRow>().Select(r => (string)r["USER_NAME"]));
        }

        [Fact]
        public void MailAttachmentsAreListedCopiedCountedAndTrimmed()
        {
            long mailNo = Register(1, "files");
            Mibera.WorkFlow.BLL.DMS.Documents docs = new Mibera.WorkFlow.BLL.DMS.Documents();
            int doc = docs.CreateDocument("scan", (int)mailNo, 1, null), copy = docs.CreateDocument("copy", (int)mailNo, 1, null);
            docs.AddDocumentFiles("/f/" + _p + "a.pdf", "a.pdf", "/v/", doc.ToString());
            docs.AddDocumentFiles("/f/" + _p + "b.pdf", "b.pdf", "/v/", doc.ToString());
            Assert.Equal(2, _mail.getMailAttachments(mailNo.ToString()).Rows.Count);
            // Nothing has been copied yet, so the copy count is zero.
            Assert.Equal(0, _mail.CheckMailcopies(doc));

            // Copying gives the second document the same two files, so the mail shows four
            // attachments and CheckMailcopies reports two copies of doc's files.
            _mail.copy_mail_attachments(doc, copy);
            Assert.Equal(4, _mail.getMailAttachments(mailNo.ToString()).Rows.Count);
            Assert.Equal(2, _mail.CheckMailcopies(doc));

            // This removes the copy's highest serial, b.pdf, leaving serial 1, a.pdf, whose path
            // still points at the original file.
            _mail.DeleteLastAttachmentSerial(copy.ToString());
            DataRow left = docs.getDocAttachments(copy).Rows.Cast<DataRow>().Single();
            Assert.Equal("a.pdf", left["FILE_NAME"]);
            Assert.Equal("/f/" + _p + "a.pdf", _mail.getMailAtt_byID(left["ID"].ToString()).Rows[0]["FILE_PATH"]);
            _mail.deleteAttachment(left["ID"].ToString());
            Assert.Empty(docs.getDocAttachments(copy).Rows);
            // The count falls to 0 once both copied rows are gone, so it tracks the copies that
            // still exist.
            Assert.Equal(0, _mail.CheckMailcopies(doc));
        }

        [Fact]
        public void LookUpsFindGroupMembersAndContacts()
        {
            int group = new Random().Next(100000, 900000);
            Db.Execute("INSERT INTO hrs_employees (user_name, full_name) VALUES ('" + U1 + "', 'One'), ('" + U2 + "', 'Two')");
            Db.Execute("INSERT INTO wfl_user_groups (user_name, group_id) VALUES ('" + U1 + "', " + group + "), ('" + U2 + "', "
                + (group + 1) + ")");
            Assert.Equal(new[] { U1 }, _mail.getGroupUsers(group.ToString()).Rows.Cast<DataRow>().Select(r => (string)r["USER_NAME"]));
            // getGroupUsers also takes a comma-separated list of group IDs.
            Assert.Equal(2, _mail.getGroupUsers(group + "," + (group + 1)).Rows.Count);

            // An unknown email gives null, not an empty table.
            Assert.Null(_mail.GetContactName(_p + "@x.org"));
            Db.Execute("INSERT INTO wdm_contacts (name, email) VALUES ('Contact " + _p + "', '" + _p + "@x.org')");
            Assert.Equal("Contact " + _p, _mail.GetContactName(_p + "@x.org").Rows[0]["NAME"]);
            Assert.Equal("Contact " + _p, new Mibera.WorkFlow.DAL.DMS.Mail().GetContact_EmployeeName(_p + "@x.org"));
        }
    }
}
