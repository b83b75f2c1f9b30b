/*
 * Runs the DMS Cabinet layer against the shared database. Each test builds its own cabinets
 * through GroupCabinet, which gives a made-up user's group access to them. The tests then check
 * folder trees and their path rewrites, archive searches under access levels, folder groups, mail
 * searches and links to workflow documents. Names carry a per-instance prefix, so rows from other
 * tests never match.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using MIBERA.Workflow.Configuration;
using Mibera.WorkFlow.DAL.DMS;
using Xunit;

namespace Tests.DMS
{
    public class CabinetTests
    {
        private readonly Cabinet _cab = new Cabinet();
        private readonly Archives _arch = new Archives();
        /// <summary>
        /// "c" plus ten hex digits of a Guid; used as the cabinet name and path root, and with "u"
        /// as the user name.
        /// </summary>
        private readonly string _p = "c" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// The one group of this test's user; every cabinet that GroupCabinet makes is added to its
        /// menu.
        /// </summary>
        private readonly int _group = new Random().Next(100000, 900000);

        private string User { get { return _p + "u"; } }

        private static int[] Ids(DataTable t, string column) { return t.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[column])).ToArray(); }

        // A cabinet that the user's group may open.
        private int GroupCabinet(string name)
        {
            int cabId = _cab.InsertCabinet("\\" + name, name, name + " ar");
            Db.Execute("INSERT INTO wfl_user_groups (user_name, group_id) SELECT '" + User + "', " + _group
                + " WHERE NOT EXISTS (SELECT 1 FROM wfl_user_groups WHERE user_name = '" + User + "')");
            _cab.AddCabinetToMenu(cabId, _group);
            return cabId;
        }

        /// <summary>
        /// Files an archive owned by "clerk" by default, not by User, so that whether User sees it
        /// turns on the level and the cabinet, not on ownership; every archive is dated 2025-03-05.
        /// </summary>
        private int File(int cab, int folder, string title, int level, string keywords, string owner = "clerk")
        {
            return _arch.AddArchive("R-" + title, "\\doc\\" + title, new DateTime(2025, 3, 5), title, level, keywords, owner, cab, folder);
        }

        [Fact]
        public void CabinetWithFoldersIsBuiltBrowsedRenamedAndDeleted()
        {
            int cabId = GroupCabinet(_p);
            // Single asserts that the user sees exactly one cabinet, the new one.
            Assert.Equal(cabId + 0, Ids(_cab.GetCabinets(User), "ID").Single());
            Assert.Empty(_cab.GetCabinets(_p + "other").Rows);
            Assert.Equal("\\" + _p, _cab.GetCabinetPath(cabId.ToString()));
            // The cabinet's SEQ is one below the next sequence value; this holds because the tests
            // run one at a time.
            Assert.Equal(_cab.Get_Cab_Next_Seq() - 1, Convert.ToInt32(_cab.GetCabinets(User).Rows[0]["SEQ"]));

            int top, sub, other;
            // An empty string and null as the parent both make a top-level folder; Sub is given
            // top as its parent.
            _cab.InsertFolder("Top", "\\" + _p + "\\Top", cabId.ToString(), "", "", out top);
            _cab.InsertFolder("Sub", "\\" + _p + "\\Top\\Sub", cabId.ToString(), top.ToString(), "Sub ar", out sub);
            _cab.InsertFolder("Other", "\\" + _p + "\\Other", cabId.ToString(), null, null, out other);
            // Only the top-level folders are listed; the expected order other, top matches the
            // names "Other" and "Top" sorted alphabetically.
            Assert.Equal(new[] { other, top }, Ids(_cab.GetNextLevelCabinet(cabId), "FOLDER_NO"));
            Assert.Equal(new[] { sub }, Ids(_cab.GetNextLevelFolder(top), "FOLDER_NO"));
            Assert.Equal(cabId, _cab.GetCabinetIDByFolderID(sub));
            // Counts only the cabinet's direct folders, Top and Other, not Sub.
            Assert.Equal(2, _cab.GetNoOfChilds(cabId.ToString()));
            int? found;
            _cab.GetFolderNo("Sub", cabId, out found);
            Assert.Equal(sub, found);
            // An unknown name with no cabinet gives null rather than a number.
            _cab.GetFolderNo("None" + _p, null, out found);
            Assert.Null(found);
            Assert.Equal(new[] { top }, Ids(_cab.GetParentFolder(cabId, "Top"), "FOLDER_NO"));

            _cab.UpdateFolder(other.ToString(), "Else", "\\" + _p + "\\Else", null);
            Assert.Equal("\\" + _p + "\\Else", _cab.GetFolderPath(other));
            // Moving Top under Other rewrites the paths of its whole subtree: Sub goes from
            // \_p\Top\Sub to \_p\Else\Top\Sub.
            _cab.MoveFolder(top, "\\" + _p + "\\Else\\Top", cabId, other);
            Assert.Equal("\\" + _p + "\\Else\\Top\\Sub", _cab.GetFolderPath(sub));
            Assert.Equal(new[] { other }, Ids(_cab.GetParentFolder(cabId), "FOLDER_NO"));

            // Renaming the cabinet rewrites the path prefix of folders several levels down.
            _cab.vUpdateCabinetName(cabId, _p, _p + "X");
            Assert.Equal("\\" + _p + "X\\Else\\Top\\Sub", _cab.GetFolderPath(sub));

            // To the top of another cabinet: the documents filed in the folder's tree go with it.
            int archive = GroupCabinet(_p + "a");
            int doc = _arch.AddArchive("R", "\\" + _p + "X\\Else\\Top\\Sub\\d.pdf", new DateTime(2025, 3, 5), "d", 1, "", "clerk", cabId, sub);
            // A parent of -1 puts the folder at the top of the other cabinet; the archive filed in
            // Sub moves with it, its DOC_PATH is rewritten, and the file counts move from 0/1 to
            // 1/0.
            _cab.MoveFolder(top, "\\" + _p + "a\\Top", archive, -1);
            Assert.Equal(new[] { top }, Ids(_cab.GetNextLevelCabinet(archive), "FOLDER_NO"));
            DataTable moved = _cab.FillDocumentsByFolder(archive, sub, 1, User);
            Assert.Equal(new[] { doc }, Ids(moved, "ARCHIVE_ID"));
            Assert.Equal("\\" + _p + "a\\Top\\Sub\\d.pdf", moved.Rows[0]["DOC_PATH"]);
            Assert.Equal("1", _cab.GetNoOfFilesinCabinet(archive.ToString()));
            Assert.Equal("0", _cab.GetNoOfFilesinCabinet(cabId.ToString()));

            // Deleting Top also removes Sub, which was below it.
            _cab.DeleteFolder(top.ToString());
            Assert.Equal(new[] { other }, Ids(_cab.GetFolderDetails(other), "FOLDER_NO"));
            Assert.Empty(_cab.GetFolderDetails(sub).Rows);
            _cab.DeleteCabinet(cabId.ToString());
            Assert.Equal(new[] { archive }, Ids(_cab.GetCabinets(User), "ID"));
        }

        [Fact]
        public void OrderedSearchKeepsTheKeywordFragmentInsideTheOtherFiltersAndOrdersAsAsked()
        {
            // Both cabinets are in the user's group, so archive D is kept out only by the cabinet
            // filter, not by access.
            int cabId = GroupCabinet(_p), otherCab = GroupCabinet(_p + "o");
            int folder;
            _cab.InsertFolder("F", "\\" + _p + "\\F", cabId.ToString(), null, null, out folder);
            int a = File(cabId, folder, _p + "A", 1, "alpha, x"), b = File(cabId, folder, _p + "B", 1, "y, z, beta");
            File(cabId, folder, _p + "C", 1, "gamma");
            File(otherCab, 0, _p + "D", 1, "beta");

            Func<string, string, string, string, int[]> search = (title, description, orderBy, order) =>
            {
                DataTable dt = new DataTable();
                _cab.GetOrderedDocuments(dt, new ArrayList { "", "", "01-03-2025", "05-03-2025", cabId.ToString(), title, description,
                    "", "", User }, orderBy, order);
                return Ids(dt, "ARCHIVE_ID");
            };
            // "Alph" and "BET" match the keywords alpha and beta whatever their case; C (gamma)
            // and D (the other cabinet) stay out, and TITLE DESC puts _pB before _pA.
            Assert.Equal(new[] { b, a }, search("Alph", "BET", "TITLE", "DESC"));
            // A lower-case column name is accepted for the ordering.
            Assert.Equal(new[] { a }, search("alpha", "", "archive_id", "ASC"));
            // An apostrophe in the fragment gives no rows instead of an error.
            Assert.Empty(search("it's", "", "TITLE", "ASC"));
            // With a null ordering every archive of the cabinet comes back, three in all.
            Assert.Equal(3, search("", "", null, null).Length);
            DataTable none = new DataTable();
            // The from-date lies after the filing date, so even the keyword beta finds nothing.
            _cab.GetOrderedDocuments(none, new ArrayList { "", "", "06-03-2025", "", cabId.ToString(), "", "", "", "beta", User }, "TITLE", "");
            Assert.Empty(none.Rows);
        }

        [Fact]
        public void DocumentsShowOnlyInTheUsersCabinetsUpToHisAccessLevelOrWhenHeFiledThem()
        {
            int cabId = GroupCabinet(_p), hidden = _cab.InsertCabinet("\\" + _p + "h", _p + "h", null);
            // low is at level 2 and high at level 5; own is at level 9 but filed by User.
            int low = File(cabId, 0, _p + "low", 2, "k"), high = File(cabId, 0, _p + "high", 5, "k");
            int own = File(cabId, 0, _p + "own", 9, "k", User);
            // Level 0, but in a cabinet outside the user's group, so no search returns it.
            File(hidden, 0, _p + "hidden", 0, "k");
            Func<int, int[]> search = level =>
            {
                DataTable dt = new DataTable();
                _cab.GetDocuments(dt, new ArrayList { _p, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), "", User, level });
                return Ids(dt, "ARCHIVE_ID").OrderBy(i => i).ToArray();
            };
            // At level 3 the level-5 archive is hidden, while the user's own level-9 archive still
            // shows because he filed it.
            Assert.Equal(new[] { low, own }, search(3));
            Assert.Equal(new[] { low, high, own }, search(5));
            Assert.Equal(new[] { low, high, own }, Ids(_cab.FillDocumentsByCabinet(cabId, 5, User), "ARCHIVE_ID").OrderBy(i => i));
            Assert.Empty(_cab.FillDocumentsByCabinet(hidden, 5, User).Rows);
            Assert.Equal(_group, Ids(_cab.GetCabinetGroups(User, cabId), "GROUP_ID").Single());
            Assert.Empty(_cab.GetCabinetGroups(User, hidden).Rows);
            // Cabinet names match whatever their case.
            Assert.Equal(cabId, Ids(_cab.SearchedCabinets(_p.ToUpper(), User), "ID").Single());

            int emp = Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name) VALUES ('" + User + "') RETURNING id").Rows[0][0]);
            // Two levels for the same person: 3 kept by user name and 7 kept by employee id;
            // HRIntegrated chooses which one GetAccessLevel reads.
            Db.Execute("INSERT INTO wdm_access_levels (user_name, access_level) VALUES ('" + User + "', 3)");
            Db.Execute("INSERT INTO wdm_access_levels (emp_id, access_level) VALUES (" + emp + ", 7)");
            Assert.Equal("3", _cab.GetAccessLevel(User));
            // A user with no level row gets an empty string.
            Assert.Equal("", _cab.GetAccessLevel(_p + "nobody"));
            try
            {
                WebsiteConfig.HRIntegrated = true;
                Assert.Equal("7", _cab.GetAccessLevel(User));
            }
            finally { WebsiteConfig.HRIntegrated = false; }

            // With the groups gone the user loses the cabinet, and even his own archive vanishes
            // from a level-9 search.
            _cab.EmptyCabinetGroups(cabId);
            Assert.Empty(_cab.GetCabinets(User).Rows);
            Assert.Empty(search(9));
        }

        [Fact]
        public void FolderGroupsAreSetFromTheBarSeparatedListAndRemoved()
        {
            int cabId = GroupCabinet(_p), folder;
            _cab.InsertFolder("G", "\\" + _p + "\\G", cabId.ToString(), null, null, out folder);
            _cab.InsertFolderGroups(folder, new[] { 3, 7, 9 });
            // The groups come back in ascending GROUP_ID order.
            Assert.Equal(new[] { 3, 7, 9 }, Ids(_cab.GetFolderGroups(folder), "GROUP_ID"));
            _cab.DeleteFolderGroup(folder, 7);
            Assert.Equal(new[] { 3, 9 }, Ids(_cab.GetFolderGroups(folder), "GROUP_ID"));
            _cab.ClearFolderGroups(folder);
            Assert.Empty(_cab.GetFolderGroups(folder).Rows);
        }

        [Fact]
        public void MailSearchFiltersBySegmentAndUserAndOrdersAsAsked()
        {
            // The employee id is the userId filter of GetMailsOrderBy; emp + 1 matches no mail.
            int emp = Convert.ToInt32(Db.Query("INSERT INTO hrs_employees (user_name) VALUES ('" + User + "') RETURNING id").Rows[0][0]);
            Mibera.WorkFlow.BLL.DMS.Mail mail = new Mibera.WorkFlow.BLL.DMS.Mail();
            long first, second;
            mail.AddMail(out first, 1, "05/03/2025 10:00:00", _p + " one", null, null, User, null, "Sender", null, "Mail", DateTime.Now.Year, 1);
            mail.AddMail(out second, 1, "06/03/2025 10:00:00", _p + " two", null, null, User, null, "Sender", null, "Mail", DateTime.Now.Year, 1);
            // Filtering by the first mail's SEGMENT_CODE returns that mail alone, while an empty
            // segment returns both.
            string segment = mail.getMail(first.ToString()).Rows[0]["SEGMENT_CODE"].ToString();

            Func<string, int, string, int[]> search = (seg, userId, order) =>
            {
                DataTable dt = new DataTable();
                // Arguments by position: segment, 1, the name fragment _p, seven empties, the user
                // and an empty string; MAIL_DATE is the ordering column.
                _cab.GetMailsOrderBy(dt, new ArrayList { seg, 1, _p, "", "", "", "", "", "", "", User, "" }, userId, "MAIL_DATE", order);
                return Ids(dt, "MAIL_NO");
            };
            Assert.Equal(new[] { (int)first }, search(segment, emp, "ASC"));
            Assert.Equal(new[] { (int)second, (int)first }, search("", emp, "DESC"));
            Assert.Equal(new[] { (int)first, (int)second }, search("", emp, "ASC"));
            Assert.Empty(search("", emp + 1, "ASC"));

            DataTable byName = new DataTable();
            // The date argument narrows the inward mails to the second one.
            _cab.GetMails(byName, MailObject.MailTypeEnum.Inward, _p, "", "", "06-03-2025", "", "", "", "", "", User);
            Assert.Equal(new[] { (int)second }, Ids(byName, "MAIL_NO"));
        }

        [Fact]
        public void WorkflowDocumentsLinkToTheArchivesTheyWereFiledAs()
        {
            int cabId = GroupCabinet(_p), folder;
            _cab.InsertFolder("L", "\\" + _p + "\\L", cabId.ToString(), null, null, out folder);
            int doc = new Mibera.WorkFlow.BLL.DMS.Documents().CreateDocument(_p, -1, null);
            // A document with no archive reads 0 for both the link flag and the archive id.
            Assert.Equal(0, _cab.GetIsDMSLinked(doc));
            Assert.Equal(0, _cab.GetArchiveIdByDocumentID(doc));

            int arch = _arch.AddArchive("R", "\\d", DateTime.Now, _p, 1, "", User, cabId, folder, doc);
            _cab.SetIsDMSLinked(doc, 1);
            Assert.Equal(1, _cab.GetIsDMSLinked(doc));
            Assert.Equal(arch, _cab.GetArchiveIdByDocumentID(doc));
            Assert.Equal("\\" + _p + "\\L", _cab.GetDocumentFolderPath(doc));
            // Moving the archive to the bin breaks the lookup, which falls back to 0.
            _cab.DeleteArcive(arch, User);
            Assert.Equal(0, _cab.GetArchiveIdByDocumentID(doc));
        }
    }
}
