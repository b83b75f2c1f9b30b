/*
 * Tests the business-layer relation class. Insert fills ID with a non-zero value from the
 * database, and the ID constructor loads the stored row. Property changes are saved by Update,
 * LoadAll lists rows by WFL_OBJ_ID, and Delete returns an empty string on success.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using Relation = Mibera.WorkFlow.BLL.WFL_OBJECTS.WFL_OBJECT_RELATIONS;

namespace Tests.WFLObjects
{
    public class WFL_OBJECT_RELATIONSTests
    {
        [Fact]
        public void RelationGetsTheIdTheDatabaseGivesAndIsLoadedChangedListedAndDeleted()
        {
            int obj = WFL_OBJECTSTests.NewObject("O" + Guid.NewGuid().ToString("N"));
            Relation relation = new Relation(obj, "a.id = b.a_id", 0) { RELATION_CODE = "1.1=2.3" };
            relation.Insert();
            int id = relation.ID;
            Assert.NotEqual(0, id);

            Relation loaded = new Relation(id);
            Assert.Equal(new object[] { obj, "a.id = b.a_id", "1.1=2.3" }, new object[] { loaded.WFL_OBJ_ID, loaded.RELATION, loaded.RELATION_CODE });
            loaded.RELATION = "a.id = c.a_id";
            loaded.RELATION_CODE = "1.1=3.3";
            loaded.Update();

            // LoadAll(true) adds a row with ID -1 after the real relation. LoadAll(false) does
            // not, which is why the list is empty after the delete.
            DataTable all = new Relation { WFL_OBJ_ID = obj }.LoadAll(true);
            Assert.Equal(new[] { id, -1 }, all.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])));
            Assert.Equal(new object[] { "a.id = c.a_id", "1.1=3.3" }, new[] { all.Rows[0]["RELATION"], all.Rows[0]["RELATION_CODE"] });

            Assert.Equal("", loaded.Delete());
            Assert.Empty(new Relation { WFL_OBJ_ID = obj }.LoadAll(false).Rows);
            // Removes the parent object once its only relation has been deleted.
            new Mibera.WorkFlow.DAL.WFLObjects.WFL_OBJECTS().Delete(obj);
        }
    }
}
