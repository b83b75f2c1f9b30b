/*
 * Checks the procurement trace reports of DAL.Charts.Reporting against rows inserted straight into
 * the database. Each test instance gets a fresh requisition code. The constructor gives that code,
 * and a second code with a trailing X, two offer comparisons and one order each. The tests then
 * read these back per document type and in the combined report.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.Reporting
{
    public class ReportingTests
    {
        private readonly DAL.Charts.Reporting _reporting = new DAL.Charts.Reporting();
        /// <summary>
        /// Random per instance because the inserted rows are never deleted, so older rows can't
        /// match. Appending X gives a second code that starts with the first one.
        /// </summary>
        private readonly string _pr = "PR-" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static string[] Col(DataTable t, string column) { return t.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray(); }

        // Procurement rows: no class of the project writes them.
        public ReportingTests()
        {
            // The X code lets the tests show that a report matches the whole code and not rows
            // whose code only begins with it.
            foreach (string pr in new[] { _pr, _pr + "X" })
                Db.Execute("INSERT INTO pur_requisitions (segment_code, created_by, creation_date) VALUES ('" + pr + "', 'req', '2025-01-01');"
                    + "INSERT INTO pur_offer_comparisons (segment_code, pr_segment_code, created_by, creation_date) VALUES"
                    + " ('OC1-" + pr + "', '" + pr + "', 'buyer', '2025-01-05'), ('OC2-" + pr + "', '" + pr + "', 'buyer', '2025-01-06');"
                    + "INSERT INTO pur_orders (segment_code, pr_segment_code, created_by, creation_date) VALUES"
                    + " ('PO-" + pr + "', '" + pr + "', 'buyer', '2025-01-10')");
        }

        [Fact]
        public void RequisitionIsTracedThroughItsOfferComparisonsAndOrders()
        {
            Assert.Equal(new[] { _pr }, Col(_reporting.GetPRTrans(_pr), "SEGMENT_CODE"));
            Assert.Equal(new[] { "OC1-" + _pr, "OC2-" + _pr }, Col(_reporting.GetOfferComparisonTrans(_pr), "SEGMENT_CODE"));
            Assert.Equal(new[] { "PO-" + _pr }, Col(_reporting.GetPOTrans(_pr), "SEGMENT_CODE"));
            // The combined report lists the requisition, then its offer comparisons, then the
            // order. Every row carries the requisition code it traces back to.
            DataTable all = _reporting.dtGetAll_PR_OC_PO_Transactions(_pr);
            Assert.Equal(new[] { "PR", "OC", "OC", "PO" }, Col(all, "TRANS_TYPE"));
            Assert.Equal(new[] { _pr, _pr, _pr, _pr }, Col(all, "PR_SEGMENT_CODE"));
        }

        [Fact]
        public void EachReportKeepsToTheGivenSegmentCode()
        {
            // An 8-character prefix of a real code finds nothing, so a prefix alone doesn't match.
            Assert.Empty(_reporting.GetPRTrans(_pr.Substring(0, 8)).Rows);
            Assert.Equal(new[] { "PO-" + _pr + "X" }, Col(_reporting.GetPOTrans(_pr + "X"), "SEGMENT_CODE"));
            Assert.Equal(4, _reporting.dtGetAll_PR_OC_PO_Transactions(_pr + "X").Rows.Count);
            // A null code gives an empty table rather than an exception or every row.
            Assert.Empty(_reporting.dtGetAll_PR_OC_PO_Transactions(null).Rows);
            Assert.Empty(_reporting.GetOfferComparisonTrans(_pr + "Y").Rows);
        }
    }
}
