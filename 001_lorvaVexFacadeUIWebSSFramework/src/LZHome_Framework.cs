/*
 * Builds dashboard figures from one database context that each instance creates and owns. Details
 * awaits four counting helpers in turn, each run on a thread-pool task against that context, and
 * packs their results into a view model. The three per-month methods return unexecuted queries
 * over the past year, grouped by year and month, so the database is only read when the caller
 * enumerates them. Disposal releases the context once.
 */
using System;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class LZHome_Framework : IDisposable
    {
        /// <summary>
        /// Every query here uses this one context, and a DbContext must not be used by two
        /// operations at once.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once cleanup has run, so later Dispose calls do nothing.
        /// </summary>
        private bool dispose = false;

        public LZHome_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Sums price times quantity for rows in warehouse 2 that are flagged as default and whose
        /// product is enabled. A missing price counts as 0, and the nullable cast turns the sum
        /// over no rows into null, which then becomes 0. For example, prices 10 and null with
        /// quantities 3 and 4 give 30.
        /// </summary>
        private async Task<double> GetInventoryValue()
        {
           return await Task.Run(() =>
           {
               return _context.ProductWarehouse
                  .Where(prodWare => prodWare.Warehouse.Id == 2 && prodWare.IsDefaultWarehouse == true && prodWare.Product.Enable == true)
                  .Sum(prodWare => (double?)((prodWare.Product.Price ?? 0) * prodWare.Qty)) ?? 0;
           });
        }
        /// <summary>
        /// Counts entry orders with status id 5. The two helpers below do the same for shipping
        /// orders and transfers.
        /// </summary>
        private async Task<int> GetTotalEntryCopiers()
        {
            return await Task.Run(() =>
            {
                return _context.LZEntryOrder.Where(entryOrder => entryOrder.OrderStatus.Id == 5).Count();
            });
        }
        private async Task<int> GetTotalShippingCopiers()
        {
            return await Task.Run(() =>
            {
                return _context.LZShippingOrder.Where(shippingOrder => shippingOrder.OrderStatus.Id == 5).Count();
            });
        }
        private async Task<int> GetTotalTransfers()
        {
            return await Task.Run(() =>
            {
                return _context.OrderTransfer.Where(transfer => transfer.OrderStatus.Id == 5).Count();
            });
        }

        /// <summary>
        /// Each await finishes before the next helper starts, so the four queries never overlap on
        /// the shared context.
        /// </summary>
        public async Task<LZHome_ViewModel> Details()
        {
            double inventoryValue = await GetInventoryValue();
            int totalEntryes = await GetTotalEntryCopiers();
            int totaShipping = await GetTotalShippingCopiers();
            int totalTransers = await GetTotalTransfers();

            var lzHomeViewModel = new LZHome_ViewModel()
            {
                InventoryValue = inventoryValue,
                TotalEntryCopiers = totalEntryes,
                TotalShippingCopiers = totaShipping,
                TotalTransfers = totalTransers
            };
            return lzHomeViewModel;

        }

        public IQueryable<CharListOrders> EntryCopiersPerMonth()
        {
            // The window runs from exactly one year ago (excluded) up to now. A run in mid-month
            // can therefore yield up to thirteen groups, with the first and last months only
            // partly covered.
            var startCurrentMont = DateTime.Now.AddYears(-1);
            var endCurrentMont = DateTime.Now;
            var res = _context.LZEntryOrder
                .Where(entry => (entry.OrderStatus.Id == 1 || entry.OrderStatus.Id == 5)
                && entry.Date > startCurrentMont && entry.Date <= endCurrentMont)
                .GroupBy(entry => new { entry.Date.Year, entry.Date.Month })
                .Select(g => new CharListOrders()
                {
                    Year = g.Key.Year,
                    Month = g.Key.Month,
                    Qty = g.Count()
                }).OrderBy(x => x.Year).ThenBy(x=> x.Month);

             // The query is still unexecuted and needs the context, so it must be enumerated
             // before this instance is disposed.
             return res;
        }

        /// <summary>
        /// Same query as EntryCopiersPerMonth, over shipping orders.
        /// </summary>
        public IQueryable<CharListOrders> ShippingCopiersPerMoth()
        {
            var startCurrentMont = DateTime.Now.AddYears(-1);
            var endCurrentMont = DateTime.Now;
            var res = _context.LZShippingOrder
                .Where(shippingOrder => (shippingOrder.OrderStatus.Id == 1 || shippingOrder.OrderStatus.Id == 5) 
                && shippingOrder.Date > startCurrentMont && shippingOrder.Date <= endCurrentMont)
                .GroupBy(shippingOrder => new { shippingOrder.Date.Year, shippingOrder.Date.Month })
                .Select(g => new CharListOrders()
                {
                    Year = g.Key.Year,
                    Month = g.Key.Month,
                    Qty = g.Count()
                }).OrderBy(x => x.Year).ThenBy(x=> x.Month);

            return res;
        }
        /// <summary>
        /// Same query again, over transfers.
        /// </summary>
        public IQueryable<CharListOrders> TransferCopiersPerMoth()
        {
            var startCurrentMont = DateTime.Now.AddYears(-1);
            var endCurrentMont = DateTime.Now;

            var res = _context.OrderTransfer.Where(transferLZ => (transferLZ.OrderStatus.Id == 1 || transferLZ.OrderStatus.Id == 5) 
            && transferLZ.Date > startCurrentMont && transferLZ.Date <= endCurrentMont)
                .GroupBy(transferLZ => new { transferLZ.Date.Year, transferLZ.Date.Month })
                .Select(g => new CharListOrders()
                {
                    Year = g.Key.Year,
                    Month = g.Key.Month,
                    Qty = g.Count()
                }).OrderBy(x => x.Year).ThenBy(x=> x.Month);

            return res;
        }
        /// <summary>
        /// The flag is true when called from Dispose and false from the finalizer. The context is
        /// disposed only in the first case, because during finalization other managed objects may
        /// already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
                this.dispose = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
        ~LZHome_Framework()
        {
            Dispose(false);
        }
    }
}
