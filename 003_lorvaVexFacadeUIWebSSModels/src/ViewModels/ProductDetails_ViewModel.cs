/*
 * Bundles what a product detail page needs: the product entity, sold counts, per-date purchase and
 * sale totals for charts, order detail lines and a list of strings.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductDetails_ViewModel
    {
        /// <summary>
        /// Four of the collections start empty, so a view can enumerate them at once. listaimage
        /// and ListOrderDetailsPO are not set here and stay null until assigned.
        /// </summary>
        public ProductDetails_ViewModel()
        {
            this.PurchasesInCurrentMonth = new HashSet<ProductChartListOrders>();
            this.SalesInCurrentMonth = new HashSet<ProductChartListOrders>();
            this.ListOrderDetailsOrderIn = new HashSet<OrderDetails>();
            this.ListOrderDetailsOrderOut = new HashSet<OrderDetails>();
        }
        public List<string> listaimage { get; set; }
        public int ProductSoldInCurrentMont { get; set; } 
        public int ProductSoldInLast24Hours { get; set; }
        public IEnumerable<ProductChartListOrders> PurchasesInCurrentMonth { get; set; }
        public IEnumerable<ProductChartListOrders> SalesInCurrentMonth { get; set; }
        public Product ProductDetails { get; set; }
        public IEnumerable<OrderDetails> ListOrderDetailsOrderIn { get; set; }
        public IEnumerable<OrderDetails> ListOrderDetailsOrderOut { get; set; }
        public IEnumerable<PurchaseOrderDetails> ListOrderDetailsPO { get; set; }
    }

    /// <summary>
    /// One chart point: a nullable date with its integer total.
    /// </summary>
    public class ProductChartListOrders
    {
        public DateTime? Date { get; set; }
        public int Total { get; set; }
    }
}
