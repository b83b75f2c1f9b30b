/*
 * Tests the delivery data layer. A delivery is inserted, found through search, updated, listed and
 * deleted. Search filters by order, recipient, warehouse and status, with null meaning any. Insert
 * returns no ID, so the tests find rows by a unique recipient tag.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.WMS
{
    public class DeliveryTests
    {
        private readonly DAL.WMS.Delivery _delivery = new DAL.WMS.Delivery();
        private readonly string _tag = "R" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static DataRow[] Rows(DataTable table) { return table.Rows.Cast<DataRow>().ToArray(); }

        [Fact]
        public void DeliveryIsAddedFoundChangedAndDeleted()
        {
            _delivery.vWAMDeliveryInsert(11, _tag, 3, 1);
            // Single works here because the GUID-based tag matches only this test's delivery.
            int id = Convert.ToInt32(Rows(_delivery.dtWAMDeliverySearch(null, _tag, null, null)).Single()["ID"]);
            _delivery.vWAMDeliveryUpdate(id, 12, _tag + " office", 4, 2);
            DataRow changed = _delivery.dtWAMDeliveryGet(id).Rows[0];
            Assert.Equal(_tag + " office", changed["RECIPIENT"]);
            Assert.Equal(12, Convert.ToInt32(changed["ORDERID"]));
            // Read back as ORDERID 12 and STATUS 2, the first and last values passed to Update.
            Assert.Equal(2, Convert.ToInt32(changed["STATUS"]));
            Assert.Contains(Rows(_delivery.dtWAMDeliveryGetAll()), r => Convert.ToInt32(r["ID"]) == id);

            _delivery.vWAMDeliveryDelete(id);
            Assert.Empty(_delivery.dtWAMDeliveryGet(id).Rows);
        }

        [Fact]
        public void SearchFiltersByOrderRecipientWarehouseAndStatusWithNullMeaningAny()
        {
            _delivery.vWAMDeliveryInsert(21, _tag + "-a", 1, 1);
            _delivery.vWAMDeliveryInsert(22, _tag + "-b", 2, 1);
            _delivery.vWAMDeliveryInsert(21, _tag + "-c", 2, 2);
            // Searching by the tag returns the -a, -b and -c rows, so the recipient filter matches
            // a part of the value.
            Func<int?, int?, int?, string[]> find = (order, whs, status) =>
                Rows(_delivery.dtWAMDeliverySearch(order, _tag, whs, status)).Select(r => (string)r["RECIPIENT"]).ToArray();

            Assert.Equal(3, find(null, null, null).Length);
            Assert.Equal(new[] { _tag + "-a", _tag + "-c" }, find(21, null, null));
            Assert.Equal(new[] { _tag + "-b", _tag + "-c" }, find(null, 2, null));
            // Warehouse 2 keeps -b and -c; status 1 then drops -c.
            Assert.Equal(new[] { _tag + "-b" }, find(null, 2, 1));
            Assert.Equal(new[] { _tag + "-c" }, find(21, 2, 2));
            Assert.Single(Rows(_delivery.dtWAMDeliverySearch(null, _tag + "-b", null, null)));
            // Without a recipient filter other rows for order 21 may come back, so only recipients
            // that start with the tag are compared.
            Assert.Equal(new[] { _tag + "-a", _tag + "-c" }, Rows(_delivery.dtWAMDeliverySearch(21, null, null, null))
                .Select(r => Convert.ToString(r["RECIPIENT"])).Where(r => r.StartsWith(_tag)));
        }
    }
}
