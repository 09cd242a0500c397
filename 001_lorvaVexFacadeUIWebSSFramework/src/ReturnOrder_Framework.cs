/*
 * Reads and updates return orders through a single Entity Framework context that each instance
 * creates and frees through the dispose pattern. The list methods either project orders into grid
 * rows or hand back the raw query. Create and Edit replace the order's Deliver, Employee,
 * OrderStatus and SalesChannel with rows loaded from the same context before saving. Each status
 * method loads the order through Details, points it at a fixed OrderStatus Id, stamps LastUpdate
 * and saves.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public partial class ReturnOrder_Framework : IDisposable
    {
        /// <summary>
        /// One context serves every method, so entities loaded by Details are tracked by the same
        /// context that later saves them.
        /// </summary>
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public ReturnOrder_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<System.Collections.Generic.IEnumerable<ReturnOrder_DataTable>> GetListReturnOrdersDataTable()
        {
            // The projection is only built here and runs when the caller enumerates it. Qty sums
            // RequestedAmount over details whose status Id is neither 3 nor 4, and the int? cast
            // lets an empty sum yield null so ?? gives 0. For example, amounts 2 (status 1), 5
            // (status 3) and 4 (status 2) give 6.
            return await Task.Run(() => _context.ReturnOrder.Select(order => new ReturnOrder_DataTable
            {
                ReturnOrder_Id = order.Id,
                Employee = order.Employee.Name + " " + order.Employee.LastName,
                Refund = order.Refund,
                SalesChannel = order.SalesChannel.Name,
                Date = order.Date,
                EstimatedDate = order.EstimatedDate,
                Qty = order.ReturnOrderDetails.Where(d => d.OrderDetailsStatus.Id != 3 && d.OrderDetailsStatus.Id != 4).Sum(d => (int?)d.RequestedAmount) ?? 0,
                StatusName = order.OrderStatus.Name
            }));
        }

        public async Task<IQueryable<ReturnOrder>> GetListReturnOrder()
        {
            // Returns an unexecuted query over all orders, so the caller must enumerate it before
            // this instance is disposed.
            return await Task.Run(() => _context.ReturnOrder.Select(returnOrder => returnOrder));
        }
        public async Task Create(ReturnOrder returnOrder)
        {
            // Each reference is matched by Id and swapped for the row tracked by this context, so
            // Add inserts only the order rather than new copies of the related rows. If no row
            // matches, the reference becomes null.
            returnOrder.Deliver = (await _context.Deliver.FirstOrDefaultAsync(x => x.Id == returnOrder.Deliver.Id));
            returnOrder.Employee = (await _context.Employee.FirstOrDefaultAsync(x => x.Id == returnOrder.Employee.Id));
            returnOrder.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == returnOrder.OrderStatus.Id));
            returnOrder.SalesChannel = (await _context.SalesChannel.FirstOrDefaultAsync(x => x.Id == returnOrder.SalesChannel.Id));
            _context.ReturnOrder.Add(returnOrder);
            await _context.SaveChangesAsync();
        }

        public async Task<ReturnOrder> Details(int id)
        {
            // Yields null when no order has this id.
            return await _context.ReturnOrder.Where(returnOrder => returnOrder.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(ReturnOrder returnOrder)
        {
            // The references are resolved the same way as in Create, then the whole order is
            // marked Modified so every scalar column is written.
            returnOrder.Deliver = (await _context.Deliver.FirstOrDefaultAsync(x => x.Id == returnOrder.Deliver.Id));
            returnOrder.Employee = (await _context.Employee.FirstOrDefaultAsync(x => x.Id == returnOrder.Employee.Id));
            returnOrder.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == returnOrder.OrderStatus.Id));
            returnOrder.SalesChannel = (await _context.SalesChannel.FirstOrDefaultAsync(x => x.Id == returnOrder.SalesChannel.Id));
            _context.Entry(returnOrder).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task ConfirmOrder(int returnOrder_Id)
        {
            // A null result from Details makes the next assignment throw NullReferenceException.
            var order = await Details(returnOrder_Id);
            order.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5));
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Identical to ConfirmOrder apart from the status Id, 7.
        /// </summary>
        public async Task AcceptOrder(int returnOrder_Id)
        {
            var order = await Details(returnOrder_Id);
            order.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 7));
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same steps with status Id 10.
        /// </summary>
        public async Task ManageOrder(int returnOrder_Id)
        {
            var order = await Details(returnOrder_Id);
            order.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 10));
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same steps with status Id 11.
        /// </summary>
        public async Task CloseOrder(int returnOrder_Id)
        {
            var order = await Details(returnOrder_Id);
            order.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 11));
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same steps with status Id 12.
        /// </summary>
        public async Task RefundOrder(int returnOrder_Id)
        {
            var order = await Details(returnOrder_Id);
            order.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 12));
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();

        }

        /// <summary>
        /// This overload records only the refund text and DateRefound, and leaves OrderStatus and
        /// LastUpdate unchanged.
        /// </summary>
        public async Task RefundOrder(int returnOrder_Id, string refund)
        {
            var order = await Details(returnOrder_Id);
            order.Refund = refund;
            order.DateRefound = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }



        /// <summary>
        /// Same steps with status Id 3.
        /// </summary>
        public async Task CancelOrder(int returnOrder_Id)
        {
            var order = await Details(returnOrder_Id);
            order.OrderStatus = (await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3));
            order.LastUpdate = DateTime.Now;
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The argument is true from Dispose and false from the finalizer, and only the true path
        /// disposes the context. The flag is set afterwards, so repeat calls do nothing.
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

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes false so the finalizer never touches the managed context.
        /// </summary>
        ~ReturnOrder_Framework()
        {
            Dispose(false);
        }
    }
}
