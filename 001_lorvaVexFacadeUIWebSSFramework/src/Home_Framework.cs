/*
 * Builds the figures for a home dashboard from a ServerDbContext that each instance creates and
 * owns. Details runs one query that yields a single row of order, employee and status counts. It
 * then fills the remaining view-model members by calling the other query methods. The chart and
 * list methods return deferred queries bound to the shared context, so callers must enumerate them
 * before Dispose closes it. Dispose and the finalizer share a flag so the context is released at
 * most once.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public partial class Home_Framework : IDisposable
    {
        /// <summary>
        /// Every query in the class runs through this one context, so enumerating a returned query
        /// after disposal fails.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set by the first Dispose(bool) call, so later calls skip disposing the context again.
        /// </summary>
        private bool dispose = false;

        /// <summary>
        /// Values match DateTime.Month, from 1 to 12.
        /// </summary>
        private enum Months
        {
            January = 1,
            February = 2,
            March = 3,
            April = 4,
            May = 5,
            June = 6,
            July = 7,
            August = 8,
            September = 9,
            October = 10,
            November = 11,
            December = 12
        }

        /// <summary>
        /// Each instance opens its own context, so callers should dispose the instance or wrap it
        /// in a using block.
        /// </summary>
        public Home_Framework()
        {
            _context = new ServerDbContext();
        }

        public Home_ViewModel Details()
        {
            // This count runs against the database immediately, before the main query is built.
            int numProducts = GetNumProducts(); // Obtenemos número de productos

            // The result may be null, and the projection below falls back to 0 for both fields it
            // reads.
            ProductInformation products = GetProductInformation(); // Obtenemos información del producto (cantidad de productos y valor del inventarioS)

            // The one-element list gives exactly one outer row, and joining on 1 equals 1 into a
            // group attaches every row of each table to it. Grouping by the count key then yields
            // a single group whose Key holds the counts. For example, OrderIn rows with statuses
            // 1, 5, 3 and 1 give NumOrdersIn 3, OrdersInPending 2 and OrdersInCanceled 1.
            var q = from homeModel in new List<string> { "" }
                    join entryes in _context.OrderIn on 1 equals 1 into entryG
                    join sales in _context.OrderOut on 1 equals 1 into salesG
                    join employee in _context.Employee on 1 equals 1 into empG
                    group new { entryG, salesG, empG } by new
                    {
                        // Status ids 1 (pending) and 5 (confirmed) are counted together here; the
                        // pending counts below use id 1 and the canceled counts id 3.
                        NumOrdersIn = entryG.Where(x => x.OrderStatus.Id == 1 || x.OrderStatus.Id == 5).Count(),
                        NumOrdersOut = salesG.Where(x => x.OrderStatus.Id == 1 || x.OrderStatus.Id == 5).Count(),
                        NumEmployes = empG.Count(),
                        OrdersInPending = entryG.Where(x => x.OrderStatus.Id == 1).Count(),
                        OrdersInCanceled = entryG.Where(x => x.OrderStatus.Id == 3).Count(),
                        OrdersOutPending = salesG.Where(x => x.OrderStatus.Id == 1).Count(),
                        OrdersOutCanceled = salesG.Where(x => x.OrderStatus.Id == 3).Count()
                    } into g
                    select g;


            // The Get calls in this selector build their own queries for the view model. Their
            // results are assigned as returned.
            var lista = q.Select(g => new Home_ViewModel
            {
                NumProducts = numProducts,
                NumOrdersIn = g.Key.NumOrdersIn,
                NumOrdersOut = g.Key.NumOrdersOut,
                NumEmployes = g.Key.NumEmployes,
                NumProductsInStock = products != null ? products.NumProductsInStock : 0,
                OrdersInPending = g.Key.OrdersInPending,
                OrdersInCanceled = g.Key.OrdersInCanceled,
                OrdersOutPending = g.Key.OrdersOutPending,
                OrdersOutCanceled = g.Key.OrdersOutCanceled,
                LastProductsAdd = GetLastProductsAdd(),
                LastShippingOrders = GetLastShippingOrders(),
                MostSelledProducts = GetMostSelledProducts(),
                InventoryValue = products != null ? products.InventoryValue : 0
            });

            // Returns the single row, or null if the query yields none.
            return lista?.FirstOrDefault();
        }

        public IQueryable<CharListOrders> PurchasesPerMonth()
        {
            // The window covers the last year up to the current moment in local time. The instant
            // exactly one year back is excluded.
            DateTime startCurrentMont = DateTime.Now.AddYears(-1);
            DateTime endCurrentMont = DateTime.Now;

            // Counts incoming orders with status 1 or 5 in each calendar month. Months with no
            // orders produce no row rather than a zero. A window starting mid-month touches up to
            // 13 months: the partial month a year back and the current partial month.
            var history = (from order in _context.OrderIn
                           where (order.OrderStatus.Id == 1 || order.OrderStatus.Id == 5)
                           && (order.Date > startCurrentMont && order.Date <= endCurrentMont)
                           group new { order } by new { order.Date.Year, order.Date.Month } into g
                           select new CharListOrders
                           {
                               Year = g.Key.Year,
                               Month = g.Key.Month,
                               Qty = g.Count()
                           }).OrderBy(x => x.Year).ThenBy(x => x.Month);
            // The query runs when enumerated, but its window bounds were fixed when this method
            // was called.
            return history;
        }

        /// <summary>
        /// Applies the same window, status filter and monthly grouping as PurchasesPerMonth, but to
        /// outgoing orders.
        /// </summary>
        public IQueryable<CharListOrders> SalesPerMonth()
        {
            DateTime startCurrentMont = DateTime.Now.AddYears(-1);
            DateTime endCurrentMont = DateTime.Now;

            var history = (from order in _context.OrderOut
                           where (order.OrderStatus.Id == 1 || order.OrderStatus.Id == 5)
                           && (order.Date > startCurrentMont && order.Date <= endCurrentMont)
                           group new { order } by new { order.Date.Year, order.Date.Month } into g
                           select new CharListOrders
                           {
                               Year = g.Key.Year,
                               Month = g.Key.Month,
                               Qty = g.Count()
                           }).OrderBy(x => x.Year).ThenBy(x => x.Month);
            return history;
        }

        /// <summary>
        /// No Enable filter is applied, so disabled products are counted too.
        /// </summary>
        public int GetNumProducts()
        {
            return (from products in _context.Product
                    select products).Count();
        }

        /// <summary>
        /// Sums AmountSent times SalePrice over detail lines with status 1 or 2 that belong to
        /// outgoing orders with status 1 or 5.
        /// </summary>
        public SalesPerDates GetSalesPerDates()
        {
            // WeeklySales is computed from these month bounds, not from a seven-day span.
            DateTime startCurrentWeek = DateTime.Now.FirstDayOfMonth(); //Variables para obtener el primer día del mes actual y el último día del mes actual
            DateTime endCurrentWeek = DateTime.Now.LastDayOfMonth();

            DateTime startCurrentYear = DateTime.Now.FirstDayOfYear(); //Variables para obtener el primer día del año actual y el último día del año actual
            DateTime endCurrentYear = DateTime.Now.LastDayOfYear();

            // The three sums below reuse this filter, and each one runs as a separate database
            // query.
            var retlist = from order in _context.OrderOut
                          from details in order.OrderDetails
                          where
                              (order.OrderStatus.Id == 1 || order.OrderStatus.Id == 5)
                              && (details.OrderDetailsStatus.Id == 1 || details.OrderDetailsStatus.Id == 2)
                          select details;

            SalesPerDates salesPerDates = new SalesPerDates();
            // Sum over nullable products returns null when no line matches, and ?? 0 turns that
            // into 0. Lines of 2×10 and 3×5 inside the range give 35.
            salesPerDates.WeeklySales = retlist.Where(x => x.OrderOut.Date >= startCurrentWeek && x.OrderOut.Date <= endCurrentWeek).Sum(x => x.AmountSent * x.SalePrice) ?? 0;
            salesPerDates.AnnualSales = retlist.Where(x => x.OrderOut.Date >= startCurrentYear && x.OrderOut.Date <= endCurrentYear).Sum(x => x.AmountSent * x.SalePrice) ?? 0;
            salesPerDates.TotalSales = retlist.Sum(x => x.AmountSent * x.SalePrice) ?? 0;

            return salesPerDates;
        }

        /// <summary>
        /// Each product-warehouse pair forms a row, so a product held in two warehouses fills two
        /// of the 15 slots. Products with no warehouse row are left out.
        /// </summary>
        public IEnumerable<LastProductsAdd> GetLastProductsAdd()
        {
            return (from products in _context.Product
                    from prodWare in products.ProductWarehouse
                    where
                        products.Enable == true
                    select new LastProductsAdd
                    {
                        Id = products.Id,
                        Item = products.Item,
                        Description = products.Description,
                        UrlImage = products.ImagePart.FirstOrDefault().UrlImage,
                        Register = products.SystemFields.CreationDate,
                        Location = prodWare.Warehouse.Name,
                        SubLocation = prodWare.SubLocation
                    }).OrderByDescending(x => x.Id).Take(15); //El número es la cantidad de productos (FIFO)
        }

        /// <summary>
        /// Detail lines are grouped per order. Lines with status 3 or 4 are left out of Qty and
        /// Total, and an order with only such lines shows 0 for both. An order with no detail lines
        /// never appears. Lines of 2 at 10 and 1 at 5 with status 3 give Qty 2 and Total 20.
        /// </summary>
        public IEnumerable<LastShippingOrders> GetLastShippingOrders()
        {
            var lastshipping = from order in _context.OrderOut
                               from details in order.OrderDetails
                               group new { details.AmountSent, details.SalePrice, details.OrderDetailsStatus }
                               by new { order.Id, order.Date }
                               into g
                               select new LastShippingOrders
                               {
                                   Id = g.Key.Id,
                                   Date = g.Key.Date,
                                   Qty = g.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4).Sum(x => x.AmountSent) ?? 0,
                                   Total = g.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4).Sum(x => x.SalePrice * x.AmountSent) ?? 0
                               };
            // Keeps the 15 orders with the highest Id.
            return lastshipping.OrderByDescending(x => x.Id).Take(15); //El número es la cantidad de orden (FIFO)
        }

        public void Dispose()
        {
            Dispose(true);
            // Once disposed, the finalizer no longer needs to run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The argument is true only when called from Dispose(). The finalizer passes false so that
        /// the managed context is left alone during finalization, and the flag is set in both
        /// cases.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
            }
            dispose = true;
        }

        ~Home_Framework()
        {
            // Runs only if Dispose was never called, because Dispose suppresses finalization.
            Dispose(false);
        }
    }
}
