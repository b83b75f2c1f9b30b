/*
 * Integration tests run DAL.WMS.WareHouse against the live data store, each tagging its rows with
 * a fresh random code. They add, find, change and delete warehouses, cabinets, shelves and shelf
 * capacities, checking each step through the matching read calls. NewShelf builds a warehouse,
 * cabinet and shelf chain that both these tests and the envelope tests start from. Steps inside a
 * test depend on rows made by earlier steps.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.WMS
{
    public class WareHouseTests
    {
        private readonly DAL.WMS.WareHouse _wh = new DAL.WMS.WareHouse();
        private readonly string _tag = "W" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static DataRow[] Rows(DataTable table) { return table.Rows.Cast<DataRow>().ToArray(); }

        // A new warehouse with one cabinet holding one shelf: { warehouse, cabinet, shelf } ids.
        internal static int[] NewShelf(string tag)
        {
            DAL.WMS.WareHouse wh = new DAL.WMS.WareHouse();
            wh.vWarehousesInsert(tag, tag, 1, "street", 2, 5, 100, DateTime.Now, "tester");
            // The tag is random, so the first search row is the warehouse just added.
            int warehouse = Convert.ToInt32(wh.dtWarehousesSearch(tag, null, null, null).Rows[0]["ID"]);
            // The insert returns the new cabinet's id, which the tests below rely on being
            // positive.
            int cabinet = wh.nWHSCabinetsInsert(0, tag, warehouse, 4, 3, 1, DateTime.Now, "tester");
            wh.vWAMCABShelvesInsert(cabinet, tag + "-S1", DateTime.Now, "tester");
            int shelf = Convert.ToInt32(wh.dtWAMCABShelvesGetByCAbinetID(cabinet).Rows[0]["ID"]);
            return new[] { warehouse, cabinet, shelf };
        }

        [Fact]
        public void WarehouseIsAddedFoundChangedCheckedAndDeleted()
        {
            _wh.vWarehousesInsert(_tag, "Store " + _tag, 7, "Main road", 3, 9, 250, DateTime.Now, "tester");
            DataRow found = Rows(_wh.dtWarehousesSearch(_tag, null, null, null)).Single();
            int id = Convert.ToInt32(found["ID"]);
            Assert.Equal(250, Convert.ToInt32(found["AREA_METER"]));
            // The check counts warehouses with exactly this code: 1 for the tag, 0 for the tag
            // plus "X".
            Assert.Equal(1, _wh.nCheckOnWHNo(_tag));
            Assert.Equal(0, _wh.nCheckOnWHNo(_tag + "X"));

            _wh.vWarehousesUpdate(id, _tag, "Moved " + _tag, 8, "Side road", 4, 10, 300, DateTime.Now, "editor");
            DataRow changed = _wh.dtWarehousesGet(id).Rows[0];
            Assert.Equal("Moved " + _tag, changed["NAME"]);
            Assert.Equal(4, Convert.ToInt32(changed["NUMBER_OF_SECTIONS"]));
            Assert.Equal("editor", changed["MODIFIED_BY"]);
            Assert.Contains(Rows(_wh.dtWarehousesGetAll()), r => Convert.ToInt32(r["ID"]) == id);

            _wh.vWarehousesDelete(id);
            Assert.Empty(_wh.dtWarehousesGet(id).Rows);
        }

        [Fact]
        public void WarehouseSearchFiltersWithNullMeaningAny()
        {
            _wh.vWarehousesInsert(_tag + "A", _tag + " alpha", 1, "North " + _tag, 2, 5, 100, DateTime.Now, "tester");
            _wh.vWarehousesInsert(_tag + "B", _tag + " beta", 2, "South " + _tag, 3, 5, 200, DateTime.Now, "tester");

            // Both codes only start with the tag yet both match, so the code filter is not an
            // exact match.
            Assert.Equal(2, _wh.dtWarehousesSearch(_tag, null, null, null).Rows.Count);
            Assert.Equal(_tag + "B", Rows(_wh.dtWarehousesSearch(_tag, 2, null, null)).Single()["CODE"]);
            Assert.Equal(_tag + "A", Rows(_wh.dtWarehousesSearch(null, null, "North " + _tag, null)).Single()["CODE"]);
            // The fourth filter is the section count: only the B warehouse was given 3.
            Assert.Equal(_tag + "B", Rows(_wh.dtWarehousesSearch(_tag, null, null, 3)).Single()["CODE"]);
            Assert.Empty(_wh.dtWarehousesSearch(_tag, 3, null, null).Rows);
        }

        [Fact]
        public void CabinetsAndShelvesAreAddedChangedAndDeleted()
        {
            int[] place = NewShelf(_tag);
            int warehouse = place[0], cabinet = place[1];
            Assert.True(cabinet > 0);
            Assert.Equal(_tag, Rows(_wh.dtWHSCabinetGetWHS_ID(warehouse)).Single()["CODE"]);

            _wh.vWHSCabinetsUpdate(_tag, warehouse, 6, 7, 2);   // found by its code
            DataRow changed = _wh.dtWHSCabinetsGet(cabinet).Rows[0];
            Assert.Equal(6, Convert.ToInt32(changed["NO_OF_ROWS"]));
            Assert.Equal(2, Convert.ToInt32(changed["WHS_SECTION"]));
            Assert.Contains(Rows(_wh.dtWHSCabinetsGetALL()), r => Convert.ToInt32(r["ID"]) == cabinet);

            _wh.vWAMCABShelvesInsert(cabinet, _tag + "-S2", DateTime.Now, "tester");
            DataRow[] shelves = Rows(_wh.dtWAMCABShelvesGetByCAbinetID(cabinet));
            // Shelves come back in insert order, so shelves[1] is S2.
            Assert.Equal(new[] { _tag + "-S1", _tag + "-S2" }, shelves.Select(r => (string)r["CODE"]));
            int second = Convert.ToInt32(shelves[1]["ID"]);
            _wh.vWAMCABShelvesUpdate(second, cabinet, _tag + "-S9", DateTime.Now, "tester");
            Assert.Equal(_tag + "-S9", _wh.dtWAMCABShelvesGet(second).Rows[0]["CODE"]);
            Assert.Contains(Rows(_wh.dtWAMCABShelvesGetALL()), r => Convert.ToInt32(r["ID"]) == second);

            // The teardown order is one shelf by id, then the cabinet's remaining shelves, then
            // the cabinet itself.
            _wh.vWAMCABShelvesDelete(second);
            Assert.Single(Rows(_wh.dtWAMCABShelvesGetByCAbinetID(cabinet)));
            _wh.vWAMCABShelvesDeleteByCabenitID(cabinet);
            Assert.Empty(_wh.dtWAMCABShelvesGetByCAbinetID(cabinet).Rows);
            _wh.vWHSCabinetsDelete(cabinet);
            Assert.Empty(_wh.dtWHSCabinetsGet(cabinet).Rows);
        }

        [Fact]
        public void ShelfCapacityWithOrWithoutAShelfShowsInTheCabinetsShelves()
        {
            int[] place = NewShelf(_tag);
            int cabinet = place[1], shelf = place[2];
            _wh.vWAMCABShelvesInsert(cabinet, _tag + "-S2", DateTime.Now, "tester");

            _wh.vWAMShelfCapacityInsert(cabinet, shelf, 1, 10, DateTime.Now, "tester");
            _wh.vWAMShelfCapacityInsert(cabinet, null, 2, 5, DateTime.Now, "tester");   // for every shelf
            // The capacity with no shelf appears on both shelves, and S1 also has its own, which
            // gives 3 rows. ID holds the shelf id and CAPACITY_ID the capacity id.
            DataRow[] withCapacity = Rows(_wh.dtCABShelvesCapacity(cabinet));
            Assert.Equal(3, withCapacity.Length);
            DataRow own = withCapacity.Single(r => Convert.ToInt32(r["ID"]) == shelf && Convert.ToInt32(r["BOX_TYPE_ID"]) == 1);
            Assert.Equal(10, Convert.ToInt32(own["BOXES_ALLOWED"]));
            // Capacity rows add no shelves; the cabinet still has just two.
            Assert.Equal(2, _wh.dtWAMCABShelvesGetByCAbinetID(cabinet).Rows.Count);

            int capacity = Convert.ToInt32(own["CAPACITY_ID"]);
            // The argument order is capacity id, cabinet, shelf, new box type 3, then 12 boxes
            // allowed.
            _wh.vWAMShelfCapacityUpdate(capacity, cabinet, shelf, 3, 12);
            DataRow changed = _wh.dtWAMShelfCapacityGet(capacity).Rows[0];
            Assert.Equal(12, Convert.ToInt32(changed["BOXES_ALLOWED"]));
            Assert.Equal(3, Convert.ToInt32(changed["BOX_TYPE_ID"]));

            _wh.vWAMShelfCapacityDelete(capacity);
            Assert.Empty(_wh.dtWAMShelfCapacityGet(capacity).Rows);
            // Only the two rows from the shared capacity remain, one per shelf.
            Assert.Equal(2, _wh.dtCABShelvesCapacity(cabinet).Rows.Count);
            // After every capacity of the cabinet is removed, its shelves still come back, each
            // with an empty CAPACITY_ID.
            _wh.vWAMShelfCapacityDeleteDetails(cabinet);
            Assert.True(Rows(_wh.dtCABShelvesCapacity(cabinet)).All(r => r["CAPACITY_ID"] == DBNull.Value));
        }
    }
}
