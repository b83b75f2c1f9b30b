/*
 * Integration tests run DAL.WMS.Envelops against the live data store, one scenario per test,
 * asserting row counts and column values after each step. Each test first adds envelopes in bulk
 * under its own random batch code, and later steps act on the rows the earlier steps left, so
 * steps within a test must stay in order. The search test also calls WareHouseTests.NewShelf,
 * BLL.WMS.Boxes and DAL.WMS.ArchivingOrders to place an envelope in a box on a shelf.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.WMS
{
    public class EnvelopsTests
    {
        private readonly DAL.WMS.Envelops _env = new DAL.WMS.Envelops();
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own batch code: "E"
        /// plus ten hex digits, eleven characters in all.
        /// </summary>
        private readonly string _batch = "E" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private DataRow[] Batch() { return _env.dtEnvelopsGet(-1, _batch).Rows.Cast<DataRow>().ToArray(); }

        [Fact]
        public void BatchOfEnvelopesIsAddedCheckedChangedAndDeleted()
        {
            // A count of 3 yields three envelopes coded with suffixes -1, -2 and -3, returned in
            // that order.
            _env.vEnvelopsInsert(_batch, 7, _batch, DateTime.Now, "tester", 3);
            DataRow[] rows = Batch();
            Assert.Equal(new[] { _batch + "-1", _batch + "-2", _batch + "-3" }, rows.Select(r => (string)r["CODE"]));
            Assert.Equal(3, _env.nCheckOnEnvelopBatch(_batch));
            Assert.Equal(1, _env.nCheckOnEnvelopNo(_batch + "-2"));
            // Only the suffixed codes exist, so the bare batch code counts as zero envelopes.
            Assert.Equal(0, _env.nCheckOnEnvelopNo(_batch));

            // rows[1] is the "-2" envelope, given the order asserted above.
            int id = Convert.ToInt32(rows[1]["ID"]);
            _env.vEnvelopsUpdate(id, _batch + "-X", 8, _batch, DateTime.Now, "tester");
            // Passing a real id with a null batch reads that one envelope.
            DataRow one = _env.dtEnvelopsGet(id, null).Rows[0];
            Assert.Equal(_batch + "-X", one["CODE"]);
            Assert.Equal(8, Convert.ToInt32(one["ENVELOP_TYPE_ID"]));
            Assert.Contains(_env.dtEnvelopsGetAll().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == id);

            // Deleting by id removes one of three, leaving two; deleting by -1 plus the batch then
            // removes the rest.
            _env.vEnvelopsDelete(id, null);
            Assert.Equal(2, Batch().Length);
            _env.vEnvelopsDelete(-1, _batch);
            Assert.Empty(Batch());
            Assert.Equal(0, _env.nCheckOnEnvelopBatch(_batch));
        }

        [Fact]
        public void CapacityGoesToEveryEnvelopeOfTheBatchAndIsReadBothWays()
        {
            _env.vEnvelopsInsert(_batch, 1, _batch, DateTime.Now, "tester", 2);
            int first = Convert.ToInt32(Batch()[0]["ID"]), second = Convert.ToInt32(Batch()[1]["ID"]);

            // With -1 and the batch code, one capacity row goes to each of the two envelopes; the
            // next line adds a second row to the first envelope only. That gives 3 for the batch,
            // 2 for first and 1 for second.
            _env.vEnvelopsCapacityInsert(-1, _batch, 4, 10, DateTime.Now, "tester");
            _env.vEnvelopsCapacityInsert(first, null, 5, 20, DateTime.Now, "tester");
            Assert.Equal(3, _env.dtEnvelopsCapacityGetByEnvelopID(-1, _batch).Rows.Count);
            Assert.Equal(2, _env.dtEnvelopsCapacityGetByEnvelopID(first, null).Rows.Count);
            DataRow capacity = _env.dtEnvelopsGetCapcityByEnvID(second).Rows.Cast<DataRow>().Single();
            int capacityId = Convert.ToInt32(capacity["ID"]);

            // The envelope id is passed again with the new paper type 6 and allowance 30.
            _env.vEnvelopsCapacityUpdate(capacityId, second, 6, 30, DateTime.Now, "tester");
            DataRow changed = _env.dtEnvelopsCapacityGet(capacityId).Rows[0];
            Assert.Equal(30, Convert.ToInt32(changed["PAPERS_ALLOWED"]));
            Assert.Equal(6, Convert.ToInt32(changed["PAPER_TYPE_ID"]));

            // Deleting by capacity id clears the second envelope; deleting by -1 and batch clears
            // those left on the first.
            _env.vEnvelopsCapacityDelete(capacityId, null);
            Assert.Empty(_env.dtEnvelopsGetCapcityByEnvID(second).Rows);
            _env.vEnvelopsCapacityDelete(-1, _batch);
            Assert.Empty(_env.dtEnvelopsCapacityGetByEnvelopID(-1, _batch).Rows);
        }

        [Fact]
        public void SearchFiltersByTypeBoxAndWarehouseWithMinusOneAndNullMeaningAny()
        {
            _env.vEnvelopsInsert(_batch, 1, _batch, DateTime.Now, "tester", 2);
            _env.vEnvelopsInsert(_batch + "T", 2, _batch, DateTime.Now, "tester", 1);
            // Type -1, a null box and an empty box code all mean any: 2 envelopes of type 1 plus 1
            // of type 2 gives 3.
            Assert.Equal(3, _env.dtEnvelopsSearch(_batch, -1, null, null).Rows.Count);
            Assert.Equal(3, _env.dtEnvelopsSearch(_batch, null, null, "").Rows.Count);
            Assert.Equal(2, _env.dtEnvelopsSearch(_batch, 1, null, null).Rows.Count);
            // The single envelope made with a count of 1 keeps its code without a suffix.
            Assert.Equal(_batch + "T", _env.dtEnvelopsSearch(_batch, 2, null, null).Rows[0]["CODE"]);

            // The first envelope goes into a box of an order, and the box onto a shelf of a warehouse.
            int[] place = WareHouseTests.NewShelf(_batch);
            int envelope = Convert.ToInt32(Batch()[0]["ID"]);
            new BLL.WMS.Boxes().vBoxesInsert(_batch + "B", 1, _batch + "B", DateTime.Now, "tester", 1);
            int box = Convert.ToInt32(new BLL.WMS.Boxes().dtBoxesGet(-1, _batch + "B").Rows[0]["ID"]);
            DAL.WMS.ArchivingOrders orders = new DAL.WMS.ArchivingOrders();
            // The order insert returns the new order id; place[0] is the warehouse.
            int order = orders.ArchivingOrdersInsert(_batch, DateTime.Today, "tester", null, 1, place[0], DateTime.Now);
            orders.ArchivingOrdersDetailsInsert(order, null, envelope, box, "tester", DateTime.Now);
            // place[2] is the shelf, so the envelope now sits in a box on a shelf of place[0].
            orders.vPutOrderBoxInShelve("tester", order, box, place[2]);

            DataRow inBox = _env.dtEnvelopsSearch(_batch, -1, null, _batch + "B").Rows.Cast<DataRow>().Single();
            Assert.Equal(envelope, Convert.ToInt32(inBox["ID"]));
            Assert.Equal(envelope, Convert.ToInt32(_env.dtEnvelopsSearch(null, -1, place[0], null).Rows[0]["ID"]));
            // An id of int.MaxValue is expected to match no warehouse, so the result is empty.
            Assert.Empty(_env.dtEnvelopsSearch(_batch, -1, int.MaxValue, null).Rows);
            Assert.Equal(place[0], Convert.ToInt32(_env.dtGetAllRelatedWHWithBatch(_batch).Rows.Cast<DataRow>().Single()["ID"]));
        }
    }
}
