/*
 * Flat row for showing one shipping or sale order line in a table. It holds plain values taken
 * from the order, its people, its sales channel and its product, and has no navigation properties
 * or logic of its own.
 */
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    public class ShippingOrder_DataTable
    {
        public int Order_Id { get; set; }
        public int OrderOut_Id { get; set; }
        public string Invoice { get; set; }
        public DateTime Date { get; set; }
        public string Employee { get; set; }
        public string Seller { get; set; }
        public string Customer { get; set; }
        public string ProductName { get; set; }
        public string CategoriaProducto { get; set; }
        public string Barcode { get; set; }
        public int Qty { get; set; }
        public double SalePrice { get; set; }
        /// <summary>
        /// SubTotal, Discount and Total are stored as given. Nothing here works one out from the
        /// others, so whatever fills the row must keep them consistent.
        /// </summary>
        public double SubTotal { get; set; }
        public double Discount { get; set; }
        public double Total { get; set; }
        public int TotalProducts { get; set; }
        public string CanalDeVenta { get; set; }
        public string Notas { get; set; }
        public int OrderStatus_Id { get; set; }
    }
}
