using System;
using System.Collections.Generic;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    /// <summary>
    /// Dashboard figures. Counts are int, sales figures are double and inventory and price totals
    /// are decimal, so combining them needs explicit conversion.
    /// </summary>
    public class Home_ViewModel
    {
        /// <summary>
        /// Starts the three lists as empty sets so a view can enumerate them without a null check.
        /// Assigning null through the setters undoes this.
        /// </summary>
        public Home_ViewModel()
        {
            this.LastProductsAdd = new HashSet<LastProductsAdd>();
            this.LastShippingOrders = new HashSet<LastShippingOrders>();
            this.MostSelledProducts = new HashSet<MostSelledProducts>();
        }

        /// <summary>
        /// total consignacion copiadoras
        /// </summary>
        public Nullable<double> TotalConsignation { get; set; }
        /// <summary>
        /// Numero de productos
        /// </summary>
        public int NumProducts { get; set; }
        /// <summary>
        /// Ordenes de entrada
        /// </summary>
        public int NumOrdersIn { get; set; }
        /// <summary>
        /// Ordenes de salida
        /// </summary>
        public int NumOrdersOut { get; set; }
        /// <summary>
        /// Numero de empleados
        /// </summary>
        public int NumEmployes { get; set; }
        /// <summary>
        /// Productos en stock
        /// </summary>
        public int NumProductsInStock { get; set; }

        /// <summary>
        /// Ventas semanales
        /// </summary>
        public double WeeklySales { get; set; }
        /// <summary>
        /// Ventas anuales
        /// </summary>
        public double AnnualSales { get; set; }
        /// <summary>
        /// Ventas totales
        /// </summary>
        public double TotalSales { get; set; }

        /// <summary>
        /// Ordenes de entrada pendientes
        /// </summary>
        public int OrdersInPending { get; set; }
        /// <summary>
        /// Ordenes de entrada canceladas
        /// </summary>
        public int OrdersInCanceled { get; set; }
        /// <summary>
        /// Ordenes de salida pendientes
        /// </summary>
        public int OrdersOutPending { get; set; }
        /// <summary>
        /// Ordenes de salida canceladas
        /// </summary>
        public int OrdersOutCanceled { get; set; }

        /// <summary>
        /// Declared as IEnumerable, so callers may assign any sequence, such as a query result, in
        /// place of the HashSet.
        /// </summary>
        public IEnumerable<LastProductsAdd> LastProductsAdd { get; set; }
        public IEnumerable<LastShippingOrders> LastShippingOrders { get; set; }
        public IEnumerable<MostSelledProducts> MostSelledProducts { get; set; }

        /// <summary>
        /// InventoryValue, PrecioVenta and PrecioCompra are decimal totals, separate from the
        /// double sales fields above.
        /// </summary>
        public decimal InventoryValue { get; set; }
        public decimal PrecioVenta { get; set; }
        public decimal PrecioCompra { get; set; }

        /// <summary>
        /// These three decimals and the matching C-suffixed ones below are filled independently.
        /// Nothing here ties one set to the other.
        /// </summary>
        public decimal Juegeteerotico { get; set; }
        public decimal Lenceria { get; set; }
        public decimal Orgie { get; set; }

        public decimal JuegeteeroticoC { get; set; }
        public decimal LenceriaC { get; set; }
        public decimal OrgieC { get; set; }

        /// <summary>
        /// A decimal even though it is named like a count.
        /// </summary>
        public decimal OrderProducts { get; set; }

        /// <summary>
        /// Pastillas and Sobres each have a C-suffixed counterpart, following the same pattern as
        /// the fields above.
        /// </summary>
        public decimal Pastillas { get; set; }

        public decimal Sobres { get; set; }

        public decimal PastillasC { get; set; }

        public decimal SobresC { get; set; }

        /// <summary>
        /// DateTime defaults to DateTime.MinValue when it is never assigned, so a view must not
        /// assume a real year boundary.
        /// </summary>
        public DateTime endyear { get; set; }
        public DateTime staryear { get; set; }

    }

    /// <summary>
    /// One point of a monthly series: Year and Month identify the bucket, and Qty is its count.
    /// </summary>
    public class CharListOrders
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Qty { get; set; }

    }

    /// <summary>
    /// The product subset of the dashboard figures, with the same meaning as the fields of the same
    /// name in Home_ViewModel.
    /// </summary>
    public class ProductInformation
    {
        /// <summary>
        /// Numero de productos
        /// </summary>
        public int NumProducts { get; set; }
        /// <summary>
        /// Productos en stock
        /// </summary>
        public int NumProductsInStock { get; set; }

        public decimal InventoryValue { get; set; }
    }

    /// <summary>
    /// Sales totals held as double, matching the fields in Home_ViewModel.
    /// </summary>
    public class SalesPerDates
    {
        /// <summary>
        /// Ventas semanales
        /// </summary>
        public double WeeklySales { get; set; }
        /// <summary>
        /// Ventas anuales
        /// </summary>
        public double AnnualSales { get; set; }
        /// <summary>
        /// Ventas totales
        /// </summary>
        public double TotalSales { get; set; }
    }

    /// <summary>
    /// A recently added product as listed on the dashboard. Register may be null.
    /// </summary>
    public class LastProductsAdd 
    {
        public int Id { get; set; }
        public string Item { get; set; }
        public string Description { get; set; }
        public string UrlImage { get; set; }
        public Nullable<System.DateTime> Register { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
    }

    /// <summary>
    /// A recent shipping order. Qty counts units and Total is a double amount.
    /// </summary>
    public class LastShippingOrders
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Cantidad de unidades
        /// </summary>
        public int Qty { get; set; }
        public double Total { get; set; }
    }

    /// <summary>
    /// A best-selling product. Qty counts sales, not units in stock.
    /// </summary>
    public class MostSelledProducts
    {
        public int Id { get; set; }
        public string Item { get; set; }
        /// <summary>
        /// Cantidad de veces que se ha vendido este producto
        /// </summary>
        public int Qty { get; set; }
        public double Total { get; set; }
    }
}
