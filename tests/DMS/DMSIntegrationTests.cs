/*
 * Runs against a live database and tests how DMS integration mappings are added, read, renumbered
 * and deleted. Each test instance draws a random mapping ID and a unique prefix, so rows from
 * separate runs don't collide. The first test builds a cabinet and folder through Cabinet and maps
 * to it. It then reads the mapping back through the list, folder-path and per-ID queries,
 * renumbers it with an update and deletes it by application ID. The second test checks that add
 * and update both return false rather than overwrite when the target ID is already taken.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using Xunit;

namespace Tests.DMS
{
    public class DMSIntegrationTests
    {
        private readonly DAL.DMSIntegration.DMSIntegration _dms = new DAL.DMSIntegration.DMSIntegration();
        /// <summary>
        /// The range keeps the ID at nine digits and leaves room for _id + 1, which both tests use
        /// as a second mapping ID.
        /// </summary>
        private readonly int _id = new Random().Next(100000000, 900000000);
        private readonly string _p = "i" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private int Folder()
        {
            Cabinet cab = new Cabinet();
            int folder;
            // InsertCabinet's returned ID, turned into a string, becomes the folder's cabinet. The
            // folder path is the cabinet path plus \in, which the mapping test later expects back
            // as FOLDER_PATH.
            cab.InsertFolder(_p, "\\" + _p + "\\in", cab.InsertCabinet("\\" + _p, _p, _p).ToString(), null, null, out folder);
            return folder;
        }

        [Fact]
        public void MappingIsAddedListedChangedAndDeleted()
        {
            int folder = Folder();
            DateTime start = new DateTime(2025, 3, 1);
            Assert.True(_dms.bAdd_DMS_Integraation_Mapping(_id, 7, folder, "/scan/" + _p, 1, start, "invoices"));
            DataRow all = _dms.dtGet_All_Applications().Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ID"]) == _id);
            Assert.Equal("\\" + _p + "\\in", all["FOLDER_PATH"]);
            Assert.Equal("\\" + _p + "\\in", _dms.sGet_Folder_Path(folder));
            // Asked with ID 0, the query still returns the new mapping among its rows, unlike the
            // lookups by a single ID below.
            Assert.Contains(_dms.dtGet_Application_Data(0).Rows.Cast<DataRow>(), r => Convert.ToInt32(r["ID"]) == _id);

            // The seventh argument is the new ID, so the row moves from _id to _id + 1 and _id
            // then has no rows. The null start date comes back as DBNull.
            Assert.True(_dms.bUpdate_DMS_Integraation_Mapping(_id, 8, folder, "/scan2", 2, null, _id + 1, "bills"));
            Assert.Empty(_dms.dtGet_Application_Data(_id).Rows);
            DataRow row = _dms.dtGet_Application_Data(_id + 1).Rows[0];
            Assert.Equal(8, Convert.ToInt32(row["CAM_APP_ID"]));
            Assert.Equal("bills", row["DOCUMENT_DESCRIPTION"]);
            Assert.Equal(DBNull.Value, row["FREQUENCY_START_DATE"]);
            Assert.Equal(folder, Convert.ToInt32(new Cabinet().GetMappedFolderID(_id + 1, 8).Rows[0]["DMS_FOLDER_ID"]));

            // Deletion needs both the mapping ID and the application ID: removing application 7,
            // which the row no longer has, leaves it in place, and only 8 removes it.
            _dms.vDelete_DMS_Integration_Mapping(_id + 1, 7);
            Assert.Single(_dms.dtGet_Application_Data(_id + 1).Rows);
            _dms.vDelete_DMS_Integration_Mapping(_id + 1, 8);
            Assert.Empty(_dms.dtGet_Application_Data(_id + 1).Rows);
        }

        [Fact]
        public void AddingOrRenumberingOntoATakenIdGivesError()
        {
            Assert.True(_dms.bAdd_DMS_Integraation_Mapping(_id, 1, 1, "/a", 0, null, "a"));
            Assert.True(_dms.bAdd_DMS_Integraation_Mapping(_id + 1, 1, 1, "/b", 0, null, "b"));
            // Adding onto _id, already used by the first add, returns false and leaves that row's
            // path as /a.
            Assert.False(_dms.bAdd_DMS_Integraation_Mapping(_id, 2, 2, "/c", 0, null, "c"));
            Assert.Equal("/a", _dms.dtGet_Application_Data(_id).Rows[0]["PHYSICAL_PATH"]);

            // Renumbering onto a taken ID fails too, while keeping the row's own ID succeeds.
            Assert.False(_dms.bUpdate_DMS_Integraation_Mapping(_id + 1, 1, 1, "/b2", 0, null, _id, "b2"));
            Assert.Equal("/b", _dms.dtGet_Application_Data(_id + 1).Rows[0]["PHYSICAL_PATH"]);
            Assert.True(_dms.bUpdate_DMS_Integraation_Mapping(_id + 1, 1, 1, "/b2", 0, null, _id + 1, "b2"));
            Assert.Equal("/b2", _dms.dtGet_Application_Data(_id + 1).Rows[0]["PHYSICAL_PATH"]);
        }
    }
}
