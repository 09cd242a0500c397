/*
 * Wraps one Entity Framework context to read and change purchase orders. Two read methods shape
 * orders and their lines into grid rows: one row per order with quantity and money totals, and one
 * row per line with its balance. Create and Edit replace the order's Deliver, Employee,
 * OrderStatus and Supplier objects with rows loaded by their Id before saving. The status methods
 * load an order through Details, point it at a fixed OrderStatus row and save. Every method shares
 * the single context, so dispose an instance only after any query it returned has been enumerated.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;

#endregion

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class PurchaseOrder_Framework : IDisposable
    {
        #region Properties

        /// <summary>
        /// Created in the constructor, released by Dispose and shared by all methods, so an order
        /// loaded by Details is still tracked when a status method saves it.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once Dispose has run, so a second Dispose call or the finalizer does nothing.
        /// </summary>
        private bool dispose = false;

        #endregion

        #region Constructor

        public PurchaseOrder_Framework() => _context = new ServerDbContext();

        #endregion

        #region Integrations

        #region DataTables


        #region SSMAIN functions

        /// <summary>
        /// Filters and joins run in SQL up to ToListAsync, and the rest runs in memory because the
        /// formatted date and the sums are computed there. For example, lines of 2 at 5.00 and 3 at
        /// 1.50 give Qty 5 and Total 14.50. An order with no counted lines gets 0 for both.
        /// </summary>
        public async Task<IEnumerable<PurchaseOrder_DataTable>>
            GetListPurchaseOrdersDataTable() => (await (from g in _context.PurchaseOrder
                   select new
                   {
                       // Id and PurchaseOrder_Id below both receive this same key.
                       g.Id,
                       Status = g.OrderStatus.Name,
                       DeliverName = g.Deliver.CompanyName,
                       g.PONumber,
                       g.InvoiceNumber,
                       Employee = g.Employee.Name + " " + g.Employee.LastName,
                       Supplier = g.Supplier.Company,
                       g.BarcodeOrder,
                       g.Date,
                       g.EstimatedDate,
                       g.IsCreatedByGW,
                       Lines = g.PurchaseOrderDetails.Where(d => d.OrderDetailsStatus.Id != 3 && d.OrderDetailsStatus.Id != 4)
                           .Select(d => new { d.RequestedAmount, d.PurchasePrice })
                   }).ToListAsync())
                .Select(g => new PurchaseOrder_DataTable
                {
                    Id = g.Id,
                    PurchaseOrder_Id = g.Id,
                    Status = g.Status,
                    DeliverName = g.DeliverName,
                    OrderNumber = g.PONumber,
                    InvoiceNumber = g.InvoiceNumber,
                    OrderDate = g.Date.ToString("MM/dd/yyyy"),
                    Employee = g.Employee,
                    Supplier = g.Supplier,
                    BarcodeOrder = g.BarcodeOrder,
                    Date = g.Date,
                    EstimatedDate = g.EstimatedDate,
                    IsCreatedByGW = g.IsCreatedByGW,
                    Qty = g.Lines.Sum(d => d.RequestedAmount),
                    Total = g.Lines.Sum(d => d.RequestedAmount * d.PurchasePrice)
                });

        /// <summary>
        /// One row per line of every purchase order, with what was requested, received and is still
        /// owed.
        /// </summary>
        public async Task<IEnumerable<ReportPurchaseOrder_DataTable>>
            ReportPurchaseOrderDataTables() => await (from d in _context.PurchaseOrderDetails
            where d.PurchaseOrder != null
            select new ReportPurchaseOrder_DataTable
            {
                // Runs wholly in SQL, with no filter on line status. Total uses the requested
                // amount, not the received one. Requesting 10 and receiving 4 gives Balance 6, and
                // receiving more than was requested makes Balance negative. Item comes from
                // ProductTemp only when Product is null.
                OrderId = d.PurchaseOrder.Id,
                Item = d.Product != null ? d.Product.Item : d.ProductTemp.Item,
                Employee = d.PurchaseOrder.Employee.Name + " " + d.PurchaseOrder.Employee.LastName,
                Supplier = d.PurchaseOrder.Supplier.Company,
                QtyRequested = d.RequestedAmount,
                QtyReceived = d.ReceivedAmount,
                Balance = d.RequestedAmount - d.ReceivedAmount,
                PurchasePrice = d.PurchasePrice,
                Total = d.RequestedAmount * d.PurchasePrice,
                StatusName = d.PurchaseOrder.OrderStatus.Name,
                Status = d.OrderDetailsStatus.Name,
                EstimatedDate = d.PurchaseOrder.EstimatedDate,
                DeliverName = d.PurchaseOrder.Deliver.CompanyName,
                OrderNumber = d.PurchaseOrder.PONumber,
                InvoiceNumber = d.PurchaseOrder.InvoiceNumber
            }).ToListAsync();

        #endregion


        #endregion


        #endregion

        #region Integrations


        #region Api/Purchase Order

        #region CRUD

        #region General
        /// <summary>
        /// Task.Run only builds the query, which runs when the caller enumerates it, so that must
        /// happen before this instance is disposed.
        /// </summary>
        public async Task<IQueryable<PurchaseOrder>> GetListPurchaseOrder() =>
            await Task.Run(() => from purchaseOrder in _context.PurchaseOrder select purchaseOrder);

        /// <summary>
        /// Deliver, Employee, OrderStatus and Supplier must be non-null, because their Id is read
        /// to look them up. Swapping each for the tracked row from the context makes Add link
        /// existing rows instead of inserting copies of them. An Id with no matching row leaves
        /// that reference null.
        /// </summary>
        public async Task Create(PurchaseOrder purchaseOrder)
        {
            purchaseOrder.Deliver =
                await _context.Deliver.FirstOrDefaultAsync(x => x.Id == purchaseOrder.Deliver.Id);
            purchaseOrder.Employee =
                await _context.Employee.FirstOrDefaultAsync(x => x.Id == purchaseOrder.Employee.Id);
            purchaseOrder.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == purchaseOrder.OrderStatus.Id);
            purchaseOrder.Supplier =
                await _context.Supplier.FirstOrDefaultAsync(x => x.Id == purchaseOrder.Supplier.Id);

            _context.PurchaseOrder.Add(purchaseOrder);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns null when no order has this id.
        /// </summary>
        public async Task<PurchaseOrder> Details(int id) => await _context.PurchaseOrder.Where(
            purchaseOrder => purchaseOrder.Id == id).FirstOrDefaultAsync();

        /// <summary>
        /// Uses the same lookups as Create, then marks the whole order as Modified so that
        /// SaveChanges writes every scalar column of the passed-in object.
        /// </summary>
        public async Task Edit(PurchaseOrder purchaseOrder)
        {
            purchaseOrder.Deliver =
                await _context.Deliver.FirstOrDefaultAsync(x => x.Id == purchaseOrder.Deliver.Id);
            purchaseOrder.Employee =
                await _context.Employee.FirstOrDefaultAsync(x => x.Id == purchaseOrder.Employee.Id);
            purchaseOrder.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == purchaseOrder.OrderStatus.Id);
            purchaseOrder.Supplier =
                await _context.Supplier.FirstOrDefaultAsync(x => x.Id == purchaseOrder.Supplier.Id);

            _context.Entry(purchaseOrder).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        #endregion


        #region SMSPO Orders

        /// <summary>
        /// Details returning null for an unknown id makes the next assignment throw
        /// NullReferenceException. The other status methods below follow this same load, assign and
        /// save pattern, with only the status Id changed.
        /// </summary>
        public async Task ConfirmOrder(int purchaseOrder_Id)
        {
            var order = await Details(purchaseOrder_Id);
            // If no OrderStatus row has this Id, the order's status is set to null.
            order.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same as ConfirmOrder, with status Id 7.
        /// </summary>
        public async Task AcceptOrder(int purchaseOrder_Id)
        {
            var order = await Details(purchaseOrder_Id);
            order.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 7);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same as ConfirmOrder, with status Id 10.
        /// </summary>
        public async Task ManageOrder(int purchaseOrder_Id)
        {
            var order = await Details(purchaseOrder_Id);
            order.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 10);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same as ConfirmOrder, with status Id 11.
        /// </summary>
        public async Task CloseOrder(int purchaseOrder_Id)
        {
            var order = await Details(purchaseOrder_Id);
            order.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 11);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same as ConfirmOrder, with status Id 9.
        /// </summary>
        public async Task SendOrder(int purchaseOrder_Id)
        {
            var order = await Details(purchaseOrder_Id);
            order.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 9);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same as ConfirmOrder, with status Id 3.
        /// </summary>
        public async Task CancelOrder(int purchaseOrder_Id)
        {
            var order = await Details(purchaseOrder_Id);
            order.OrderStatus =
                await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);
            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }


        #endregion


        #endregion

        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// Only the explicit Dispose path passes true and releases the context. The finalizer
        /// passes false, so it never touches the context.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (dispose) return;
            if (disposed) _context.Dispose();
            dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the context has already been released.
            GC.SuppressFinalize(this);
        }

        ~PurchaseOrder_Framework()
        {
            Dispose(false);
        }
        #endregion
    }


}
