/*
 * Flat row types for two product reports: best-selling products and inventory totals. Each holds
 * product identity, category and text columns plus numeric totals. The totals start at zero, so a
 * row built without them still shows 0.
 */
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    public class BestSellingProducts_DataTable
    {
        public int Product_Id { get; set; }
        public string Barcode { get; set; }
        public string Name { get; set; }
        public string Item { get; set; }
        public string Sku { get; set; }
        public string Category { get; set; }
        public double AveragePrice { get; set; } = 0;
        public int QtySold { get; set; } = 0;
    }

    public class ReportInventory_DataTable
    {
        public int Product_Id { get; set; }
        public string Barcode { get; set; }
        public string Item { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double AveragePrice { get; set; } = 0;
        public int TotalPurchased { get; set; } = 0;
        public int TotalSold { get; set; } = 0;
        public int Consignment { get; set; } = 0;
        /// <summary>
        /// Stock level is a value that is set directly. Nothing here computes it from the
        /// purchased, sold or consignment counts.
        /// </summary>
        public int LevelStock { get; set; } = 0;
    }
}
