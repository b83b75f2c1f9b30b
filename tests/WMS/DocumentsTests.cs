/*
 * Tests the document data layer. Documents are added, changed, given a status history, linked to
 * an archive ID, searched and deleted. The second test builds an envelope, a box and an archiving
 * order so the queries can be checked for finding a document's envelope and box and for leaving
 * out documents already on an order. The last test runs six failing calls through
 * Sessions.LeftByFailures and expects it to return 1.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.WMS
{
    public class DocumentsTests
    {
        private readonly DAL.WMS.Documents _docs = new DAL.WMS.Documents();
        private readonly string _tag = "P" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static DataRow[] Rows(DataTable table) { return table.Rows.Cast<DataRow>().ToArray(); }

        /// <summary>
        /// Insert returns no ID, so the new row is found by its unique code.
        /// </summary>
        private int NewDocument(string code, int paperType)
        {
            _docs.vWAMDocumentsInsert(code, paperType, 4, DateTime.Now, "tester");
            return Convert.ToInt32(Rows(_docs.dtWAMDocumentsSearch(code, null)).Single()["ID"]);
        }

        [Fact]
        public void DocumentIsAddedChangedTracedLinkedAndDeleted()
        {
            int id = NewDocument(_tag, 1);
            _docs.vWAMDocumentsUpdate(id, _tag + "X", 2, 9);
            DataRow changed = _docs.dtWAMDocumentsGet(id).Rows[0];
            Assert.Equal(_tag + "X", changed["CODE"]);
            // NO_OF_PAPERS reads back 9, the last value passed to Update.
            Assert.Equal(9, Convert.ToInt32(changed["NO_OF_PAPERS"]));

            _docs.vWAMInsertDocumentTransaction(id, 1, DateTime.Now.AddMinutes(-1), "alice", "received");
            _docs.vWAMInsertDocumentTransaction(id, 2, DateTime.Now, "bob", "");
            DataRow[] history = Rows(_docs.dtGetDocumentHistory(id));
            // The history lists the two transactions with status 1 first, then status 2.
            Assert.Equal(new[] { 1, 2 }, history.Select(r => Convert.ToInt32(r["DOCUMENT_STATUS"])));
            Assert.Equal("received", history[0]["COMMENTS"]);

            // The number passed in is stored as the document's ARCHIVE_ID.
            _docs.vLinkWithDMS(id, 4242);
            Assert.Equal(4242, Convert.ToInt32(_docs.dtWAMDocumentsGet(id).Rows[0]["ARCHIVE_ID"]));

            _docs.vWAMDocumentsDelete(id);
            Assert.Empty(_docs.dtWAMDocumentsGet(id).Rows);
        }

        [Fact]
        public void SearchesFilterWithNullMeaningAnyAndFindTheEnvelopeAndBoxOfADocument()
        {
            int inEnvelope = NewDocument(_tag + "-1", 1), loose = NewDocument(_tag + "-2", 2);
            // The tag finds both the -1 and the -2 documents, so the code is matched on a part of
            // its value; null means any paper type.
            Assert.Equal(2, _docs.dtWAMDocumentsSearch(_tag, null).Rows.Count);
            // Paper type 2 keeps only the loose document.
            Assert.Equal(loose, Convert.ToInt32(Rows(_docs.dtWAMDocumentsSearch(_tag, 2)).Single()["ID"]));

            DAL.WMS.Envelops envelops = new DAL.WMS.Envelops();
            envelops.vEnvelopsInsert(_tag + "E", 5, _tag + "E", DateTime.Now, "tester", 1);
            int envelope = Convert.ToInt32(envelops.dtEnvelopsGet(-1, _tag + "E").Rows[0]["ID"]);
            new BLL.WMS.Boxes().vBoxesInsert(_tag + "B", 1, _tag + "B", DateTime.Now, "tester", 1);
            int box = Convert.ToInt32(new BLL.WMS.Boxes().dtBoxesGet(-1, _tag + "B").Rows[0]["ID"]);
            DAL.WMS.ArchivingOrders orders = new DAL.WMS.ArchivingOrders();
            int order = orders.ArchivingOrdersInsert(_tag, DateTime.Today, "tester", null, 1, 1, DateTime.Now);
            orders.ArchivingOrdersDetailsInsert(order, inEnvelope, envelope, null, "tester", DateTime.Now);
            orders.ArchivingOrdersDetailsInsert(order, null, envelope, box, "tester", DateTime.Now);

            Assert.Equal(2, _docs.dtWAMGetDocuments(null, null, null, _tag).Rows.Count);
            // The envelope code finds only the document inside it. BOX_NO comes from the other
            // detail line, which pairs the same envelope with the box.
            DataRow found = Rows(_docs.dtWAMGetDocuments(null, _tag + "E", null, null)).Single();
            Assert.Equal(inEnvelope, Convert.ToInt32(found["ID"]));
            Assert.Equal(_tag + "B", found["BOX_NO"]);
            Assert.Equal(inEnvelope, Convert.ToInt32(Rows(_docs.dtWAMGetDocuments(5, null, _tag + "B", _tag)).Single()["ID"]));
            // The envelope was inserted with 5 as its second value: 5 finds the document and 6
            // finds nothing.
            Assert.Empty(_docs.dtWAMGetDocuments(6, null, null, _tag).Rows);

            // true leaves out documents that are on an order: inEnvelope is dropped, while loose
            // stays.
            Func<bool, int[]> all = notUsed => Rows(_docs.dtWAMDocumentsGetAll(notUsed)).Select(r => Convert.ToInt32(r["ID"])).ToArray();
            Assert.Contains(inEnvelope, all(false));
            Assert.DoesNotContain(inEnvelope, all(true));
            Assert.Contains(loose, all(true));
        }

        [Fact]
        public void DocumentNumberCheckCountsOtherDocumentsWithTheNumber()
        {
            int first = NewDocument(_tag, 1);
            Assert.Equal(1, _docs.nCheckOnDocumentNO(null, _tag));
            Assert.Equal(0, _docs.nCheckOnDocumentNO(first, _tag));
            Assert.Equal(0, _docs.nCheckOnDocumentNO(null, _tag + "X"));
        }

        [Fact]
        public void FailedCallsCloseTheirConnection()
        {
            // The six calls cover insert, update, delete, transaction, archive link and number
            // check, each on a new Documents instance.
            Assert.Equal(1, Sessions.LeftByFailures(
                () => new DAL.WMS.Documents().vWAMDocumentsInsert(_tag, 1, 4, DateTime.Now, "tester"),
                () => new DAL.WMS.Documents().vWAMDocumentsUpdate(1, _tag, 1, 4),
                () => new DAL.WMS.Documents().vWAMDocumentsDelete(1),
                () => new DAL.WMS.Documents().vWAMInsertDocumentTransaction(1, 1, DateTime.Now, "tester", ""),
                () => new DAL.WMS.Documents().vLinkWithDMS(1, 4242),
                () => new DAL.WMS.Documents().nCheckOnDocumentNO(null, _tag)));
        }
    }
}
