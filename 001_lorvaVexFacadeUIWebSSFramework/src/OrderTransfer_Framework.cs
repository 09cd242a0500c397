/*
 * Provides async reads and writes of transfer orders through one ServerDbContext, which each
 * instance creates in its constructor and releases on Dispose. Reads either project transfers into
 * table rows or filter them by a fixed status Id. Writes first reload the related employee, status
 * and warehouses by Id from the same context and then save. ConfirmOrder and CancelOrder load one
 * order, set a fixed status, stamp times and save.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class OrderTransfer_Framework : IDisposable
    {
        /// <summary>
        /// Shared by every method, so all reads and writes in one instance use the same change
        /// tracker.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once disposal runs, so the context is disposed at most once.
        /// </summary>
        private bool dispose = false;

        public OrderTransfer_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<DataTableOrderTransfer_ViewModel>> GetListTransfersDataTable()
        {
            // Task.Run only builds the query, which runs later when the caller enumerates the
            // result. The instance must therefore stay undisposed until then.
            var list = await Task.Run(() => _context.OrderTransfer.Select(order => new
            {
                Id = order.Id,
                Date = order.Date,
                Responsible = order.Employee.Name + " " + order.Employee.LastName,
                TrackingNumber = order.TrackingNumber,
                FromWarehouse = order.FromWarehouse.Name,
                ToWarehouse = order.ToWarehouse.Name,
                Notes = order.Notes,
                Status = order.OrderStatus.Name,
                ClassName = order.OrderStatus.Colors.ClassName
            }).GroupBy(a => new { a.Id, a.Date, a.Responsible, a.TrackingNumber, a.FromWarehouse, a.ToWarehouse, a.Notes, a.Status, a.ClassName })
                    .Select(g => new DataTableOrderTransfer_ViewModel()
                    {
                        OrderTransfer_Id = g.Key.Id,
                        Date = g.Key.Date,
                        Responsible = g.Key.Responsible,
                        TrackingNumber = g.Key.TrackingNumber,
                        FromWarehouse = g.Key.FromWarehouse,
                        ToWarehouse = g.Key.ToWarehouse,
                        Notes = g.Key.Notes,
                        Status = g.Key.Status,
                        ClassName = g.Key.ClassName,
                    }));

            return list;
        }

        public async Task<IEnumerable<OrderTransfer>> GetListTransfersInTransit()
        {
            // Materialized with ToListAsync, so the result stays usable after disposal.
            return await _context.OrderTransfer.Where(x => x.OrderStatus.Id == 7).ToListAsync();
        }

        public async Task<IEnumerable<OrderTransfer>> GetListTransfersDelivered()
        {
            return await _context.OrderTransfer.Where(x => x.OrderStatus.Id == 8).ToListAsync();
        }

        public async Task Create(OrderTransfer orderTransfer)
        {
            // Swaps the caller's stub references for entities tracked by this context, so Add
            // links to existing rows rather than inserting them again. An Id with no match sets
            // the reference to null. A null Employee, OrderStatus or warehouse on input throws
            // when its Id is read.
            orderTransfer.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderTransfer.Employee.Id);
            orderTransfer.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == orderTransfer.OrderStatus.Id);
            orderTransfer.FromWarehouse = await _context.Warehouse.FirstOrDefaultAsync(x => x.Id == orderTransfer.FromWarehouse.Id);
            orderTransfer.ToWarehouse = await _context.Warehouse.FirstOrDefaultAsync(x => x.Id == orderTransfer.ToWarehouse.Id);
            _context.OrderTransfer.Add(orderTransfer);
            await _context.SaveChangesAsync();
        }

        public async Task<OrderTransfer> Details(int id)
        {
            return await _context.OrderTransfer.Where(orderTransfer => orderTransfer.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(OrderTransfer orderTransfer)
        {
            orderTransfer.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderTransfer.Employee.Id);
            orderTransfer.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == orderTransfer.OrderStatus.Id);
            orderTransfer.FromWarehouse = await _context.Warehouse.FirstOrDefaultAsync(x => x.Id == orderTransfer.FromWarehouse.Id);
            orderTransfer.ToWarehouse = await _context.Warehouse.FirstOrDefaultAsync(x => x.Id == orderTransfer.ToWarehouse.Id);
            // Attaches the detached object and marks its scalar properties as changed, so
            // SaveChangesAsync writes every column of the row.
            _context.Entry(orderTransfer).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task ConfirmOrder(int orderId)
        {

            var order = await _context.OrderTransfer.FirstOrDefaultAsync(x => x.Id == orderId);
            // If no transfer has orderId, order is null and this line throws before anything is
            // saved.
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5);
            order.LastUpdate = DateTime.Now;
            // Both timestamps take local time from two separate DateTime.Now calls, so they may
            // differ slightly.
            order.OrderConfirmDate = DateTime.Now;

            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task CancelOrder(int orderId)
        {
            var order = await _context.OrderTransfer.FirstOrDefaultAsync(x => x.Id == orderId);
            // Unlike ConfirmOrder, only LastUpdate is stamped here.
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                // The context is disposed only on the explicit path, because the finalizer passes
                // false.
                if (disposed)
                {
                    _context.Dispose();
                }
            }
            dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The context is already released, so the finalizer call is skipped.
            GC.SuppressFinalize(this);
        }
        ~OrderTransfer_Framework()
        {
            Dispose(false);
        }
    }
}
