/*
 * Runs the DMS archive layer against the shared database. The constructor runs once for each test
 * and builds a fresh cabinet with two folders, F and G. It puts a made-up user into a random group
 * and adds the cabinet to that group's menu. Each test then files archives and checks that the
 * lookups, searches, mail and workflow links and the recycle bin return exactly the expected
 * ARCHIVE_IDs.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using Xunit;

namespace Tests.DMS
{
    public class ArchivesTests
    {
        private readonly Archives _arch = new Archives();
        private readonly Cabinet _cab = new Cabinet();
        /// <summary>
        /// "a" plus ten hex digits of a Guid; it serves as the cabinet name, the path root, a title
        /// fragment and (with "u") the user name, so that searches on it match only this test's
        /// rows in the shared database.
        /// </summary>
        private readonly string _p = "a" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private readonly int _group = new Random().Next(100000, 900000);
        private int _cabId, _folder, _other;

        private string User { get { return _p + "u"; } }

        public ArchivesTests()
        {
            _cabId = _cab.InsertCabinet("\\" + _p, _p, null);
            _cab.InsertFolder("F", "\\" + _p + "\\F", _cabId.ToString(), null, null, out _folder);
            _cab.InsertFolder("G", "\\" + _p + "\\G", _cabId.ToString(), null, null, out _other);
            Db.Execute("INSERT INTO wfl_user_groups (user_name, group_id) VALUES ('" + User + "', " + _group + ")");
            _cab.AddCabinetToMenu(_cabId, _group);
        }

        /// <summary>
        /// Keeps the row order, since the assertions compare whole arrays.
        /// </summary>
        private static int[] Ids(DataTable t) { return t.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ARCHIVE_ID"])).ToArray(); }

        private int[] Found()
        {
            DataTable dt = new DataTable();
            // Arguments by position: the text _p (found in the titles), a date range from
            // 2000-01-01 to now, an empty string, the user, and 9, the access level ceiling, which
            // covers every level filed here (CabinetTests shows level 3 hiding a level-5 archive).
            _cab.GetDocuments(dt, new ArrayList { _p, new DateTime(2000, 1, 1), DateTime.Now, "", User, 9 });
            return Ids(dt);
        }

        [Fact]
        public void DocumentIsFiledIntoAFolderEditedMovedAndFoundByTheSearches()
        {
            // Level 2, keywords "lease, rent"; the title holds _p so that Found matches it, and
            // the return value is the new ARCHIVE_ID.
            int id = _arch.AddArchive("REF-" + _p, "\\" + _p + "\\F\\a.pdf", new DateTime(2025, 3, 5), _p + " contract", 2,
                "lease, rent", User, _cabId, _folder);
            DataRow row = _arch.getDocument(id.ToString()).Rows[0];
            // The keyword string is split at the comma and the space is dropped: "rent", not "
            // rent", lands in KW2.
            Assert.Equal("lease", row["KW1"]);
            Assert.Equal("rent", row["KW2"]);
            Assert.Equal(new[] { id }, Ids(_arch.getAllDocuments(_folder)));
            Assert.Equal(new[] { id }, Ids(_arch.getAllDocumentsByCabinet(_cabId.ToString())));
            Assert.Equal(new[] { id }, Found());

            // The single keyword "deed" leaves KW2 null, so an update replaces the old keyword set
            // rather than merging with it.
            _arch.UpdateArchive("REF2-" + _p, "\\" + _p + "\\F\\b.pdf", new DateTime(2025, 4, 1), _p + " new title", 3, "deed",
                User, id);
            row = _arch.getDocument(id.ToString()).Rows[0];
            Assert.Equal(_p + " new title", row["TITLE"]);
            Assert.Equal("deed", row["KW1"]);
            Assert.Equal(DBNull.Value, row["KW2"]);

            // The five-argument overload moves the archive to folder _other under a new path,
            // which the folder lookups below check from both sides.
            _arch.UpdateArchive("\\" + _p + "\\G\\b.pdf", User, _other, _cabId, id);
            Assert.Empty(_arch.getFolderDocuments(_folder).Rows);
            Assert.Equal(new[] { id }, Ids(_arch.getFolderDocuments(_other)));
            DataTable inFolder = new DataTable();
            // The lower-case "ref2" still finds the reference "REF2-…", and the keyword fragment
            // is "dee"; the date range is 2025-04-01 at both ends, the archive's own date.
            _cab.GetDocumentsByFolder(inFolder, new ArrayList { "new title", new DateTime(2025, 4, 1), new DateTime(2025, 4, 1),
                "dee", User, _cabId.ToString(), "ref2", "3", _other.ToString() });
            Assert.Equal(new[] { id }, Ids(inFolder));
            DataTable inCabinet = new DataTable();
            // The from-date 2025-04-02 falls after the archive's date, so the cabinet search
            // returns nothing even with level "3" and an empty text.
            _cab.GetDocumentsByCabinet(inCabinet, new ArrayList { "", new DateTime(2025, 4, 2), DateTime.Now, "", User,
                _cabId.ToString(), "", "3" });
            Assert.Empty(inCabinet.Rows);
            Assert.Equal(new[] { id }, Ids(_cab.FillDocumentsByFolder(_cabId, _other, 3, User)));
            // Both counts come back as strings.
            Assert.Equal("1", _cab.GetNoOfFilesAndFolderSize(_other.ToString()));
            Assert.Equal("1", _cab.GetNoOfFilesinCabinet(_cabId.ToString()));
        }

        [Fact]
        public void LinksFindTheArchivesOfADocumentAMailAndAnIntegration()
        {
            Mibera.WorkFlow.BLL.DMS.Documents docs = new Mibera.WorkFlow.BLL.DMS.Documents();
            int wflDoc = docs.CreateDocument(_p, -1, null);
            // The extra last argument links the archive to the workflow document wflDoc;
            // GetArchiveDocumentID reads that link back.
            int withDoc = _arch.AddArchive("R", "p", DateTime.Now, _p, 1, "", User, _cabId, _folder, wflDoc);
            int integrated = _arch.AddArchiveIntegration("R", "p", DateTime.Now, _p, 1, "", User, _cabId, _folder, 1);
            Assert.Equal(wflDoc, Convert.ToInt32(_arch.GetArchiveDocumentID(withDoc).Rows[0][0]));
            Assert.Empty(_arch.CheckDocumentDMS(wflDoc).Rows);
            // getDocument takes a comma list of IDs; the rows are expected as withDoc, integrated,
            // not in the order the list names them.
            Assert.Equal(new[] { withDoc, integrated }, Ids(_arch.getDocument(integrated + "," + withDoc)));

            Mibera.WorkFlow.BLL.DMS.Mail mail = new Mibera.WorkFlow.BLL.DMS.Mail();
            long mailNo;
            mail.AddMail(out mailNo, 1, "05/03/2025 10:00:00", _p, null, null, User, null, null, null, "Mail", DateTime.Now.Year, 1);
            // The scan is attached to the mail but no archive is linked yet, so the lookup by mail
            // and folder stays empty until UpdateMail ties the mail to withDoc.
            docs.CreateDocument("scan", (int)mailNo, 1, null);
            Assert.Empty(_arch.GetArchiveByMailNoAndFolderNo((int)mailNo, _folder).Rows);
            mail.UpdateMail((int)mailNo, withDoc);
            Assert.Equal(new[] { withDoc }, Ids(_arch.GetArchiveByMailNoAndFolderNo((int)mailNo, _folder)));
            Assert.Empty(_arch.GetArchiveByMailNoAndFolderNo((int)mailNo, _other).Rows);
        }

        [Fact]
        public void RecycleBinHidesRestoresAndDeletesForGood()
        {
            // Filed by "clerk" at level 8, under the ceiling 9 that Found uses, so before deletion
            // Found sees it.
            int id = _arch.AddArchive("R", "p", new DateTime(2025, 3, 5), _p + " bin", 8, "", "clerk", _cabId, _folder);
            _arch.DeleteArcive(id, User);
            Assert.Empty(Found());
            Assert.Empty(_arch.getAllDocuments(_folder).Rows);
            DataRow bin = _cab.GetDeletedDocuments(9, User).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ARCHIVE_ID"]) == id);
            Assert.Equal(User, bin["DELETED_BY"]);
            // A ceiling of 7 is below the archive's level 8, and a user outside the cabinet's
            // group sees nothing in the bin.
            Assert.Empty(_cab.GetDeletedDocuments(7, User).Rows);
            Assert.Empty(_cab.GetDeletedDocuments(9, _p + "stranger").Rows);

            _arch.RestoreArcive(id, User);
            Assert.Equal(new[] { id }, Found());
            Assert.Empty(_cab.GetDeletedDocuments(9, User).Rows);

            _arch.DeleteArcive(id, User);
            // A permanent delete follows a move to the bin; afterwards neither the bin nor
            // getDocument returns the row.
            _arch.DeleteArchivePermanently(id);
            Assert.Empty(_cab.GetDeletedDocuments(9, User).Rows);
            Assert.Empty(_arch.getDocument(id.ToString()).Rows);
        }
    }
}
