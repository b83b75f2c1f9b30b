/*
 * Adds a chart through the BLL PopupAddChart with a random id and name. It then checks that the
 * BLL's GetCharts row carries every field as passed, and that OrganizationStructure.GetCharts in
 * the DAL lists the same id and name.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests.Org
{
    public class PopupAddChartTests
    {
        [Fact]
        public void AChartIsAddedThroughTheBllAndListedByBothReads()
        {
            var bll = new Mibera.WorkFlow.BLL.OrganizationalCharts.PopupAddChart();
            // A random id from 1000000 up and a random name keep this chart apart from rows left
            // by other runs, so Single finds exactly one row.
            int id = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue);
            string name = "c" + Guid.NewGuid().ToString("N").Substring(0, 10);
            bll.AddNewChart(id, name, name + "2", 3, new DateTime(2024, 3, 5));

            DataRow row = bll.GetCharts().Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ID"]) == id);
            Assert.Equal(name, row["NAME"]);
            Assert.Equal(name + "2", row["NAME2"]);
            Assert.Equal(3, Convert.ToInt32(row["CHART_TYPE"]));
            Assert.Equal(new DateTime(2024, 3, 5), row["EFFECTIVE_DATE"]);
            Assert.Contains(new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure().GetCharts().Rows.Cast<DataRow>(),
                r => Convert.ToInt32(r["ID"]) == id && (string)r["NAME"] == name);
        }
    }
}
