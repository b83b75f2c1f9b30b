/*
 * Tests MenuForms (menus, the forms attached to them, and the groups allowed on both), using
 * FormControls to create the forms. The constructor builds a root menu and one child under a name
 * unique to the instance. Dispose deletes the root, and deleting a menu also removes its
 * sub-menus, as the first test asserts. Form creates a form with a random code and can attach it
 * to a menu. Member inserts a group membership row directly. The visibility tests give groups to
 * menus and forms, then check that user-keyed queries return only the entries allowed to one of
 * the user's groups.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.FormBuilder;
using Mibera.WorkFlow.DAL.MenuBuilder;
using Xunit;

namespace Tests.Menus
{
    public class MenuFormsTests : IDisposable
    {
        private readonly MenuForms _menus = new MenuForms();
        private readonly FormControls _forms = new FormControls();
        private readonly string _name = "M" + Guid.NewGuid().ToString("N");
        private readonly int _root, _child;

        public MenuFormsTests()
        {
            // A parent of -1 makes a root menu. The last argument is the menu's second name, which
            // GetMenuName2 returns.
            _root = _menus.AddMenu(-1, _name, "root.png", _name + "-ar");
            _child = _menus.AddMenu(_root, _name + "c", "child.png", null);
        }

        public void Dispose() { _menus.DeleteMenu(_root); }

        /// <summary>
        /// The Random is seeded from a new GUID's hash, so instances created at the same moment
        /// still draw different codes. The result lies between 1000000 and int.MaxValue - 1.
        /// </summary>
        internal static int NewCode() { return new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue); }
        private static int[] Ids(DataTable dt, string column = "ID")
        {
            // Cells holding DBNull are skipped, so rows without a value in the column do not break
            // the conversion.
            return dt.Rows.Cast<DataRow>().Where(r => r[column] != DBNull.Value).Select(r => Convert.ToInt32(r[column])).ToArray();
        }
        private int Form(int menuId)
        {
            int code = NewCode();
            _forms.addForm(code, _name + "f" + code, null, null, "tester", 1, "~/f.aspx", "f.png");
            // A menu id of 0 or less leaves the form unattached, that is, free.
            if (menuId > 0) _menus.AddMenuForm(menuId.ToString(), code.ToString());
            return code;
        }
        private static void Member(string user, int group)
        {
            Db.Execute("INSERT INTO wfl_user_groups (user_name, group_id) VALUES ('" + user + "', " + group + ")");
        }

        [Fact]
        public void MenuTreeIsBuiltReadChangedAndDeletedWithItsSubMenus()
        {
            int roots = _menus.GetRootMenusCount();
            int second = _menus.AddMenu(-1, _name + "2", null, null);
            Assert.Equal(roots + 1, _menus.GetRootMenusCount());
            Assert.Equal(_name, _menus.GetMenuName(_root));
            Assert.Equal(_name + "-ar", _menus.GetMenuName2(_root));
            Assert.Equal(_root, _menus.GetParentMenuID(_child));
            // A root menu reports -1 as its parent.
            Assert.Equal(-1, _menus.GetParentMenuID(_root));
            Assert.Equal("child.png", _menus.GetMenuIconPath(_child));
            // second, added after _root, is expected to get _root's priority plus one.
            Assert.Equal(_menus.GetMenuPriority(_root) + 1, _menus.GetMenuPriority(second));
            // The name is searched within the given parent only, so the child is not found among
            // the roots.
            Assert.Single(Ids(_menus.CheckExsitMenuByName(_name + "c", _root)));
            Assert.Empty(Ids(_menus.CheckExsitMenuByName(_name + "c", -1)));

            Assert.Equal(new[] { _root }, Ids(_menus.GetAllParentMenus(_child)));
            Assert.Contains(_root, Ids(_menus.GetParentMenusThatHaveChilds()));
            Assert.DoesNotContain(_child, Ids(_menus.GetParentMenusThatHaveChilds()));
            // The menus not reserved for _root leave out _root and its child but include the other
            // root.
            int[] unreserved = Ids(_menus.GetUnReservedMenus(_root));
            Assert.DoesNotContain(_root, unreserved);
            Assert.DoesNotContain(_child, unreserved);
            Assert.Contains(second, unreserved);
            Assert.Contains(_child, Ids(_menus.GetMenusTree()));
            Assert.Contains(_child, Ids(_menus.GetAllMenus()));
            DataTable rootsTable = new DataTable(), children = new DataTable();
            _menus.GetALLParentMenu(rootsTable);
            _menus.GetAllChildMenu(children);
            Assert.Contains(_root, Ids(rootsTable));
            Assert.Contains(_child, Ids(children));
            Assert.DoesNotContain(_child, Ids(rootsTable));

            // UpdateMenu takes the id, name, new parent, priority, icon and second name. Here the
            // child moves under second.
            _menus.UpdateMenu(_child, _name + "x", second, 7, "x.png", "x2");
            Assert.Equal(second, _menus.GetParentMenuID(_child));
            Assert.Equal(7, _menus.GetMenuPriority(_child));
            Assert.Equal("x.png", _menus.GetMenuIconPath(_child));
            Assert.Equal("x2", _menus.GetMenuName2(_child));

            // The child is now under second, so deleting second removes it too. Both names then
            // read "" for missing ids.
            _menus.DeleteMenu(second);
            Assert.Equal("", _menus.GetMenuName(second));
            Assert.Equal("", _menus.GetMenuName(_child));
        }

        [Fact]
        public void FormsAreAssignedToMenusFoundAndReleased()
        {
            // Form one is attached to the child menu, and form two is left free.
            int one = Form(_child), two = Form(0);
            DataTable onMenu = new DataTable(), free = new DataTable(), all = new DataTable();
            _menus.FillLBForms(onMenu, _child.ToString());
            Assert.Equal(new[] { one }, Ids(onMenu));
            _menus.FillLBFreeForms(free);
            Assert.Contains(two, Ids(free));
            Assert.Equal(new[] { one }, Ids(_menus.GetMenuForms(_child)));
            Assert.Equal("f.png", _menus.GetFormIconPath(one));
            DataRow found = _menus.GetMenuFormbySearch(_name + "f" + one).Rows.Cast<DataRow>().Single();
            Assert.Equal(_name + "c", found["MENU_NAME"]);
            _menus.GetAllMenusForms(all);
            Assert.Contains(all.Rows.Cast<DataRow>(), r => Convert.ToInt32(r["MENU_ID"]) == _child && Convert.ToInt32(r["FORM_ID"]) == one);

            _menus.AddMenuForm(_child.ToString(), two.ToString());
            // Releasing form one leaves only two on the menu. ReleseFormFromMenu then takes two
            // off as well.
            _menus.ReleaseForms(one.ToString());
            Assert.Equal(new[] { two }, Ids(_menus.GetMenuForms(_child)));
            _menus.ReleseFormFromMenu(two, false);
            Assert.Empty(Ids(_menus.GetMenuForms(_child)));
            _menus.AddMenuForm(_child.ToString(), two.ToString());
            // Deleting a menu frees its forms, so two appears among the free forms again.
            _menus.DeleteMenu(_child);
            free = new DataTable();
            _menus.FillLBFreeForms(free);
            Assert.Contains(two, Ids(free));
        }

        [Fact]
        public void GroupsAreAllowedOnFormsAndMenusAndRemoved()
        {
            int form = Form(_child);
            _menus.AddFormGroup(form.ToString(), 11, "Eleven");
            _menus.AddFormGroup(form.ToString(), 12, "Twelve");
            DataTable groups = _menus.GetFormGroups(form);
            // The groups come back ordered by id, so the first row is group 11 with its name.
            Assert.Equal(new[] { 11, 12 }, Ids(groups, "GROUP_ID"));
            Assert.Equal("Eleven", groups.Rows[0]["GROUP_NAME"]);
            _menus.RemoveAllowedGroupOnForm(form.ToString(), "11");
            Assert.Equal(new[] { 12 }, Ids(_menus.GetFormGroups(form), "GROUP_ID"));
            _menus.AddFormGroup(form.ToString(), 13, "Thirteen");
            _menus.DeleteFormGroup(form, 13);
            Assert.Equal(new[] { 12 }, Ids(_menus.GetFormGroups(form), "GROUP_ID"));
            _menus.DeleteFormGroups(form);
            Assert.Empty(_menus.GetFormGroups(form).Rows);

            _menus.AddMenuGroups(_root, 21, false);
            _menus.AddMenuGroups(_root, 22, false);
            _menus.RemoveMenuGroups(_root, 21, false);
            Assert.Equal(new[] { 22 }, Ids(_menus.GetMenuGroups(_root), "GROUP_ID"));
            _menus.AddMenuGroups(_child, 23, false);
            // The child's own group 23 is replaced by the root's groups, so only 22 remains on it.
            _menus.V_REFRESH_SUB_MENUS_GROUPS(_root);
            Assert.Equal(new[] { 22 }, Ids(_menus.GetMenuGroups(_child), "GROUP_ID"));
            _menus.EmptyMenuGroups(_root);
            Assert.Empty(_menus.GetMenuGroups(_root).Rows);
        }

        [Fact]
        public void UserSeesOnlyTheMenusAndFormsAllowedToOneOfHisGroups()
        {
            string user = _name + "u";
            // other is a group the user is not in. It guards the hidden menu and the denied form.
            int group = NewCode(), other = group + 1;
            Member(user, group);
            int hidden = _menus.AddMenu(_root, _name + "h", null, null);
            _menus.AddMenuGroups(_root, group, false);
            _menus.AddMenuGroups(_child, group, false);
            _menus.AddMenuGroups(hidden, other, false);
            int allowed = Form(_child), denied = Form(_child);
            _menus.AddFormGroup(allowed.ToString(), group, "g");
            _menus.AddFormGroup(denied.ToString(), other, "o");

            // The hidden menu is left out for the user but appears in the list that is not
            // filtered by user.
            Assert.Equal(new[] { _root, _child }, Ids(_menus.GetAllMenus(user)));
            Assert.Contains(hidden, Ids(_menus.GetAllMenus()));
            DataTable parents = new DataTable(), children = new DataTable(), menusForms = new DataTable();
            _menus.GetParentMenu(parents, user);
            _menus.GetChildMenu(children, user);
            Assert.Equal(new[] { _root }, Ids(parents));
            Assert.Equal(new[] { _child }, Ids(children));
            _menus.GetMenusForms(menusForms, user);
            // Only the form whose group includes the user's group is returned, while the denied
            // form on the same menu is not.
            Assert.Equal(new[] { allowed }, Ids(menusForms));

            DataTable userSide = _menus.GetAllMenusForms(user), mine = new DataTable();
            _menus.GetUserMenusForms(mine, user);
            foreach (DataTable t in new[] { userSide, mine })
            {
                Assert.Equal(new[] { _root, _child }, Ids(t, "MENU_ID"));
                Assert.Equal(new[] { allowed }, Ids(t, "FORM_ID"));
            }
            // A user with no group membership sees no menus at all.
            Assert.Empty(Ids(_menus.GetAllMenus(_name + "nobody")));
        }

        [Fact]
        public void MenuFormsWithoutAUserAreAllAndWithAUserOnlyHisOnes()
        {
            string user = _name + "u";
            int group = NewCode();
            Member(user, group);
            int allowed = Form(_child), denied = Form(_child);
            _menus.AddFormGroup(allowed.ToString(), group, "g");

            // Sorted because both forms are expected back in ascending code order.
            int[] both = new[] { allowed, denied }.OrderBy(c => c).ToArray();
            // An empty user name gives the same unfiltered list as leaving the user out.
            Assert.Equal(both, Ids(_menus.GetMenuForms(_child, "")));
            Assert.Equal(both, Ids(_menus.GetMenuForms(_child)));
            Assert.Equal(new[] { allowed }, Ids(_menus.GetMenuForms(_child, user)));
        }
    }
}
