using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A report row for one item on a purchase order: quantities requested and received, balance,
    /// price and total, status, estimated date, deliverer, order and invoice numbers, and the date
    /// range.
    /// </summary>
    public class ReportPurchaseOrder_DataTable
    {
        public int OrderId { get; set; }
        public string Item { get; set; }
        public string Employee { get; set; }
        public string Supplier { get; set; }
        public int QtyRequested { get; set; }
        public int QtyReceived { get; set; }
        /// <summary>
        /// Balance is set by whoever fills the row and is not derived here from QtyRequested and
        /// QtyReceived.
        /// </summary>
        public int Balance { get; set; }
        public decimal PurchasePrice { get; set; }
        public decimal Total { get; set; }
        public string StatusName { get; set; }
        public string Status { get; set; }
        public DateTime? EstimatedDate { get; set; }
        public string DeliverName { get; set; }
        public string OrderNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string OrderDateStart { get; set; }
        public string OrderDateEnd { get; set; }
    }
}
