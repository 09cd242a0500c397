/*
 * Wraps one Entity Framework context to list, create, read, update, confirm and cancel shipping
 * orders. The two list methods build projections for tables and reports, while Create and Edit
 * swap the order's employee, status and deliverer for tracked entities looked up by id before
 * saving. ConfirmOrder and CancelOrder load the order through Details, set a fixed status and
 * stamp the time. Disposing the instance disposes the context, so any query returned earlier must
 * be enumerated before that.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class LZShippingOrder_Framework : IDisposable
    {
        /// <summary>
        /// Every method uses this one context, so calls should be awaited one after another, since
        /// one context cannot run overlapping async operations.
        /// </summary>
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public LZShippingOrder_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<DataTableLZShippingOrder_ViewModel>> GetListOrdersDataTable()
        {
            IQueryable<DataTableLZShippingOrder_ViewModel> list;
            // The key includes the order Id, so each group holds exactly one order and every
            // projected value comes from the key. Employee joins first and last name with a space,
            // e.g. "Ana" and "Ruiz" become "Ana Ruiz".
            list = _context.LZShippingOrder.GroupBy(order => new
                {
                    order.Id,
                    order.Date,
                    order.Reference,
                    Employee = order.Employee.Name + " " + order.Employee.LastName,
                    Deliver = order.Deliver.CompanyName,
                    StatusName = order.OrderStatus.Name,
                    ClassName = order.OrderStatus.Colors.LabelName
                }, order => new { order })
                .Select(g => new DataTableLZShippingOrder_ViewModel
                {
                    ShippingOrder_Id = g.Key.Id,
                    Date = g.Key.Date,
                    Reference = g.Key.Reference,
                    Employee = g.Key.Employee,
                    Deliver = g.Key.Deliver,
                    Status = g.Key.StatusName,
                    ClassName = g.Key.ClassName
                });

            // Task.Run only hands back the query object; the SQL runs when the caller enumerates
            // the result, which needs the context still open.
            return await Task.Run(() => list);
        }

        /// <summary>
        /// Also deferred until enumeration. A null product price counts as 0, so Total is price
        /// times quantity, e.g. 2.5 × 4 = 10, and an unpriced line totals 0.
        /// </summary>
        public async Task<IEnumerable<Reports_ViewModel>> ListOrdersForDataTable()
        {
            // One row per line of each shipping order that is neither canceled nor removed.
            return await Task.Run(() => _context.LZShippingOrder.SelectMany(order => order.LZOrderDetails, (order, details) => new { order, details })
                .Where(a => a.details.OrderDetailsStatus.Id != 3 && a.details.OrderDetailsStatus.Id != 4)
                .Select(a => new Reports_ViewModel
                {
                    DateAdded = a.order.Date,
                    Order_Id = a.order.Id,
                    Item = a.details.Product.Item,
                    Serial = a.details.Product.BarCode,
                    Description = a.details.Product.Description,
                    ReferenceNumber = a.order.Reference,
                    Qty = a.details.Qty,
                    PurchasePrice = a.details.Product.Price ?? 0,
                    Total = (a.details.Product.Price ?? 0) * a.details.Qty,
                    Employee_Name = a.order.Employee.Name + " " + a.order.Employee.LastName,
                    Deliver = a.order.Deliver.CompanyName
                }));
        }

        public async Task Create(LZShippingOrder shippingOrder)
        {
            // Each lookup swaps the incoming reference for a context-tracked entity with the same
            // id, so Add links existing rows instead of inserting new ones. The incoming Employee,
            // OrderStatus and Deliver must be set, and an id with no match leaves that reference
            // null.
            shippingOrder.Employee = await _context.Employee.FirstOrDefaultAsync(x =>
                x.Id == shippingOrder.Employee.Id);
            shippingOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x =>
                x.Id == shippingOrder.OrderStatus.Id);
            shippingOrder.Deliver = await _context.Deliver.FirstOrDefaultAsync(x =>
                x.Id == shippingOrder.Deliver.Id);
            _context.LZShippingOrder.Add(shippingOrder);
            await _context.SaveChangesAsync();
        }

        public async Task<LZShippingOrder> Details(int id)
        {
            return await _context.LZShippingOrder.Where(shippingOrder => shippingOrder.Id == id)
                .FirstOrDefaultAsync();
        }

        public async Task Edit(LZShippingOrder shippingOrder)
        {
            shippingOrder.Employee = await _context.Employee.FirstOrDefaultAsync(x =>
                x.Id == shippingOrder.Employee.Id);
            shippingOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x =>
                x.Id == shippingOrder.OrderStatus.Id);
            shippingOrder.Deliver = await _context.Deliver.FirstOrDefaultAsync(x =>
                x.Id == shippingOrder.Deliver.Id);
            // Marks every scalar property of the order as changed, so all its columns are written
            // from the passed object.
            _context.Entry(shippingOrder).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task ConfirmOrder(int shippingOrder_Id)
        {
            // The id must exist: Details returns null otherwise and the following assignment
            // throws.
            var shippingOrder = await Details(shippingOrder_Id);
            // Status is set to the row with id 5, and both timestamps use local server time.
            shippingOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5);
            shippingOrder.LastUpdate = DateTime.Now;
            shippingOrder.OrderConfirmDate = DateTime.Now;
            _context.Entry(shippingOrder).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task CancelOrder(int shippingOrder_Id)
        {
            var shippingOrder = await Details(shippingOrder_Id);
            // Status becomes the row with id 3. Only LastUpdate is stamped, not OrderConfirmDate.
            shippingOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);
            shippingOrder.LastUpdate = DateTime.Now;
            _context.Entry(shippingOrder).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The flag makes repeated calls harmless; only the explicit path disposes the managed
        /// context, while the finalizer path leaves it alone.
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
            // The context is already released, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        ~LZShippingOrder_Framework()
        {
            Dispose(false);
        }
    }
}
