/*
 * Wraps one Entity Framework context to read, create and update outgoing orders and the lookup
 * rows they reference. Every method uses the same context created in the constructor, so entities
 * loaded by one call stay tracked for later calls on the same instance until Dispose releases it.
 * Write methods reload the referenced rows by Id from that context before saving, so the saved
 * order points at tracked rows instead of the incoming objects. The list query groups order detail
 * lines per order to build quantity and value totals for display.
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
    public class OrderOut_Framework: IDisposable
    {
        /// <summary>
        /// Owned by this instance: created once in the constructor and disposed only through
        /// Dispose(true).
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once disposal has run, so a second Dispose call does nothing.
        /// </summary>
        private bool dispose = false;
        public OrderOut_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Joins each order to its detail lines, drops lines whose detail status Id is 4, groups
        /// the rest by the order's header fields and sums them. The second from acts as an inner
        /// join, so an order with no remaining lines yields no row. Example: lines (AmountSent 2,
        /// SalePrice 10) and (3, 5) give Qty 5 and Total 2*10 + 3*5 = 35.
        /// </summary>
        public async Task<IEnumerable<OrderOut_ViewModel>> GetListOrdersDataTable()
        {
            IQueryable<OrderOut_ViewModel> list =
                from order in _context.OrderOut
                from details in order.OrderDetails
                where details.OrderDetailsStatus.Id != 4
                group new { details.AmountSent, details.SalePrice } by new
                {
                    Id = order.Id,
                    InvoiceNumber = order.InvoiceNumber,
                    Eployeeid = order.Employee.Id,
                    Eployee = order.Employee.Name + " " + order.Employee.LastName,
                    CompanyName = order.Deliver.CompanyName,
                    Date = order.Date,
                    StatusName = order.OrderStatus.Name,
                    Adjustment = order.AdjustmentTypes == null ? "N/A" : order.AdjustmentTypes.Name,
                    creation = order.SystemFields.CreationDate
                } into g
                select new OrderOut_ViewModel
                {
                    OrderOut_Id = g.Key.Id,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    Employee_Name = g.Key.Eployee,
                    DeliverName = g.Key.CompanyName,
                    Date = g.Key.Date,
                    Qty = g.Sum(x => x.AmountSent) ?? 0,
                    Total = g.Sum(x => x.SalePrice * (double?)x.AmountSent) ?? 0,
                    OrderStatus_Name = g.Key.StatusName,
                    AdjustmentName = g.Key.Adjustment,
                    Employee_Id = g.Key.Eployeeid,
                    SystemFields_CreationDate = g.Key.creation.Value
                };

            // Task.Run only hands back the IQueryable without running it, so the database is
            // queried when the caller enumerates the result, which needs this context to be
            // undisposed.
            return await Task.Run(() => list);

        }

        /// <summary>
        /// Also returns an unexecuted query over all orders, tied to this context.
        /// </summary>
        public async Task<IQueryable<OrderOut>> GetListOrdersOut()
        {
            return await Task.Run(() =>

               from orderOut in _context.OrderOut
               select orderOut
               );
        }

        /// <summary>
        /// ToList runs the query at once and loads every order into memory.
        /// </summary>
        public List<OrderOut> GetListOrdersOutDash()
        {
            return (from orderOut in _context.OrderOut
                    select orderOut).ToList();
        }

        /// <summary>
        /// The result is null when no order matches, and orders without an invoice number are never
        /// returned.
        /// </summary>
        public async Task<OrderOut> FindInvoiceNumber(string invoiceNumber)
        {
            return await (from orderOut in _context.OrderOut.Where(orderOut => orderOut.InvoiceNumber != null && orderOut.InvoiceNumber == invoiceNumber)
                    select orderOut).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Each reference is replaced with the row loaded from this context by its Id, so Add does
        /// not insert the incoming objects as new rows; an Id with no matching row leaves that
        /// reference null. Every incoming reference must be non-null because its Id is read.
        /// </summary>
        public async Task Create(OrderOut orderOut)
        {
            orderOut.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == orderOut.Deliver.Id);
            orderOut.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderOut.Employee.Id);
            orderOut.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == orderOut.OrderStatus.Id);
            orderOut.AdjustmentTypes = await _context.AdjustmentTypes.FirstOrDefaultAsync(x => x.Id == orderOut.AdjustmentTypes.Id);
            orderOut.Cliente = await _context.Cliente.FirstOrDefaultAsync(x => x.Id == orderOut.Cliente.Id);
            orderOut.Seller = await _context.Seller.FirstOrDefaultAsync(x => x.Id == orderOut.Seller.Id);
            orderOut.SalesChannel = await _context.SalesChannel.FirstOrDefaultAsync(x => x.Id == orderOut.SalesChannel.Id);
            _context.OrderOut.Add(orderOut);
            await _context.SaveChangesAsync();
        }

        public async Task<Cliente> DetailsCliente(int id)
        {
            return await (from cliente in _context.Cliente
                          where cliente.Id == id
                          select cliente).FirstOrDefaultAsync();
        }

        public async Task<OrderOut> Details(int id)
        {
            return await (from orderOut in _context.OrderOut
                          where orderOut.Id == id
                          select orderOut).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Reloads references like Create, then marks the order Modified so that all its scalar
        /// columns are written.
        /// </summary>
        public async Task Edit(OrderOut orderOut)
        {
            orderOut.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == orderOut.Deliver.Id);
            orderOut.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderOut.Employee.Id);
            orderOut.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == orderOut.OrderStatus.Id);
            orderOut.Cliente = await _context.Cliente.FirstOrDefaultAsync(x => x.Id == orderOut.Cliente.Id);
            orderOut.Seller = await _context.Seller.FirstOrDefaultAsync(x => x.Id == orderOut.Seller.Id);
            orderOut.SalesChannel = await _context.SalesChannel.FirstOrDefaultAsync(x => x.Id == orderOut.SalesChannel.Id);
  
            // Attaching first makes the incoming adjustment type tracked, so the lookup by its Id
            // returns that tracked instance when the row exists.
            _context.AdjustmentTypes.Attach(orderOut.AdjustmentTypes);
            orderOut.AdjustmentTypes = await _context.AdjustmentTypes.FirstOrDefaultAsync(x => x.Id == orderOut.AdjustmentTypes.Id);
            _context.Entry(orderOut).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Saves the order exactly as passed in, without reloading any of its references.
        /// </summary>
        public async Task EditOnly(OrderOut orderOut)
        {
            _context.Entry(orderOut).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Editdesc(OrderOut orderOut)
        {
            _context.Entry(orderOut).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Sets the order's status to the row with Id 5; if no order has orderId, order is null and
        /// the next line throws.
        /// </summary>
        public async Task ConfirmOrder(int orderId)
        {
            OrderOut order = await _context.OrderOut.FirstOrDefaultAsync(x => x.Id == orderId);
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Works like ConfirmOrder but sets the status row with Id 3 and loads the order through
        /// Details.
        /// </summary>
        public async Task CancelOrder(int orderId)
        {
            OrderOut order = await Details(orderId);
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Changes only the payment flag, yet marking the entity Modified writes all of its
        /// columns.
        /// </summary>
        public async Task ChangePaymentStatus(int orderId, bool status)
        {
            var orderOut = await Details(orderId);
            orderOut.PaymentIsCompleted = status;
            _context.Entry(orderOut).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        #region Dispose
        /// <summary>
        /// The argument is true when called from Dispose() and false from the finalizer; in the
        /// false case the context is left alone.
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
            this.Dispose(true);
            // The finalizer is suppressed because cleanup has already run.
            GC.SuppressFinalize(this);
        }

        ~OrderOut_Framework()
        {
            this.Dispose(false);
        }
        #endregion
    }
}
