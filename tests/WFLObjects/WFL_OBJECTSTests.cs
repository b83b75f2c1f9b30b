/*
 * Integration tests for the workflow-object data layer, run against a live database. Each test
 * creates rows under a fresh GUID-based name, then exercises insert, load, update, lookup and
 * delete, and asserts what the database returns. NewObject is shared with the other tests of this
 * folder, which hang tables, columns and relations on an object it creates. Most tests end by
 * removing their object with Delete or DeleteAllEntries.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.WFLObjects;
using Xunit;

namespace Tests.WFLObjects
{
    public class WFL_OBJECTSTests
    {
        /// <summary>
        /// Passed as the modification date on insert; the first Load expects this exact value back
        /// before any update is made.
        /// </summary>
        private static readonly DateTime NotModified = new DateTime(1900, 1, 1);
        private readonly WFL_OBJECTS _objects = new WFL_OBJECTS();
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. xUnit builds a new class instance
        /// for each Fact, so every test gets its own object name.
        /// </summary>
        private readonly string _name = "O" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Returns the new object ID, which the other test classes use as the parent for tables,
        /// columns and relations.
        /// </summary>
        internal static int NewObject(string name) { return new WFL_OBJECTS().Insert(NotModified, null, DateTime.Now, "tester", name, 0, "public", 0); }

        [Fact]
        public void ObjectIsInsertedLoadedChangedAndDeleted()
        {
            DateTime created = new DateTime(2024, 5, 6, 7, 8, 9);
            int id = _objects.Insert(NotModified, null, created, "tester", _name, 0, "public", 0);
            DateTime modified = DateTime.Now, creation = DateTime.MinValue;
            string modifiedBy = "x", createdBy = null, name = null;
            // Load takes the ID by ref as its key and overwrites the other ref values. Seeding
            // them with "x" and MinValue lets the asserts show they were replaced.
            int loaded = id;
            _objects.Load(ref modified, ref modifiedBy, ref creation, ref createdBy, ref name, ref loaded);
            Assert.Equal(NotModified, modified);
            // Insert was given null for this value, and Load hands it back as an empty string.
            Assert.Equal("", modifiedBy);
            Assert.Equal(created, creation);
            Assert.Equal(new[] { "tester", _name }, new[] { createdBy, name });

            DateTime changed = new DateTime(2024, 6, 1);
            _objects.Update(changed, "editor", _name + "2", 1, "pkg_form", id);
            // UpdateValid runs after Update and also sets the modified-by value, so the Load below
            // expects "checker", not "editor": the later call wins.
            _objects.UpdateValid(changed, "checker", 1, "SELECT 1", id);
            _objects.Load(ref modified, ref modifiedBy, ref creation, ref createdBy, ref name, ref loaded);
            Assert.Equal(new object[] { changed, "checker", _name + "2" }, new object[] { modified, modifiedBy, name });
            // Single throws if the renamed object matches zero rows or more than one row.
            DataRow row = _objects.LoadbyName(_name + "2").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { 1, "pkg_form", "SELECT 1" }, new object[] { Convert.ToInt32(row["IS_VALID"]), row["SCHEMA_USER"], row["SQL_QUERY"] });
            Assert.Contains(_objects.LoadAll().Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == id);
            // The user list is expected to hold "public", the same value passed to Insert.
            Assert.Contains(_objects.GetAllDatabaseUsers().Rows.Cast<DataRow>(), r => (string)r["USERNAME"] == "public");

            // An empty string means the delete succeeded; the tables tests show non-empty messages
            // when nothing was deleted.
            Assert.Equal("", _objects.Delete(id));
            Assert.Empty(_objects.LoadbyName(_name + "2").Rows);
        }

        [Fact]
        public void DeleteAllEntriesTakesTheObjectsTablesColumnsAndRelations()
        {
            // The second object and its table prove that DeleteAllEntries removes only the rows of
            // the ID it is given.
            int id = NewObject(_name), other = NewObject(_name + "o");
            int table = new WFL_OBJECT_TABLES().Insert(id, "t", "wfl_objects", 1, 0, 0);
            int otherTable = new WFL_OBJECT_TABLES().Insert(other, "t", "wfl_objects", 1, 0, 0);
            new WFL_OBJECT_COLUMNS().Insert(table, id, "n", "object_name", 0, 0, 0);
            new WFL_OBJECT_RELATIONS().Insert(id, "t.id = t.id", "1=1", NewCode());

            Assert.Equal("", _objects.DeleteAllEntries(id));
            Assert.Empty(_objects.LoadbyName(_name).Rows);
            Assert.Empty(new WFL_OBJECT_TABLES().LoadAll(id).Rows);
            // A null table argument means no table filter, so this lists every column of the
            // object.
            Assert.Empty(new WFL_OBJECT_COLUMNS().LoadAll(null, id).Rows);
            Assert.Empty(new WFL_OBJECT_RELATIONS().LoadAll(id).Rows);
            Assert.Single(new WFL_OBJECT_TABLES().LoadAll(other).Rows);
            Assert.Equal(otherTable, Convert.ToInt32(new WFL_OBJECT_TABLES().LoadAll(other).Rows[0]["ID"]));
            // Cleanup of the second object; its result is not checked.
            _objects.DeleteAllEntries(other);
        }

        [Fact]
        public void QueryBuilderRunsAStatementAndASelect()
        {
            int id = NewObject(_name);
            string view = "v_" + _name.ToLower();
            // RunQueryBuilder executes a DDL statement. The view name comes from the unique name
            // in lower case, so runs do not share a view.
            _objects.RunQueryBuilder("CREATE VIEW " + view + " AS SELECT id, object_name FROM wfl_objects WHERE object_name = '" + _name + "'");
            try
            {
                DataTable rows = new DataTable();
                WorkflowObjectHelper.GetQueryResults(rows, "SELECT * FROM " + view);
                DataRow row = rows.Rows.Cast<DataRow>().Single();
                Assert.Equal(id, Convert.ToInt32(row["ID"]));
                Assert.Equal(_name, row["OBJECT_NAME"]);
            }
            finally { _objects.RunQueryBuilder("DROP VIEW " + view); }
            // After the drop, both reading the view and dropping it again must throw, so both
            // helpers pass database errors up instead of returning empty results.
            Assert.ThrowsAny<Exception>(() => WorkflowObjectHelper.GetQueryResults(new DataTable(), "SELECT * FROM " + view));
            Assert.ThrowsAny<Exception>(() => _objects.RunQueryBuilder("DROP VIEW " + view));
            _objects.DeleteAllEntries(id);
        }

        /// <summary>
        /// Relation codes come from the menu forms tests, so both test groups share one source.
        /// </summary>
        internal static int NewCode() { return Tests.Menus.MenuFormsTests.NewCode(); }
    }
}
