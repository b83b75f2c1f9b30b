/*
 * Integration tests for archiving orders. Places, documents, envelopes and boxes are built under a
 * unique ten-character tag, and orders are driven through insert, update, status change, detail
 * lines, shelving, transaction trace and delete. Attaching an envelope through a detail line takes
 * it off the list of envelopes awaiting archiving, and deleting the details puts it back.
 * vPutOrderBoxInShelve acts only on boxes listed in the order, and shelf 0 takes a box off its
 * shelf. The remaining tests cover search filters where null means any, and the order-number
 * check.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.WMS
{
    public class ArchivingOrdersTests
    {
        private readonly DAL.WMS.ArchivingOrders _orders = new DAL.WMS.ArchivingOrders();
        private readonly BLL.WMS.Boxes _boxes = new BLL.WMS.Boxes();
        /// <summary>
        /// Taking the first 10 hex digits keeps codes short while still differing between test
        /// instances.
        /// </summary>
        private readonly string _tag = "O" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static DataRow[] Rows(DataTable table) { return table.Rows.Cast<DataRow>().ToArray(); }
        private static int Id(DataRow row, string column = "ID") { return Convert.ToInt32(row[column]); }

        /// <summary>
        /// One insert creates count boxes in a single batch. They are read back by batch code to
        /// get their IDs, in the order returned.
        /// </summary>
        private int[] NewBoxes(int count)
        {
            _boxes.vBoxesInsert(_tag + "B", 1, _tag + "B", DateTime.Now, "tester", count);
            return Rows(_boxes.dtBoxesGet(-1, _tag + "B")).Select(r => Id(r)).ToArray();
        }

        private int NewOrder(string code, int status, DateTime date, string initiator)
        {
            return _orders.ArchivingOrdersInsert(code, date, initiator, "notes", status, 1, DateTime.Now);
        }

        [Fact]
        public void OrderIsFilledChangedArchivedTracedAndDeleted()
        {
            // The returned place IDs are used as follows below: index 0 as the order's place,
            // index 1 as the cabinet whose shelves are counted, index 2 as the shelf.
            int[] place = WareHouseTests.NewShelf(_tag);
            new DAL.WMS.Documents().vWAMDocumentsInsert(_tag + "D", 1, 3, DateTime.Now, "tester");
            int document = Id(new DAL.WMS.Documents().dtWAMDocumentsSearch(_tag + "D", null).Rows[0]);
            DAL.WMS.Envelops envelops = new DAL.WMS.Envelops();
            envelops.vEnvelopsInsert(_tag + "E", 1, _tag + "E", DateTime.Now, "tester", 1);
            int envelope = Id(envelops.dtEnvelopsGet(-1, _tag + "E").Rows[0]);
            int box = NewBoxes(1)[0];

            int id = NewOrder(_tag, 1, DateTime.Today, "alice");
            Assert.True(id > 0);
            Assert.Equal(_tag, _orders.dtWAMArchivingOrdersGet(id).Rows[0]["CODE"]);
            // The last argument moves the order to the created place, and bob replaces alice as
            // initiator.
            _orders.ArchivingOrdersUpdate(id, _tag, DateTime.Today, "bob", "changed", 2, place[0]);
            // The status change also records who made it, read back as STATUS_CHANGED_BY.
            _orders.UpdateOrderStatus(id, 3, "carol");
            DataRow order = _orders.dtWAMArchivingOrdersGet(id).Rows[0];
            Assert.Equal("bob", order["INITIATOR_USER"]);
            Assert.Equal(3, Convert.ToInt32(order["STATUS"]));
            Assert.Equal("carol", order["STATUS_CHANGED_BY"]);

            Assert.Contains(Rows(_orders.dtWAMEnvelopArchivingGetAll()), r => Id(r) == envelope);
            _orders.ArchivingOrdersDetailsInsert(id, document, envelope, null, "tester", DateTime.Now);
            // A detail line can carry a document without a box, or a box without a document. The
            // select returns the document line first.
            _orders.ArchivingOrdersDetailsInsert(id, null, envelope, box, "tester", DateTime.Now);
            DataRow[] details = Rows(_orders.ArchivingOrdersDetailsSelect(id));
            // The "as string" cast turns DBNull into null, so the box-only line compares equal to
            // null.
            Assert.Equal(new[] { _tag + "D", null }, details.Select(r => r["DOCUMENT_CODE"] as string));
            Assert.Equal(_tag + "B", details[1]["BOX_CODE"]);
            // After it is attached to an order, the envelope drops out of the awaiting-archive
            // list.
            Assert.DoesNotContain(Rows(_orders.dtWAMEnvelopArchivingGetAll()), r => Id(r) == envelope);

            _orders.vPutOrderBoxInShelve("dave", id, box, place[2]);
            DataRow placed = Rows(_orders.dtArchivingOrderOrderBoxs(id)).Single();
            Assert.Equal(place[2], Id(placed, "SHELF_ID"));
            Assert.Equal("dave", placed["ARCHIVED_BY"]);

            _orders.ArchivingOrderTransactionInsert(id, "erin", 5, DateTime.Now);
            DataRow trace = Rows(_orders.ArchivingOrderTransactionsSelect(id)).Single();
            Assert.Equal(5, Convert.ToInt32(trace["ACTION"]));
            Assert.Equal("erin", trace["CREATED_BY"]);

            // Deleting the details puts the envelope back on the awaiting-archive list, as the
            // next assertion expects.
            _orders.ArchivingOrdersDetailsDelete(id);
            Assert.Empty(_orders.ArchivingOrdersDetailsSelect(id).Rows);
            Assert.Contains(Rows(_orders.dtWAMEnvelopArchivingGetAll()), r => Id(r) == envelope);
            _orders.vWAMArchivingOrdersDelete(id);
            Assert.Empty(_orders.dtWAMArchivingOrdersGet(id).Rows);
        }

        [Fact]
        public void SearchFiltersByStatusListCodeInitiatorAndDatesWithNullMeaningAny()
        {
            NewOrder(_tag + "-1", 1, new DateTime(2001, 1, 1), "alice");
            NewOrder(_tag + "-2", 2, new DateTime(2001, 2, 1), "bob");
            NewOrder(_tag + "-3", 3, new DateTime(2001, 3, 1), "alice");
            Func<DataTable, string[]> codes = t => Rows(t).Select(r => (string)r["CODE"]).ToArray();

            // A null status list, an empty array and an empty initiator all mean no filter, so the
            // tag alone finds all three orders.
            Assert.Equal(3, _orders.dtWAMArchivingOrdersGetAll(null, null, null, null, _tag).Rows.Count);
            Assert.Equal(3, _orders.dtWAMArchivingOrdersGetAll(new int[0], null, null, "", _tag).Rows.Count);
            Assert.Equal(new[] { _tag + "-1", _tag + "-3" }, codes(_orders.dtWAMArchivingOrdersGetAll(new[] { 1, 3 }, null, null, null, _tag)));
            Assert.Equal(new[] { _tag + "-2" }, codes(_orders.dtWAMArchivingOrdersGetAll(new[] { 2 }, null, null, null, _tag)));
            // The range January 15 to March 15 keeps the February 1 and March 1 orders and drops
            // the January 1 order.
            Assert.Equal(new[] { _tag + "-2", _tag + "-3" },
                codes(_orders.dtWAMArchivingOrdersGetAll(null, new DateTime(2001, 1, 15), new DateTime(2001, 3, 15), null, _tag)));
            // With only an end date of January 15 and initiator alice, the March order is out,
            // leaving only -1.
            Assert.Equal(new[] { _tag + "-1" }, codes(_orders.dtWAMArchivingOrdersGetAll(null, null, new DateTime(2001, 1, 15), "alice", _tag)));
        }

        [Fact]
        public void OrderNumberCheckCountsOtherOrdersWithTheNumber()
        {
            int first = NewOrder(_tag, 1, DateTime.Today, "alice");
            // The count leaves out the given ID. Null leaves out nothing (1). The first order's
            // own ID leaves it out (0). After a second order with the same code, leaving out the
            // second still counts the first (1).
            Assert.Equal(1, _orders.nCheckOnOrderNO(null, _tag));
            Assert.Equal(0, _orders.nCheckOnOrderNO(first, _tag));
            int second = NewOrder(_tag, 1, DateTime.Today, "alice");
            Assert.Equal(1, _orders.nCheckOnOrderNO(second, _tag));
            Assert.Equal(0, _orders.nCheckOnOrderNO(null, _tag + "X"));
        }

        [Fact]
        public void OnlyTheOrdersBoxGoesOnTheShelfAndShowsInItsContents()
        {
            int[] place = WareHouseTests.NewShelf(_tag);
            int[] boxes = NewBoxes(2);
            int id = NewOrder(_tag, 1, DateTime.Today, "alice");
            _orders.ArchivingOrdersDetailsInsert(id, null, null, boxes[0], "tester", DateTime.Now);
            DAL.WMS.WareHouse wh = new DAL.WMS.WareHouse();
            // Reads BOXES_COUNT from the first shelf row of the cabinet.
            Func<int> onShelf = () => Convert.ToInt32(wh.dtWAMCABShelvesGetByCAbinetID(place[1]).Rows[0]["BOXES_COUNT"]);

            _orders.vPutOrderBoxInShelve("tester", id, boxes[0], place[2]);
            // boxes[1] is not on the order, so this call adds nothing and the count stays at 1.
            _orders.vPutOrderBoxInShelve("tester", id, boxes[1], place[2]);   // not the order's box
            Assert.Equal(1, onShelf());
            // Adds a capacity of 4 for the shelf. The capacity view reports it as BOXES_ALLOWED
            // next to the current count of 1.
            wh.vWAMShelfCapacityInsert(place[1], place[2], 1, 4, DateTime.Now, "tester");
            DataRow capacity = wh.dtCABShelvesCapacity(place[1]).Rows[0];
            Assert.Equal(1, Convert.ToInt32(capacity["BOXES_COUNT"]));
            Assert.Equal(4, Convert.ToInt32(capacity["BOXES_ALLOWED"]));
            // Called with 0, the list still includes the box this order shelved.
            Assert.Contains(Rows(_orders.dtArchivingOrderOrderBoxs(0)), r => Id(r, "BOX_ID") == boxes[0]);

            // Shelf 0 takes the box off: the shelf count drops to 0 and the box's SHELF_ID becomes
            // DBNull.
            _orders.vPutOrderBoxInShelve("tester", id, boxes[0], 0);   // off the shelf
            Assert.Equal(0, onShelf());
            Assert.Equal(DBNull.Value, _orders.dtArchivingOrderOrderBoxs(id).Rows[0]["SHELF_ID"]);
        }
    }
}
