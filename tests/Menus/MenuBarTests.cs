/*
 * Checks that MenuBar's two parent lists include a new root menu but leave out its child, and
 * deletes the root again in a finally block.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.MenuBuilder;
using Mibera.WorkFlow.DAL.UserSide;
using Xunit;

namespace Tests.Menus
{
    public class MenuBarTests
    {
        private static int[] Ids(DataTable dt) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])).ToArray(); }

        [Fact]
        public void MenuBarListsRootMenusAndTheMenusThatHaveSubMenus()
        {
            MenuForms menus = new MenuForms();
            string name = "M" + Guid.NewGuid().ToString("N");
            // A parent of -1 makes a root menu, and AddMenu returns the new menu's id.
            int root = menus.AddMenu(-1, name, null, null), child = menus.AddMenu(root, name + "c", null, null);
            try
            {
                DataTable parents = new DataTable(), mnuParents = new DataTable();
                new MenuBar().FillParent(parents);
                new MenuBar().FillMnuParent(mnuParents);
                Assert.Contains(root, Ids(parents));
                Assert.DoesNotContain(child, Ids(parents));
                Assert.Contains(root, Ids(mnuParents));
                Assert.DoesNotContain(child, Ids(mnuParents));
            }
            finally { menus.DeleteMenu(root); }
        }
    }
}
