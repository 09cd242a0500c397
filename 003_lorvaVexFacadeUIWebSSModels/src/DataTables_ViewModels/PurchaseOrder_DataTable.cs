using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a purchase order: its ids, status, shipping location, deliverer, order
    /// and invoice numbers, employee, supplier, barcode, dates, quantity, total, and a flag for how
    /// it was created.
    /// </summary>
    public class PurchaseOrder_DataTable
    {
        public int Id { get; set; }
        public int Id_od { get; set; }
        public int PurchaseOrder_Id { get; set; }
        public string Status { get; set; }
        public string ShipToLocationCode { get; set; }
        public string DeliverName { get; set; }
        public string OrderNumber { get; set; }
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// OrderDate is text, unlike Date and EstimatedDate, so SortDataTable orders it as a
        /// string.
        /// </summary>
        public string OrderDate { get; set; }
        public string Employee { get; set; }
        public string Supplier { get; set; }
        public string BarcodeOrder { get; set; }
        public DateTime Date { get; set; }
        public DateTime? EstimatedDate { get; set; }
        public int Qty { get; set; }
        public decimal Total { get; set; }
        public bool IsCreatedByGW { get; set; }
    }
}
