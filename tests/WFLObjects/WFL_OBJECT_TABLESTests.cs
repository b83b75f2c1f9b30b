/*
 * Tests for the object-table data layer. The field initializer inserts a fresh parent object for
 * each test instance. One test covers the insert, load, update, reset and delete cycle. The other
 * checks that Delete returns an explanatory message instead of deleting when a table still has
 * columns or an ID is already gone.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.WFLObjects;
using Xunit;

namespace Tests.WFLObjects
{
    public class WFL_OBJECT_TABLESTests
    {
        private readonly WFL_OBJECT_TABLES _tables = new WFL_OBJECT_TABLES();
        /// <summary>
        /// Runs once per Fact, because xUnit makes a new instance for each test.
        /// </summary>
        private readonly int _object = WFL_OBJECTSTests.NewObject("O" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void TableIsInsertedLoadedChangedResetAndDeleted()
        {
            int id = _tables.Insert(_object, "e", "hrs_employees", 1, 0, 0);
            int objId = 0, loaded = id;
            string alias = null, name = null;
            _tables.Load(ref objId, ref alias, ref name, ref loaded);
            Assert.Equal(new object[] { _object, "e", "hrs_employees", id }, new object[] { objId, alias, name, loaded });

            _tables.Update(_object, "m", "wfl_menus", 1, 1, id);
            // ResetFillObject works on the whole object, so FILL_OBJECT reads back 0 after the
            // update while IS_LOOK_UP keeps its 1.
            _tables.ResetFillObject(_object);
            DataRow row = _tables.LoadAll(_object).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "m", "wfl_menus", 0, 1 },
                new object[] { row["TABLE_ALIAS"], row["TABLE_NAME"], Convert.ToInt32(row["FILL_OBJECT"]), Convert.ToInt32(row["IS_LOOK_UP"]) });
            Assert.Contains(_tables.LoadAll(null).Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == id);

            Assert.Equal("", _tables.Delete(id));
            Assert.Empty(_tables.LoadAll(_object).Rows);
            new WFL_OBJECTS().Delete(_object);
        }

        [Fact]
        public void DeleteMessagesSayWhyNothingWasDeleted()
        {
            int table = _tables.Insert(_object, "e", "hrs_employees", 1, 0, 0);
            WFL_OBJECT_COLUMNS columns = new WFL_OBJECT_COLUMNS();
            int column = columns.Insert(table, _object, "n", "user_name", 0, 0, 0);

            // A table that still has a column is not deleted: the message mentions columns and the
            // row is still there.
            Assert.Contains("columns", _tables.Delete(table));
            Assert.Single(_tables.LoadAll(_object).Rows);
            Assert.Equal("", columns.Delete(column));
            // Deleting the same ID a second time returns "does not exist" instead of throwing.
            Assert.Contains("does not exist", columns.Delete(column));
            Assert.Equal("", _tables.Delete(table));
            Assert.Contains("does not exist", _tables.Delete(table));
            // A fresh code from NewCode is not the ID of any relation, so the relation Delete
            // reports it as missing.
            int relation = WFL_OBJECTSTests.NewCode();
            Assert.Contains("does not exist", new WFL_OBJECT_RELATIONS().Delete(relation));
            new WFL_OBJECTS().Delete(_object);
        }
    }
}
