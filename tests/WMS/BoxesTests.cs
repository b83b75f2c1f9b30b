/*
 * Tests box batches through the business layer, using the data layer for the number checks and the
 * drag list. vBoxesInsert creates count boxes under one batch code. With several boxes they get
 * -1, -2, … suffixes, while a single box keeps the bare code. Capacities are set either for one
 * box by ID or for every box of a batch with -1 and the batch code. Search filters by code, box
 * type and warehouse, where -1 or null means any. A box shelved through an archiving order is
 * found by that order's place and leaves the drag list.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.WMS
{
    public class BoxesTests
    {
        private readonly BLL.WMS.Boxes _boxes = new BLL.WMS.Boxes();
        private readonly DAL.WMS.Boxes _dal = new DAL.WMS.Boxes();
        private readonly string _batch = "B" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// The -1 ID means the batch code alone selects the rows.
        /// </summary>
        private DataRow[] Batch() { return _boxes.dtBoxesGet(-1, _batch).Rows.Cast<DataRow>().ToArray(); }

        [Fact]
        public void BatchOfBoxesIsAddedFoundChangedAndDeleted()
        {
            _boxes.vBoxesInsert(_batch, 7, _batch, DateTime.Now, "tester", 3);
            DataRow[] rows = Batch();
            // Three boxes get the batch code with -1, -2 and -3 appended, in that order.
            Assert.Equal(new[] { _batch + "-1", _batch + "-2", _batch + "-3" }, rows.Select(r => (string)r["CODE"]));

            int id = Convert.ToInt32(rows[1]["ID"]);
            // Only the middle box changes, and it keeps the batch code, so the batch delete below
            // still removes it.
            _boxes.vBoxesUpdate(id, _batch + "-X", 8, _batch);
            DataRow one = _boxes.dtBoxesGet(id, null).Rows[0];
            Assert.Equal(_batch + "-X", one["CODE"]);
            Assert.Equal(8, Convert.ToInt32(one["BOX_TYPE_ID"]));
            Assert.Contains(_boxes.dtBoxesGetAll().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == id);

            // The -1 ID plus the batch code deletes every box of the batch.
            _boxes.vBoxesDelete(-1, _batch);
            Assert.Empty(Batch());
        }

        [Fact]
        public void SearchFiltersByCodeAndBoxTypeWithMinusOneAndNullMeaningAny()
        {
            _boxes.vBoxesInsert(_batch, 1, _batch, DateTime.Now, "tester", 2);
            _boxes.vBoxesInsert(_batch + "T", 2, _batch, DateTime.Now, "tester", 1);

            // Both -1 and null mean any box type, so the two type-1 boxes and the one type-2 box
            // give 3.
            Assert.Equal(3, _boxes.dtBoxesSearch(_batch, -1, null).Rows.Count);
            Assert.Equal(3, _boxes.dtBoxesSearch(_batch, null, null).Rows.Count);
            Assert.Equal(2, _boxes.dtBoxesSearch(_batch, 1, null).Rows.Count);
            DataRow typeTwo = _boxes.dtBoxesSearch(_batch, 2, null).Rows.Cast<DataRow>().Single();
            Assert.Equal(_batch + "T", typeTwo["CODE"]);
            // No box matches int.MaxValue as the warehouse filter, so the result is empty.
            Assert.Empty(_boxes.dtBoxesSearch(_batch, 1, int.MaxValue).Rows);
        }

        [Fact]
        public void SingleBoxKeepsItsCodeAndTheChecksCountIt()
        {
            _boxes.vBoxesInsert(_batch, 1, _batch, DateTime.Now, "tester", 1);
            // With a count of 1 the box keeps the bare batch code.
            Assert.Equal(_batch, Batch().Single()["CODE"]);
            // The check matches the exact code: the bare code counts 1, and the suffixed form
            // counts 0.
            Assert.Equal(1, _dal.nCheckOnBoxNo(_batch));
            Assert.Equal(0, _dal.nCheckOnBoxNo(_batch + "-1"));

            _boxes.vBoxesInsert(_batch, 1, _batch, DateTime.Now, "tester", 2);
            // The two boxes added to the same batch bring it to 3 boxes.
            Assert.Equal(3, _dal.nCheckOnBoxBatch(_batch));
            Assert.Equal(0, _dal.nCheckOnBoxBatch(_batch + "none"));
            // New boxes appear in the drag list while they are not on a shelf.
            Assert.Contains(_dal.dtBoxesDragGetAll().Rows.Cast<DataRow>(), r => (string)r["BATCH_NO"] == _batch);
        }

        [Fact]
        public void CapacityGoesToEveryBoxOfTheBatchAndIsChangedAndDeleted()
        {
            _boxes.vBoxesInsert(_batch, 1, _batch, DateTime.Now, "tester", 2);
            DataRow[] boxes = Batch();
            int first = Convert.ToInt32(boxes[0]["ID"]), second = Convert.ToInt32(boxes[1]["ID"]);

            // The -1 ID with the batch code writes one capacity row per box, so the batch shows 2
            // rows.
            _boxes.vBoxesCapacityInsert(-1, _batch, 4, 10, DateTime.Now, "tester");
            Assert.Equal(2, _boxes.dtBoxesCapacityGet(-1, _batch).Rows.Count);
            DataRow capacity = _boxes.dtBoxesGetByBoxID(second).Rows.Cast<DataRow>().Single();
            int capacityId = Convert.ToInt32(capacity["ID"]);
            Assert.Equal(10, Convert.ToInt32(capacity["ENVELOPS_ALLOWED"]));

            // Update takes the capacity row ID and rewrites its type to 5 and its allowance to 20.
            _boxes.vBoxesCapacityUpdate(capacityId, second, 5, 20, DateTime.Now, "tester");
            DataRow changed = _boxes.dtBoxesCapacityGet(capacityId, null).Rows[0];
            Assert.Equal(20, Convert.ToInt32(changed["ENVELOPS_ALLOWED"]));
            Assert.Equal(5, Convert.ToInt32(changed["ENVELOP_TYPE_ID"]));

            // A box ID with a null batch adds a row to the first box only, which then has two
            // capacity rows.
            _boxes.vBoxesCapacityInsert(first, null, 6, 1, DateTime.Now, "tester");
            Assert.Equal(2, _boxes.dtBoxesGetByBoxID(first).Rows.Count);
            // A capacity ID with a null batch deletes one row. The -1 ID with the batch code below
            // deletes all rows of the batch.
            _boxes.vBoxesCapacityDelete(capacityId, null);
            Assert.Empty(_boxes.dtBoxesGetByBoxID(second).Rows);
            _boxes.vBoxesCapacityDelete(-1, _batch);
            Assert.Empty(_boxes.dtBoxesCapacityGet(-1, _batch).Rows);
        }

        [Fact]
        public void BoxPutOnAShelfByAnOrderIsFoundByItsWarehouseAndLeavesTheDragList()
        {
            // A second place lets the test show that searching by another warehouse does not
            // return the box.
            int[] place = WareHouseTests.NewShelf(_batch), other = WareHouseTests.NewShelf(_batch + "O");
            _boxes.vBoxesInsert(_batch, 1, _batch, DateTime.Now, "tester", 1);
            int id = Convert.ToInt32(Batch().Single()["ID"]);
            Assert.Contains(_boxes.dtBoxesDragGetAll().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == id);

            DAL.WMS.ArchivingOrders orders = new DAL.WMS.ArchivingOrders();
            int order = orders.ArchivingOrdersInsert(_batch, DateTime.Today, "tester", null, 1, place[0], DateTime.Now);
            orders.ArchivingOrdersDetailsInsert(order, null, null, id, "tester", DateTime.Now);
            // Shelving through the order is what links the box to place[0], which the search below
            // then matches.
            orders.vPutOrderBoxInShelve("tester", order, id, place[2]);

            DataRow found = _boxes.dtBoxesSearch(_batch, -1, place[0]).Rows.Cast<DataRow>().Single();
            Assert.Equal(id, Convert.ToInt32(found["ID"]));
            Assert.Empty(_boxes.dtBoxesSearch(_batch, -1, other[0]).Rows);
            // Once shelved, the box leaves the drag list.
            Assert.DoesNotContain(_boxes.dtBoxesDragGetAll().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == id);
        }
    }
}
