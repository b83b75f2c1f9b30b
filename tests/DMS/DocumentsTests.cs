/*
 * Tests the document layer: documents are created under a mail or an archive record, files are
 * attached, and the listing, version and path queries are read back. Attaching a file whose name
 * the document already has adds a new version of that attachment instead of a new serial. The
 * latest-file view therefore shows one row per serial, while the versioned view shows every file.
 * The second test checks that links not given to CreateWflDocument_UpdateTblDocumnet come back as
 * DBNull.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.DMS
{
    public class DocumentsTests
    {
        private readonly Mibera.WorkFlow.BLL.DMS.Documents _docs = new Mibera.WorkFlow.BLL.DMS.Documents();
        private readonly string _p = "d" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Flattens one column to strings so whole result sets can be compared with a single array
        /// assertion.
        /// </summary>
        private static string[] Names(DataTable t, string column) { return t.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray(); }

        [Fact]
        public void MailDocumentHasTwoAttachmentsAndAVersion()
        {
            long mailNo;
            Mibera.WorkFlow.BLL.DMS.Mail mail = new Mibera.WorkFlow.BLL.DMS.Mail();
            mail.AddMail(out mailNo, 1, "05/03/2025 10:00:00", _p, null, null, _p, null, null, null, "Mail", DateTime.Now.Year, 1);
            int doc = _docs.CreateDocument(_p + " letter", (int)mailNo, 1, null, 1);
            Assert.Equal(new[] { doc.ToString() }, Names(_docs.getDocuments(mailNo.ToString(), "1"), "DOCUMENT_ID"));
            Assert.Equal(mail.getMail(mailNo.ToString()).Rows[0]["SEGMENT_CODE"], _docs.GetMailSegmentUsingDocID(doc.ToString()).Rows[0]["SEGMENT_CODE"]);

            _docs.AddDocumentFiles("/files/" + _p + "/a1.pdf", _p + "a.pdf", "/web/", doc.ToString());
            _docs.AddDocumentFiles("/files/" + _p + "/b1.pdf", _p + "b.pdf", "/web/", doc.ToString());
            // Same file name as the first attachment, so this becomes version 2 of serial 1, not
            // serial 3.
            _docs.AddDocumentFiles("/files/" + _p + "/a2.pdf", _p + "a.pdf", "/web/", doc.ToString());

            DataTable last = _docs.getDocAttachments(doc);
            // getDocAttachments gives the newest version per serial, ordered by serial: a2 for
            // serial 1, b1 for serial 2.
            Assert.Equal(new[] { "/files/" + _p + "/a2.pdf", "/files/" + _p + "/b1.pdf" }, Names(last, "FILE_PATH"));
            Assert.Equal(new[] { "1", "2" }, Names(last, "SERIAL"));
            Assert.Equal("/web/" + _p + "b.pdf", last.Rows[1]["FILE_VPATH"]);
            // Ordered by serial, then version: serial 1 has versions 1 and 2, and serial 2 has
            // version 1.
            Assert.Equal(new[] { "1", "2", "1" }, Names(_docs.getDocAttachmentsWithVersions(doc), "VERSION_NO"));
            Assert.Equal("/files/" + _p + "/a1.pdf", _docs.sGetVersionPath(doc, 1, "1"));
            Assert.Equal("/files/" + _p + "/a2.pdf", _docs.sGetVersionPath(doc, 1, "2"));
            // A serial and version pair with no file gives an empty string, not null.
            Assert.Equal("", _docs.sGetVersionPath(doc, 2, "2"));

            int b = Convert.ToInt32(_docs.GetAttachementInfo(_p + "b.pdf").Rows.Cast<DataRow>().Single()["ID"]);
            _docs.updateAttachmentPAth(b, "/moved/b.pdf", "/web/moved/b.pdf");
            Assert.Equal("/moved/b.pdf", _docs.GetAttachementInfo(_p + "b.pdf").Rows[0]["FILE_PATH"]);

            // Deleting the document also removes its attachment rows from the versioned view.
            _docs.DeleteDocument(doc);
            Assert.Empty(_docs.getDocuments(mailNo.ToString(), "1").Rows);
            Assert.Empty(_docs.getDocAttachmentsWithVersions(doc).Rows);
        }

        [Fact]
        public void LinksLeftOutOfTheCallStayEmptyAndTheSourceNameGoesToTheLastFile()
        {
            Mibera.WorkFlow.DAL.DMS.Documents dal = new Mibera.WorkFlow.DAL.DMS.Documents();
            int archiveId = new Random().Next(100000, 900000);
            int doc = _docs.CreateWflDocument_UpdateTblDocumnet(_p, 1, archiveId, 77);
            DataRow row = _docs.getDocuments(archiveId).Rows.Cast<DataRow>().Single();
            Assert.Equal(doc, Convert.ToInt32(row["DOCUMENT_ID"]));
            Assert.Equal(77, Convert.ToInt32(row["TBL_DOC_ID"]));
            Assert.Equal(DBNull.Value, row["TRANS_ID"]);
            Assert.Equal(DBNull.Value, row["MAIL_NO"]);
            // A neighbouring archive ID finds nothing, so the lookup matches the ID exactly.
            Assert.Empty(_docs.getDocuments(archiveId + 1).Rows);

            _docs.AddDocumentFiles("/f/" + _p, _p + ".doc", "/v/", doc.ToString());
            // updateSourceName takes only the name, so it lands on the most recently added file,
            // here the .doc just attached.
            dal.updateSourceName(_p + " original.doc");
            Assert.Equal(_p + ".doc", dal.GetAttachementInfoBySourceName(_p + " original.doc").Rows.Cast<DataRow>().Single()["FILE_NAME"]);
        }
    }
}
