using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a product's movements: incoming and outgoing order ids and dates, item,
    /// warehouse, amounts received and sent, prices, totals and a numeric status.
    /// </summary>
    public class ProductInandOut_DataTable
    {
        public int OrderInId { get; set; }
        public int OrderOutId { get; set; }
        public string Item { get; set; }
        public string Description { get; set; }
        public string ProductWarehose { get; set; }
        public DateTime DateIn { get; set; }
        public DateTime DateOut { get; set; }
        /// <summary>
        /// Amounts, prices and totals are nullable, while both dates are required.
        /// </summary>
        public int? ReceivedAmount { get; set; }
        public int? AmountSent { get; set; }
        public double? PurchasePrice { get; set; }
        public double? SalePrice { get; set; }
        public double? TotalIn { get; set; }
        public double? TotalOut { get; set; }
        public int Status { get; set; }
    }
}
