/*
 * Integration test for the object-column data layer. It creates an object and a table to hang a
 * column on, then checks Load, Update, the two flag resets, lookup by object name, filtered
 * LoadAll and Delete. It finishes by removing the object with DeleteAllEntries.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.WFLObjects;
using Xunit;

namespace Tests.WFLObjects
{
    public class WFL_OBJECT_COLUMNSTests
    {
        [Fact]
        public void ColumnIsInsertedLoadedChangedResetFoundByObjectNameAndDeleted()
        {
            string name = "O" + Guid.NewGuid().ToString("N");
            int obj = WFL_OBJECTSTests.NewObject(name);
            int table = new WFL_OBJECT_TABLES().Insert(obj, "e", "hrs_employees", 1, 0, 0);
            WFL_OBJECT_COLUMNS columns = new WFL_OBJECT_COLUMNS();
            int id = columns.Insert(table, obj, "who", "user_name", 0, 1, 0);
            // Load reads the column selected by the ID in loaded. The other values start at 0, -1
            // or null so each assertion shows Load overwrote them.
            int tbl = 0, objId = 0, loaded = id, primary = -1, createdBy = -1;
            string alias = null, column = null;
            columns.Load(ref tbl, ref objId, ref alias, ref column, ref loaded, ref primary, ref createdBy);
            Assert.Equal(new object[] { table, obj, "who", "user_name", id, 1, 0 },
                new object[] { tbl, objId, alias, column, loaded, primary, createdBy });

            columns.Update(table, obj, "by", "created_by", id, 0, 1);
            columns.Load(ref tbl, ref objId, ref alias, ref column, ref loaded, ref primary, ref createdBy);
            Assert.Equal(new object[] { "by", "created_by", 0, 1 }, new object[] { alias, column, primary, createdBy });
            // Both flags are set to 1 first, so the two resets below have something to clear.
            columns.Update(table, obj, "by", "created_by", id, 1, 1);
            // Both resets take the object ID, not the column ID, and clear the flag on the
            // object's columns.
            columns.ResetIsPrimary(obj);
            columns.ResetCreatedByFLag(obj);
            columns.Load(ref tbl, ref objId, ref alias, ref column, ref loaded, ref primary, ref createdBy);
            Assert.Equal(new[] { 0, 0 }, new[] { primary, createdBy });

            DataRow byName = columns.LoadByName(name).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { id, "hrs_employees" }, new object[] { Convert.ToInt32(byName["ID"]), byName["TABLE_NAME"] });
            // A null argument removes that filter. With the real table but obj + 1 nothing
            // matches, because both filters apply together.
            Assert.Single(columns.LoadAll(table, null).Rows);
            Assert.Single(columns.LoadAll(null, obj).Rows);
            Assert.Empty(columns.LoadAll(table, obj + 1).Rows);

            Assert.Equal("", columns.Delete(id));
            Assert.Empty(columns.LoadAll(null, obj).Rows);
            new WFL_OBJECTS().DeleteAllEntries(obj);
        }
    }
}
