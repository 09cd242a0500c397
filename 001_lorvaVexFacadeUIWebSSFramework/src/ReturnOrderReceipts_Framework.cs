/*
 * Reads, creates, edits and cancels return-order receipt records through one Entity Framework
 * context that each instance creates and releases through the dispose pattern. The two list
 * methods join receipts to their return order details and project them into table rows. Create and
 * Edit swap the incoming object's related entities for copies loaded by id from the same context
 * before saving, so callers only need to supply ids. CancelReceipt reuses Details and reports any
 * failure as false instead of throwing.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ReturnOrderReceipts_Framework : IDisposable
    {

        /// <summary>
        /// Shared by every method, so related entities loaded in Create or Edit are tracked by the
        /// same context that saves the receipt.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once Dispose(bool) runs, so later calls do not dispose the context a second time.
        /// </summary>
        private bool dispose = false;

        public ReturnOrderReceipts_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<OrderReceipts_DataTable>> GetListReceipts(int detailsId)
        {
            // The lambda only builds a query, so the database is read when the caller enumerates
            // the result, and the context must not be disposed before then.
            return await Task.Run(() =>
              from detail in _context.ReturnOrderDetails
              from receipt in detail.ReturnOrderReceipts
              where detail.Id == detailsId
              select new OrderReceipts_DataTable()
              {
                  Receipt_Id = receipt.Id,
                  Date = receipt.Date,
                  Employee = receipt.Employee != null
                      ? receipt.Employee.Name + " " + receipt.Employee.LastName + ""
                      : "",
                  QtyReceived = receipt.QtyReceived,
                  Receipt = receipt.Receipt,
                  Notes = receipt.Notes,
                  Conditions = receipt.BoxConditions != null
                                        ? receipt.BoxConditions.Name
                                        : "N/A",
                  Status = receipt.ReceiptStatus.Name,
              }
            );
        }

        /// <summary>
        /// Creates a Receipt for an order.
        /// </summary>
        public async Task Create(ReturnOrderReceipts returnOrderReceipts)
        {
            // Each related object must be non-null because its Id is read. An unmatched id leaves
            // the property null, and tracked entities stop EF from inserting duplicate related
            // rows.
            returnOrderReceipts.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.Employee.Id);
            returnOrderReceipts.ReturnOrderDetails = await _context.ReturnOrderDetails.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.ReturnOrderDetails.Id);
            returnOrderReceipts.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.ReceiptStatus.Id);
            returnOrderReceipts.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.BoxConditions.Id);

            _context.ReturnOrderReceipts.Add(returnOrderReceipts);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<OrderReceiptsByOrder_DataTable>> GetListReceiptsByOrder(int orderId)
        {
            return await Task.Run(() =>
              from returnOrderDetails in _context.ReturnOrderDetails
              from receipt in returnOrderDetails.ReturnOrderReceipts
              where returnOrderDetails.ReturnOrder.Id == orderId
              select new OrderReceiptsByOrder_DataTable()
              {
                  OrderDetailsId = returnOrderDetails.Id,
                  SKU = returnOrderDetails.Product.Sku,
                  ReceiptId = receipt.Id,
                  Date = receipt.Date,
                  Employee = receipt.Employee != null ? receipt.Employee.Name + " " + receipt.Employee.LastName + "" : "",
                  QtyReceived = receipt.QtyReceived,
                  Receipt = receipt.Receipt,
                  Notes = receipt.Notes,
                  Conditions = receipt.BoxConditions != null ? receipt.BoxConditions.Name : "N/A",
                  Status = receipt.ReceiptStatus.Name,
              }
            );
        }

        public async Task<ReturnOrderReceipts> Details(int id)
        {
            // Yields null when no receipt has the given id.
            return await _context.ReturnOrderReceipts.Where(returnOrderReceipts => returnOrderReceipts.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(ReturnOrderReceipts returnOrderReceipts)
        {
            returnOrderReceipts.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.Employee.Id);
            returnOrderReceipts.ReturnOrderDetails = await _context.ReturnOrderDetails.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.ReturnOrderDetails.Id);
            returnOrderReceipts.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.ReceiptStatus.Id);
            returnOrderReceipts.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == returnOrderReceipts.BoxConditions.Id);
            // Marking the entry Modified makes the save write every scalar column from the
            // supplied object.
            _context.Entry(returnOrderReceipts).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task<bool> CancelReceipt(int orderId)
        {
            try
            {
                // The argument is matched against the receipt id. A missing receipt makes the next
                // line throw, which ends in a false result.
                ReturnOrderReceipts returnOrderReceipts = await Details(orderId);
                returnOrderReceipts.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == 2);
                _context.Entry(returnOrderReceipts).State = EntityState.Modified;
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception)
            {

                // Any failure, whether from lookup or save, is discarded and reported only as
                // false.
                return false;
            }
            
        }

        /// <summary>
        /// The context is disposed only when called from Dispose(), not from the finalizer, where
        /// other managed objects may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
            {
                if (disposed)
                {
                    this._context.Dispose();
                }
            }
            this.dispose = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup is done, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        ~ReturnOrderReceipts_Framework()
        {
            this.Dispose(false);
        }


    }
}
