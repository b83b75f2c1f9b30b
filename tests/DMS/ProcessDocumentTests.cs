/*
 * Tests ProcessDocument against one document, which the constructor builds anew for each test with
 * two attachments, serial 1 holding two versions. The tests cover check-out locks per attachment
 * and annotations saved per version and user with a flag, along with undo and commit. They also
 * cover version listings and how each call fails when the connection string points at a closed
 * port.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL.DMS;
using MIBERA.Workflow.Configuration;
using Xunit;

namespace Tests.DMS
{
    public class ProcessDocumentTests
    {
        private readonly ProcessDocument _process = new ProcessDocument();
        private readonly string _p = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Set in the constructor; xUnit creates the class once per test, so each test has its own
        /// document.
        /// </summary>
        private readonly int _doc;

        // A document whose attachment 1 has two versions and attachment 2 one.
        public ProcessDocumentTests()
        {
            Mibera.WorkFlow.BLL.DMS.Documents docs = new Mibera.WorkFlow.BLL.DMS.Documents();
            _doc = docs.CreateWflDocument_UpdateTblDocumnet(_p, 1, new Random().Next(100000, 900000), 1);
            docs.AddDocumentFiles("/f/" + _p + "/a1", _p + "a.pdf", "/v/", _doc.ToString());
            docs.AddDocumentFiles("/f/" + _p + "/b1", _p + "b.pdf", "/v/", _doc.ToString());
            // Repeating a.pdf makes a2 version 2 of serial 1.
            docs.AddDocumentFiles("/f/" + _p + "/a2", _p + "a.pdf", "/v/", _doc.ToString());
        }

        /// <summary>
        /// Flattens one column to strings so result sets can be compared as arrays.
        /// </summary>
        private static string[] Col(DataTable t, string column) { return t.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray(); }

        [Fact]
        public void AttachmentIsCheckedOutByOneUserAndCheckedInAgain()
        {
            Assert.Empty(_process.GetDocumentLock(_doc, 1).Rows);
            // The lock is per attachment serial, so locking serial 1 leaves serial 2 unlocked.
            _process.CheckOutDocument(_doc, 1, "ann");
            Assert.Equal(new[] { "ann" }, Col(_process.GetDocumentLock(_doc, 1), "LOCKED_BY"));
            Assert.Empty(_process.GetDocumentLock(_doc, 2).Rows);
            // Check-in takes no user and removes the lock row.
            _process.CheckInDocument(_doc, 1);
            Assert.Empty(_process.GetDocumentLock(_doc, 1).Rows);
        }

        [Fact]
        public void AnnotationsAreSavedFilteredUndoneAndCommitted()
        {
            // The seventh argument is the version and the last is the flag that the fourth filter
            // of dtGetDocumentAnnotations matches; only the first note is saved with 1.
            _process.vSaveAnnotaion(_doc, 1, 1, "note v1", "10,10", "ann", 1, 1);
            _process.vSaveAnnotaion(_doc, 1, 2, "ann v2", "20,20", "ann", 2, 0);
            _process.vSaveAnnotaion(_doc, 1, 2, "bob v2", "30,30", "bob", 2, 0);
            _process.vSaveAnnotaion(_doc, 2, 1, "other file", "1,1", "ann", 1, 0);

            // A null user and null flag return all three annotations of attachment 1, leaving out
            // the one on attachment 2.
            Assert.Equal(3, _process.dtGetDocumentAnnotations(_doc, 1, null, null).Rows.Count);
            Assert.Equal(new[] { "note v1", "ann v2" }, Col(_process.dtGetDocumentAnnotations(_doc, 1, "ann", null), "ANNOTATION_VALUE"));
            // An empty user name filters like null, so the flag alone picks the two unflagged
            // notes.
            Assert.Equal(new[] { "ann v2", "bob v2" }, Col(_process.dtGetDocumentAnnotations(_doc, 1, "", 0), "ANNOTATION_VALUE"));
            Assert.Equal(new[] { "bob v2" }, Col(_process.dtGetAnnotationsByVersion(_doc, 1, "bob", null, 2), "ANNOTATION_VALUE"));
            // The version filter is exact: bob has nothing on version 1.
            Assert.Empty(_process.dtGetAnnotationsByVersion(_doc, 1, "bob", null, 1).Rows);
            Assert.Equal(4, _process.GetAnnotationsByDocumentId(_doc).Rows.Count);
            // GetVersions lists each annotated version once; with flag 0 only version 2, which
            // holds the unflagged notes.
            Assert.Equal(new[] { "1", "2" }, Col(_process.GetVersions(_doc, 1, null), "VERSION_NO"));
            Assert.Equal(new[] { "2" }, Col(_process.GetVersions(_doc, 1, 0), "VERSION_NO"));

            // Undo removes ann v2 but keeps the flagged note v1 of that same user.
            _process.vUndoAnnotaion(_doc, 1, "ann");
            Assert.Equal(new[] { "note v1" }, Col(_process.dtGetDocumentAnnotations(_doc, 1, "ann", null), "ANNOTATION_VALUE"));

            // Commit sets flag 1 on the unflagged notes of attachment 1 only, so attachment 2's
            // note stays at 0.
            _process.CommitDocumentCommnets(_doc, 1);
            Assert.Empty(_process.dtGetDocumentAnnotations(_doc, 1, null, 0).Rows);
            Assert.Equal(new[] { "note v1", "bob v2" }, Col(_process.dtGetDocumentAnnotations(_doc, 1, null, 1), "ANNOTATION_VALUE"));
            Assert.Single(_process.dtGetDocumentAnnotations(_doc, 2, null, 0).Rows);
        }

        // The database can't be reached (a closed port): each call gives the connection's own error.
        [Fact]
        public void AnUnreachableDatabaseGivesItsOwnErrorNotANullReference()
        {
            string old = DatabaseConfig.WorkflowDBConnectionString;
            // The setting is static and shared, so the finally block restores it even when an
            // assertion fails.
            DatabaseConfig.WorkflowDBConnectionString = old + ";Port=1";
            try
            {
                Action[] calls = { () => _process.CommitDocumentCommnets(_doc, 1), () => _process.GetDocumentLock(_doc, 1),
                    () => _process.CheckInDocument(_doc, 1), () => _process.CheckOutDocument(_doc, 1, "ann") };
                foreach (Action call in calls)
                    Assert.IsNotType<NullReferenceException>(Assert.ThrowsAny<Exception>(call));
            }
            finally { DatabaseConfig.WorkflowDBConnectionString = old; }
        }

        [Fact]
        public void VersionsOfOneAttachmentAreListed()
        {
            // GetDocumentVersions lists every file of one serial in version order.
            Assert.Equal(new[] { "/f/" + _p + "/a1", "/f/" + _p + "/a2" }, Col(_process.GetDocumentVersions(_doc, 1), "FILE_PATH"));
            Assert.Equal(new[] { "1" }, Col(_process.GetDocumentVersions(_doc, 2), "VERSION_NO"));
        }
    }
}
