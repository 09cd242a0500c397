using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for inventory: a product's quantity in one warehouse and sub-location, with
    /// its item, codes, description, prices, stock thresholds, purchase and sales counts, units and
    /// main image.
    /// </summary>
    public class InventoryProducts_DataTable
    {
        public int Id { get; set; }
        public int Product_Id { get; set; }
        public int Quantity { get; set; }
        public string Item { get; set; }
        public string Codebar { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// AveragePrice and BasePrice are doubles, so sums over many rows carry binary rounding.
        /// </summary>
        public double AveragePrice { get; set; }
        public string Warehouse { get; set; }
        public string SubLocation { get; set; }
        public bool Enable { get; set; }
        public string Sku { get; set; }
        public int LowBalance { get; set; }
        public int TargetStockLevel { get; set; }
        public string ProductName { get; set; }
        public string Nombre { get; set; }
        public int Purchases { get; set; }
        public int Sales { get; set; }
        public string Units { get; set; }
        public double BasePrice { get; set; }
        public string MainImage { get; set; }
    }
}
