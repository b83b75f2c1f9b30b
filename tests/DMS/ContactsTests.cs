/*
 * Runs the DMS contacts layer against the shared database. Contacts are added under a per-instance
 * name prefix and a random fax number, then found, updated, checked for duplicates and deleted.
 * The searches are checked by name, email, fax and sending kind, and IDs are filtered and resolved
 * to send addresses. One test counts PostgreSQL sessions to show that Dispose releases the
 * connection that a delete can keep open.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.DMS
{
    public class ContactsTests
    {
        private readonly Contacts _contacts = new Contacts();
        private readonly string _p = "k" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// A random nine-digit fax number, so that ContactExists and the fax searches do not match
        /// other tests' contacts; a second contact uses _fax + 1.
        /// </summary>
        private readonly int _fax = new Random().Next(100000000, 999999999);

        private int Add(string name, string email, decimal fax)
        {
            _contacts.AddContact(_p + name, email, fax, "desc " + name, "clerk");
            // A fax of -1 and a sendBy of 0 apply no filter, so the name alone picks out the one
            // contact.
            return Convert.ToInt32(_contacts.GetContacts(_p + name, null, -1, 0).Rows.Cast<DataRow>().Single()["CONTACT_ID"]);
        }

        private string[] Found(string name, string email, int fax, int sendBy)
        {
            // Keeps only this test's names, in the order returned, and strips the prefix for
            // shorter assertions.
            return _contacts.GetContacts(name, email, fax, sendBy).Rows.Cast<DataRow>().Select(r => (string)r["NAME"])
                .Where(n => n.StartsWith(_p)).Select(n => n.Substring(_p.Length)).ToArray();
        }

        [Fact]
        public void ContactIsAddedFoundChangedCheckedAndDeleted()
        {
            int id = Add("Ann", _p + "@ann.org", _fax);
            DataRow row = _contacts.GetContact(id).Rows[0];
            Assert.Equal(_p + "@ann.org", row["EMAIL"]);
            Assert.Equal(_fax.ToString(), row["FAX_NUMBER"]);
            Assert.Equal("clerk", row["CREATED_BY"]);

            bool email, fax;
            // The email matches whatever its case ("@ANN.org").
            _contacts.ContactExists(_p + "@ANN.org", _fax, out email, out fax);
            Assert.True(email && fax);

            // An empty email and a fax of -1 store nulls, after which ContactExists no longer
            // finds either one.
            _contacts.UpdateContact(id, _p + "Anna", "", -1, "new");
            row = _contacts.GetContact(id).Rows[0];
            Assert.Equal(_p + "Anna", row["NAME"]);
            Assert.Equal(DBNull.Value, row["EMAIL"]);
            Assert.Equal(DBNull.Value, row["FAX_NUMBER"]);
            Assert.Equal("new", row["DESCRIPTION"]);
            _contacts.ContactExists(_p + "@ann.org", _fax, out email, out fax);
            Assert.False(email || fax);

            _contacts.DeleteContact(id, false);
            Assert.Empty(_contacts.GetContact(id).Rows);
        }

        // The connection that DeleteContact keeps open is released by Dispose, on the caller's thread: the next call under
        // the same connection string takes it again from the pool, so one session is left.
        [Fact]
        public void DisposeReleasesTheConnectionThatDeleteKeptOpen()
        {
            int id = Add("Ann", null, _fax);
            // A unique Application Name makes this test's sessions countable in pg_stat_activity;
            // the static connection string is restored in the finally block.
            string old = DatabaseConfig.WorkflowDBConnectionString, name = "t" + Guid.NewGuid().ToString("N");
            DatabaseConfig.WorkflowDBConnectionString = old + ";Application Name=" + name;
            try
            {
                Contacts kept = new Contacts();
                kept.DeleteContact(id, true);
                Assert.IsAssignableFrom<IDisposable>(kept).Dispose();
                Assert.Empty(new Contacts().GetContact(id).Rows);
            }
            finally { DatabaseConfig.WorkflowDBConnectionString = old; }
            // Exactly one session is left: the pooled connection released by Dispose is taken
            // again by the GetContact call.
            Assert.Equal(1, Convert.ToInt32(Db.Query("SELECT count(*) FROM pg_stat_activity WHERE application_name = '" + name + "'").Rows[0][0]));
        }

        [Fact]
        public void SearchFiltersByNameEmailFaxAndWhatTheContactCanBeSentBy()
        {
            Add("Ann", _p + "@ann.org", _fax);
            Add("Bob", null, _fax + 1);
            Add("Annie", _p + "@annie.org", -1);

            Assert.Equal(new[] { "Ann", "Annie", "Bob" }, Found(_p, null, -1, 0));
            Assert.Equal(new[] { "Ann", "Annie" }, Found(_p + "ann", "", -1, 0));
            Assert.Equal(new[] { "Annie" }, Found(_p, "annie.org", -1, 0));
            Assert.Equal(new[] { "Bob" }, Found(_p, null, _fax + 1, 0));
            // Fax keeps the contacts that have a fax number (Annie's -1 counts as none), and Email
            // keeps those that have an email.
            Assert.Equal(new[] { "Ann", "Bob" }, Found(_p, null, -1, (int)SendType.Fax));
            Assert.Equal(new[] { "Ann", "Annie" }, Found(_p, null, -1, (int)SendType.Email));
            Assert.Empty(Found(_p + "Bob", null, -1, (int)SendType.Email));
        }

        [Fact]
        public void SendAddressesAreResolvedOnlyForContactsThatHaveThem()
        {
            int ann = Add("Ann", _p + "@ann.org", _fax), bob = Add("Bob", null, _fax + 1), cid = Add("Cid", _p + "@cid.org", -1);
            int[] all = { ann, bob, cid };

            // Returns a comma list of the IDs that have that kind of address, in input order; an
            // ID without one, or -1, is dropped, leaving "".
            string withEmail = _contacts.FilterContacts(all, SendType.Email);
            Assert.Equal(ann + "," + cid, withEmail);
            Assert.Equal(ann + "," + bob, _contacts.FilterContacts(all, SendType.Fax));
            Assert.Equal("", _contacts.FilterContacts(new[] { bob, -1 }, SendType.Email));

            Assert.Equal(_p + "@ann.org|" + _p + "@cid.org|", _contacts.GetContactsSendAddres(withEmail, SendType.Email));
            // The addresses follow the order of the ID list given (bob, then ann), each with a
            // trailing "|"; _fax + 1 is added as numbers before the string is joined.
            Assert.Equal(_fax + 1 + "|" + _fax + "|", _contacts.GetContactsSendAddres(bob + "," + ann, SendType.Fax));
        }
    }
}
