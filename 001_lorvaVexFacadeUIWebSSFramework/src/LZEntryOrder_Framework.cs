/*
 * Reads and writes entry orders through one ServerDbContext that each instance creates in its
 * constructor and shares across all its methods. The two listing methods flatten each order into
 * one row per detail, drop details with certain status ids, and project the rows into view models.
 * Create and Edit swap each referenced entity for the row with the same Id loaded from this
 * context, then save. ConfirmOrder and CancelOrder load an order through Details, change its
 * status and timestamps, and save. Dispose releases the context once.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class LZEntryOrder_Framework : System.IDisposable
    {
        /// <summary>
        /// Entities loaded by one method stay tracked here, so later calls on the same instance see
        /// the same objects.
        /// </summary>
        private readonly ServerDbContext _context;

        public LZEntryOrder_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<DataTableLZEntryOrder_ViewModel>> GetListOrdersDataTable()
        {
            return await Task.Run(() =>
            {
                // Each order yields one pair per detail, so an order with no details yields no
                // rows.
                var query = _context.LZEntryOrder.SelectMany(order => order.LZOrderDetails,
                    (order, details) => new { order, details });
                // Details whose status Id is 4 or 3 are dropped before grouping.
                query = query.Where(c =>
                    (
                        (c.details.OrderDetailsStatus.Id != 4) &&
                        (c.details.OrderDetailsStatus.Id != 3)
                    ));

                // Grouping on the order's fields gives one row per order. Qty is the sum of its
                // remaining details: details of qty 2 (status 1) and 5 (status 3) give Qty 2.
                var result = from op in query
                             group new { op.details.Qty } by new
                             {
                                 op.order.Id,
                                 op.order.Date,
                                 Eployee = op.order.Employee.Name + " " + op.order.Employee.LastName,
                                 op.order.ReferenceNumber,
                                 supplier = op.order.Supplier.Company,
                                 StatusName = op.order.OrderStatus.Name,
                                 ClassName = op.order.OrderStatus.Colors.LabelName
                             }
                    into g
                             select new DataTableLZEntryOrder_ViewModel()
                             {
                                 CopierEntryOrder_Id = g.Key.Id,
                                 Date = g.Key.Date,
                                 Employee = g.Key.Eployee,
                                 ReferenceNumber = g.Key.ReferenceNumber,
                                 Supplier = g.Key.supplier,
                                 Qty = g.Sum(x => x.Qty),
                                 Status = g.Key.StatusName,
                                 ClassName = g.Key.ClassName
                             };

                // The query is returned unexecuted, so rows are read from _context only when the
                // caller enumerates it, which must happen before Dispose.
                return result;
            });
        }

        public async Task<IEnumerable<Reports_ViewModel>> ListOrdersForDataTable()
        {
            return await Task.Run(() =>
            {
                var query = _context.LZEntryOrder.SelectMany(order => order.LZOrderDetails,
                    (order, details) => new { order, details });
                // This list excludes status Ids 4 and 1, unlike the grouped list above, and keeps
                // one row per detail.
                query = (query.Where(c =>
                    (c.details.OrderDetailsStatus.Id != 4) &&
                    (c.details.OrderDetailsStatus.Id != 1)));
            
                
                return query.Select(a => new Reports_ViewModel()
                {
                    DateAdded = a.order.Date,
                    Order_Id = a.order.Id,
                    Item = a.details.Product.Item,
                    Serial = a.details.Product.BarCode,
                    Description = a.details.Product.Description,
                    ReferenceNumber = a.order.ReferenceNumber,
                    Qty = a.details.Qty,
                    PurchasePrice = a.details.Product.Price ?? 0,
                    Total = (a.details.Product.Price ?? 0) * a.details.Qty,
                    Employee_Name = a.order.Employee.Name + " " + a.order.Employee.LastName,
                    Supplier_Name = a.order.Supplier.Company,
                    Deliver = a.order.Deliver.CompanyName
                });
            });
        }

        public async Task Create(LZEntryOrder entryOrder)
        {
            // Only the Id of each incoming reference is used, so each of the five must be
            // non-null. An Id with no row leaves that property null.
            entryOrder.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == entryOrder.Employee.Id);
            entryOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == entryOrder.OrderStatus.Id);
            entryOrder.Supplier = await _context.Supplier.FirstOrDefaultAsync(x => x.Id == entryOrder.Supplier.Id);
            entryOrder.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == entryOrder.Deliver.Id);
            entryOrder.ToWarehouse = await _context.Warehouse.FirstOrDefaultAsync(x => x.Id == entryOrder.ToWarehouse.Id);

            // Because the references are now tracked instances, adding the order does not insert
            // copies of them.
            _context.LZEntryOrder.Add(entryOrder);

            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns null when no order has this id.
        /// </summary>
        public async Task<LZEntryOrder> Details(int id) => await _context.LZEntryOrder.Where(entryOrder => entryOrder.Id == id).FirstOrDefaultAsync();

        public async Task Edit(LZEntryOrder entryOrder)
        {
            entryOrder.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == entryOrder.Employee.Id);
            entryOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == entryOrder.OrderStatus.Id);
            entryOrder.Supplier = await _context.Supplier.FirstOrDefaultAsync(x => x.Id == entryOrder.Supplier.Id);
            entryOrder.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == entryOrder.Deliver.Id);
            entryOrder.ToWarehouse = await _context.Warehouse.FirstOrDefaultAsync(x => x.Id == entryOrder.ToWarehouse.Id);

            // Marking the order Modified writes all its scalar columns on save, not just the
            // changed ones.
            _context.Entry(entryOrder).State = System.Data.Entity.EntityState.Modified;

            await _context.SaveChangesAsync();
        }

        public async Task ConfirmOrder(int entryOrder_Id)
        {
            // If the id is unknown, Details returns null and the next line throws
            // NullReferenceException.
            LZEntryOrder entryOrder = await Details(entryOrder_Id);

            // The order is tracked through Details, and the status object comes from this same
            // context.
            entryOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5);
            entryOrder.LastUpdate = System.DateTime.Now;
            // Both stamps use local time from two separate reads, so they can differ slightly.
            entryOrder.OrderConfirmDate = System.DateTime.Now;


            _context.Entry(entryOrder).State = System.Data.Entity.EntityState.Modified;

            await _context.SaveChangesAsync();
        }

        public async Task CancelOrder(int entryOrder_Id)
        {
            LZEntryOrder entryOrder = await Details(entryOrder_Id);

            entryOrder.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);
            // Only LastUpdate is stamped, and OrderConfirmDate is left as it was.
            entryOrder.LastUpdate = System.DateTime.Now;

            _context.Entry(entryOrder).State = System.Data.Entity.EntityState.Modified;

            await _context.SaveChangesAsync();
        }

        protected virtual void Dispose(bool disposed)
        {
            // The dispose flag makes repeated calls do nothing.
            if (!dispose)
            {
                // The context is released only on the explicit path. The finalizer passes false
                // and leaves it alone.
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
            // Stops the finalizer from running once the context has been released explicitly.
            System.GC.SuppressFinalize(this);
        }

        private bool dispose = false;

        ~LZEntryOrder_Framework()
        {
            Dispose(false);
        }
    }
}
