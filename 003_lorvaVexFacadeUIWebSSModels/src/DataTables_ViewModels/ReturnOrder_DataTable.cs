using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a return order: its id, employee, refund, sales channel, dates,
    /// quantity and status name.
    /// </summary>
    public class ReturnOrder_DataTable
    {
        public int ReturnOrder_Id { get; set; }
        public string Employee { get; set; }
        public string Refund { get; set; }
        public string SalesChannel { get; set; }
        public DateTime Date { get; set; }
        public DateTime? EstimatedDate { get; set; }
        public int Qty { get; set; }
        public string StatusName { get; set; }
    }
}
