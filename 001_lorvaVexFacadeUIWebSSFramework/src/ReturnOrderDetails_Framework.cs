/*
 * Reads and updates return-order detail lines through one Entity Framework context that each
 * instance creates and disposes. Lines move between status rows looked up by id: the listing
 * queries filter on 1 and 2, AcceptedItems sets 2 and attaches the line to an order, the cancel
 * methods set 3 and DeleteItem sets 4, and no row is ever removed. ReceivedAmount is raised or
 * lowered by a quantity, and CancelRangeItems first subtracts it from the product's
 * default-warehouse stock. Most writes save once per line, so a failure partway leaves earlier
 * lines saved.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.Models;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ReturnOrderDetails_Framework : IDisposable
    {
        /// <summary>
        /// Shared by every method; entities loaded through Details stay tracked here, so marking
        /// them Modified updates that same instance.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once Dispose(bool) has run, so the context is disposed only on the first call.
        /// </summary>
        private bool dispose = false;

        public ReturnOrderDetails_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<OrderTempItems>> ListItemsPendingOrderReturn(string userId, int? orderId)
        {
            // Task.Run only builds the query; it runs when the caller enumerates the result, so
            // this must happen before Dispose. With orderId 0 or null it lists the user's status-1
            // (pending) lines; any other orderId lists that order's status-2 (accepted) lines. Each group key
            // includes Id, so every group is one line.
            var temp = await Task.Run(() => _context.ReturnOrderDetails
                .Where(details => (orderId == 0 || orderId == null) ? details.Employee.AspNetUserId == userId && details.OrderDetailsStatus.Id == 1 : details.ReturnOrder.Id == orderId && details.OrderDetailsStatus.Id == 2)
                .GroupBy(details => new { details.Id, Product_Id = details.Product.Id, details.Product.Item, details.Product.Description, details.InvoiceNumber, QtyRequested = details.RequestedAmount, QtyReceived = details.ReceivedAmount, BoxCond = details.BoxConditions.Name, details.Notes, details.IsAnExternalProduct }, details => new { details = details })
                .Select(g => new OrderTempItems()
                {
                    TempItem_Id = g.Key.Id,
                    Product_Id = g.Key.Product_Id,
                    Item = g.Key.Item,
                    Description = g.Key.Description,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    QtyRequested = g.Key.QtyRequested,
                    QtyReceived = g.Key.QtyReceived,
                    BoxConditions = g.Key.BoxCond,
                    Notes = g.Key.Notes,
                    IsAnExternalProduct = g.Key.IsAnExternalProduct
                })
                );

            return temp;
        }

        public async Task AddRangeItems(List<ReturnOrderDetails> returnOrderDetailsList)
        {
            // Swaps each navigation property for the tracked entity with the same id, so AddRange
            // links existing rows rather than inserting copies. Each of the five properties must
            // be non-null on input, or reading its Id throws; an id not found sets the reference
            // to null.
            returnOrderDetailsList.ForEach(x =>
            {
                x.ReturnOrder = _context.ReturnOrder.FirstOrDefault(o => o.Id == x.ReturnOrder.Id);
                x.Employee = _context.Employee.FirstOrDefault(o => o.Id == x.Employee.Id);
                x.BoxConditions = _context.BoxConditions.FirstOrDefault(o => o.Id == x.BoxConditions.Id);
                x.Product = _context.Product.FirstOrDefault(o => o.Id == x.Product.Id);
                x.OrderDetailsStatus = _context.OrderDetailsStatus.FirstOrDefault(o => o.Id == x.OrderDetailsStatus.Id);
            });

            _context.ReturnOrderDetails.AddRange(returnOrderDetailsList);
            await _context.SaveChangesAsync();
        }

        public async Task AddItem(ReturnOrderDetails returnOrderDetails)
        {
            _context.ReturnOrderDetails.Add(returnOrderDetails);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<ReturnOrderDetails>> GetDetailsPurchaseOrder(int returnOrder)
        {
            // Deferred like ListItemsPendingOrderReturn, so it must be enumerated before Dispose;
            // it keeps only status-2 lines of the given order.
            return await Task.Run(() => _context.ReturnOrderDetails.Where(orderDetails => orderDetails.ReturnOrder.Id == returnOrder && orderDetails.OrderDetailsStatus.Id == 2));
        }

        public async Task<ReturnOrderDetails> Details(int returnOrderId)
        {
            // Returns null for an unknown id; the update methods below use the result without
            // checking.
            return await _context.ReturnOrderDetails.Where(orderDetails => orderDetails.Id == returnOrderId).FirstOrDefaultAsync();
        }

        public async Task<List<ReturnOrderDetails>> DetailsByReturnOrder(int returnOrderId)
        {
            // Unlike the query above, this includes lines in every status.
            return await _context.ReturnOrderDetails.Where(orderDetails => orderDetails.ReturnOrder.Id == returnOrderId).ToListAsync();
        }

        public async Task AcceptedItems(IEnumerable<OrderTempItems> listItems, int orderId)
        {
            // ToList reads listItems completely first, so a deferred query over this context is
            // finished before the loop sends its own queries.
            foreach (var item in listItems.ToList())
            {
                var element = await Details(item.TempItem_Id);
                // Status 2 and the order are reloaded and saved once per item.
                var detailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 2);
                element.OrderDetailsStatus = detailsStatus;
                var RO = await _context.ReturnOrder.FirstOrDefaultAsync(x => x.Id == orderId);
                element.ReturnOrder = RO;
                _context.Entry(element).State = System.Data.Entity.EntityState.Modified;
                await _context.SaveChangesAsync();
            }
        }

        public async Task AddQtyToItemDetails(int orderDetailsId, int qty)
        {
            var details = await Details(orderDetailsId);
            // Adds to the stored total, e.g. 5 received plus qty 3 gives 8; nothing here compares
            // it with RequestedAmount.
            details.ReceivedAmount += qty;
            _context.Entry(details).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task CancelRangeItems(List<ReturnOrderDetails> returnOrderDetails)
        {
            foreach (var item in returnOrderDetails)
            {
                // Each line's Product must be loaded. If the product has no default warehouse, the
                // result is null and the next line throws.
                var defaultWarehouse = _context.ProductWarehouse.Where(x => x.Product.Id == item.Product.Id
                                                                           && x.IsDefaultWarehouse == true).FirstOrDefault();
                // For example, stock 20 minus 4 received gives 16. This loop must run before
                // ReceivedAmount is zeroed below, or zero would be subtracted.
                defaultWarehouse.Qty = defaultWarehouse.Qty - item.ReceivedAmount;
                _context.Entry(defaultWarehouse).State = EntityState.Modified;
                await _context.SaveChangesAsync();
            }

            returnOrderDetails.ForEach(x =>
            {
                x.ReceivedAmount = 0;
                // Status 3 is queried once per line.
                x.OrderDetailsStatus = _context.OrderDetailsStatus.FirstOrDefault(o => o.Id == 3);
            });

            foreach (var item in returnOrderDetails)
            {
                // Marked Modified and saved one line at a time, after all the stock changes have
                // been saved.
                _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
                await _context.SaveChangesAsync();
            }
        }

        public async Task RemoveQtyToItemDetails(int orderDetailsId, int qty)
        {
            var details = await Details(orderDetailsId);
            // Reverses AddQtyToItemDetails, e.g. 8 minus 3 gives 5; a qty above the current total
            // makes it negative.
            details.ReceivedAmount -= qty;
            _context.Entry(details).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task CancelItem(int id)
        {
            var item = await Details(id);
            var detailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 3);
            // Only the status changes; unlike CancelRangeItems, ReceivedAmount and warehouse stock
            // are left as they are.
            item.OrderDetailsStatus = detailsStatus;
            _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task DeleteItem(int id)
        {
            var item = await Details(id);
            var detailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 4);
            // The row stays in the table and is only marked with status 4.
            item.OrderDetailsStatus = detailsStatus;
            _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        #region Dispose
        /// <summary>
        /// disposed is true from Dispose() and false from the finalizer, which leaves the context
        /// alone.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
                dispose = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        ~ReturnOrderDetails_Framework()
        {
            Dispose(false);
        }
        #endregion
    }
}
