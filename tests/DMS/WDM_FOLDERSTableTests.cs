/*
 * Tests that WDM_FOLDERSTable.GetSubFolders, using the FOLDER_NO set on the object, returns only
 * the direct children of that folder. A grandchild under a child is left out, and a folder with no
 * children gives an empty table.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using Xunit;

namespace Tests.DMS
{
    public class WDM_FOLDERSTableTests
    {
        [Fact]
        public void SubFoldersOfTheRecordsFolderAreListed()
        {
            Cabinet cab = new Cabinet();
            string p = "w" + Guid.NewGuid().ToString("N").Substring(0, 10);
            int cabId = cab.InsertCabinet("\\" + p, p, p);
            int top, a, b, c;
            cab.InsertFolder(p, "\\" + p + "\\top", cabId.ToString(), null, p + "2", out top);
            cab.InsertFolder(p + "a", "\\" + p + "\\top\\a", cabId.ToString(), top.ToString(), null, out a);
            cab.InsertFolder(p + "b", "\\" + p + "\\top\\b", cabId.ToString(), top.ToString(), null, out b);
            // c sits under a, so it is not a direct child of top.
            cab.InsertFolder(p + "c", "\\" + p + "\\top\\a\\c", cabId.ToString(), a.ToString(), null, out c);

            WDM_FOLDERSTable folders = new WDM_FOLDERSTable { FOLDER_NO = top };
            DataTable sub = folders.GetSubFolders();
            // Children come back in creation order, a then b.
            Assert.Equal(new[] { a, b }, sub.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["FOLDER_NO"])));
            Assert.Equal("\\" + p + "\\top\\b", sub.Rows[1]["FOLDER_PATH"]);
            folders.FOLDER_NO = b;
            Assert.Empty(folders.GetSubFolders().Rows);
        }
    }
}
