/*
 * Forwards chart creation and chart listing, with unchanged arguments, to one data-layer
 * PopupAddChart created in the constructor and kept for the lifetime of the instance.
 */
using System;

using System.Data;
using Mibera.WorkFlow.DAL.OrganizationalCharts;

namespace Mibera.WorkFlow.BLL.OrganizationalCharts
{
    public class PopupAddChart
    {
        private Mibera.WorkFlow.DAL.OrganizationalCharts.PopupAddChart pop;
        public PopupAddChart()
        {

            pop = new Mibera.WorkFlow.DAL.OrganizationalCharts.PopupAddChart();
        }
        public void AddNewChart(int ID, string Name, string Name2, int Chart_Type, DateTime Effective_Date)
        {
            pop.AddNewChart(ID, Name, Name2, Chart_Type, Effective_Date);
        }
        public DataTable GetCharts()
        {
            return pop.GetCharts();
        }
    }
}
