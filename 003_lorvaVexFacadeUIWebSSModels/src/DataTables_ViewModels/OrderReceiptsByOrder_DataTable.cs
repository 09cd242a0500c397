using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row joining an order line to one of its receipts. It holds the line's ids, SKU
    /// and item, then the receipt's date, employee, quantity received, document, notes, conditions
    /// and status.
    /// </summary>
    public class OrderReceiptsByOrder_DataTable
    {
        public int DetailId { get; set; }
        public int OrderDetailsId { get; set; }
        public string SKU { get; set; }
        public string Item { get; set; }
        public int Receipt_Id { get; set; }
        public int ReceiptId { get; set; }
        public DateTime? Date { get; set; }
        public string Employee { get; set; }
        public int QtyReceived { get; set; }
        public string Receipt { get; set; }
        public string Notes { get; set; }
        public string Conditions { get; set; }
        public string Status { get; set; }
    }
}
