/*
 * Reads and updates order transfer detail rows through one Entity Framework context that each
 * instance creates and owns. Listing takes one of two paths: with no order id it returns the
 * user's rows with status 1 and order type 5, otherwise the rows of that order with status 2,
 * mapped to copier view models. AcceptedItems moves items to status 2 under a given order, and
 * CancelItem and DeleteItem only set status 3 or 4, so rows are never removed. Create and EditItem
 * first replace each related object with the entity loaded by its id from the same context, then
 * save.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class OrderTransferDetails_Framework : System.IDisposable
    {
        /// <summary>
        /// Shared by every method, so every entity these methods load stays tracked by this context
        /// until Dispose.
        /// </summary>
        private readonly ServerDbContext _context;

        public OrderTransferDetails_Framework()
        {
            _context = new ServerDbContext();
        }

        // Items Copier
        public async Task<IEnumerable<DetailsCopier_ViewModel>> ListPendingTransferItems(string userId, int? orderId)
        {
            IEnumerable<OrderTransferDetails> items = new List<OrderTransferDetails>();
            // Null and zero both take the first branch: orderId 0 lists this user's rows with
            // status 1 and type 5, while orderId 7 lists every row of transfer 7 with status 2 for
            // any user.
            if (orderId == null || orderId == 0)
            {
                items = await _context.OrderTransferDetails.Where(x => x.Employee.AspNetUserId == userId).Where(x => x.OrderDetailsStatus.Id == 1 && x.OrderType.Id == 5).ToListAsync();
            }
            else
            {
                items = await _context.OrderTransferDetails.Where(x => x.OrderTransfer.Id == orderId).Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();

            }
            // This Select is deferred and runs in memory when the caller enumerates, so the
            // context must not be disposed yet; a missing Prefix or ProductConditions gives an
            // empty string and a null Meter gives "0".
            return items.Select(x => new DetailsCopier_ViewModel()
            {
                EntryCopier_Id = x.Id,
                Serie = x.Product.BarCode,
                Model = x.Product.Prefix == null ? "" : x.Product.Prefix.Description,
                Conditions = x.Product.ProductConditions == null ? "" : x.Product.ProductConditions.Name,
                Meter = x.Product.Meter?.ToString() ?? "0",
                Accesories = x.Product.Accesories,
                Qty = x.Qty,
                Notes = x.Product.Notes_VelvoNo,

            });
        }
        public async Task Create(OrderTransferDetails orderTransferDetails)
        {
            // Each related object must be non-null and carry an Id; it is swapped for this
            // context's instance, and an unknown id leaves the property null.
            orderTransferDetails.OrderTransfer = await _context.OrderTransfer.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.OrderTransfer.Id);
            orderTransferDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.Employee.Id);
            orderTransferDetails.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.Product.Id);
            orderTransferDetails.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.OrderDetailsStatus.Id);
            orderTransferDetails.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.OrderType.Id);

            // Add marks the detail row for insert when SaveChangesAsync runs.
            _context.OrderTransferDetails.Add(orderTransferDetails);
            await _context.SaveChangesAsync();
        }

        public async Task<OrderTransferDetails> Details(int id)
        {
            return await _context.OrderTransferDetails.Where(orderDetails => orderDetails.Id == id).FirstOrDefaultAsync();
        }

        public async Task EditItem(OrderTransferDetails orderTransferDetails)
        {
            // Same lookups as Create, so the related objects saved are this context's instances.
            orderTransferDetails.OrderTransfer = await _context.OrderTransfer.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.OrderTransfer.Id);
            orderTransferDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.Employee.Id);
            orderTransferDetails.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.Product.Id);
            orderTransferDetails.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.OrderDetailsStatus.Id);
            orderTransferDetails.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == orderTransferDetails.OrderType.Id);
            // Modified makes the save update every column of the row from the passed object's
            // values.
            _context.Entry(orderTransferDetails).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        public async Task AcceptedItems(IEnumerable<DetailsCopier_ViewModel> listItems, int orderId, int orderType)
        {
            foreach (var item in listItems)
            {
                // Each item is loaded and saved on its own, so if a later item fails, earlier
                // items stay saved.
                var orderItem = await _context.OrderTransferDetails.FirstOrDefaultAsync(x => x.Id == item.EntryCopier_Id);
                // Status 2 is the one ListPendingTransferItems reads for a given order, so
                // accepted items appear in that order's list.
                orderItem.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 2);
                orderItem.OrderTransfer = await _context.OrderTransfer.FirstOrDefaultAsync(x => x.Id == orderId);
                _context.Entry(orderItem).State = EntityState.Modified;
                await _context.SaveChangesAsync();
            }
        }
        public async Task CancelItem(int id)
        {
            var item = await _context.OrderTransferDetails.FirstOrDefaultAsync(x => x.Id == id);
            // The row is kept; only its status changes to 3.
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 3);
            _context.Entry(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        public async Task DeleteItem(int id)
        {
            var item = await _context.OrderTransferDetails.FirstOrDefaultAsync(x => x.Id == id);
            // Deleting is a status change to 4, which takes the row out of both listings.
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 4);
            _context.Entry(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        private bool dispose = false;
        /// <summary>
        /// The flag keeps the context from being disposed twice; the finalizer passes false, so the
        /// context is only disposed through the public Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
                if (disposed)
                    this._context.Dispose();
            this.dispose = true;
        }


        ~OrderTransferDetails_Framework()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is skipped.
            System.GC.SuppressFinalize(this);
        }
    }
}
