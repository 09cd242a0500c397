/*
 * Reads and writes purchase order receipts through an Entity Framework context, and adjusts
 * warehouse stock through a separate product-warehouse helper. The two listing methods flatten
 * each order detail's receipts into one data-table row per receipt, filtered by detail or by
 * order. Create and Edit first swap the related entities sent in for copies loaded from this
 * context, then save. Each instance creates its own context and helper in the constructor and
 * releases both when disposed.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class PurchaseOrderReceipts_Framework : IDisposable
    {

        /// <summary>
        /// Every query and save in this class goes through this one context, so entities loaded by
        /// one method stay tracked for the next call on the same instance.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Holds its own separate context, so stock changes are saved apart from receipt changes
        /// and are not part of the same save.
        /// </summary>
        private readonly ProductWarehouse_Framework _productWarehouseFramework;
        private bool dispose = false;


        public PurchaseOrderReceipts_Framework()
        {
            _context = new ServerDbContext();
            _productWarehouseFramework = new ProductWarehouse_Framework();
        }

        public async Task<IEnumerable<OrderReceipts_DataTable>> GetListReceipts(int detailsId)
        {
            // SelectMany pairs each detail with each of its receipts, so a detail with no receipts
            // yields no rows. Task.Run only builds the query, and it runs when the caller
            // enumerates the result, so the context must not be disposed before then.
            return await Task.Run(() => _context.PurchaseOrderDetails.SelectMany(detail => detail.PurchaseOrderReceipts,
                                                                              (detail, receipt) => new { detail, receipt })
                                   .Where(h => h.detail.Id == detailsId)
                                   .Select(x => new OrderReceipts_DataTable
                                   {
                                       Receipt_Id = x.receipt.Id,
                                       Date = x.receipt.Date,
                                       Employee = x.receipt != null ? x.receipt.Employee.Name + " " + x.receipt.Employee.LastName + "" : "",
                                       QtyReceived = x.receipt.QtyReceived,
                                       Receipt = x.receipt.Receipt,
                                       Notes = x.receipt.Notes,
                                       Conditions = x.receipt.BoxConditions != null ? x.receipt.BoxConditions.Name : "N/A",
                                       Status = x.receipt.ReceiptStatus.Name,

                                   })
             );
        }

        public async Task Create(PurchaseOrderReceipts purchaseOrderReceipts)
        {
            // The caller must set Employee, PurchaseOrderDetails, ReceiptStatus and BoxConditions,
            // each with an Id. Replacing them with tracked instances stops Add from treating them
            // as new rows to insert; an Id with no match leaves that reference null.
            purchaseOrderReceipts.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.Employee.Id);
            purchaseOrderReceipts.PurchaseOrderDetails = await _context.PurchaseOrderDetails.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.PurchaseOrderDetails.Id);
            purchaseOrderReceipts.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.ReceiptStatus.Id);
            purchaseOrderReceipts.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.BoxConditions.Id);

            _context.PurchaseOrderReceipts.Add(purchaseOrderReceipts);
            await _context.SaveChangesAsync();
        }


        public async Task<IEnumerable<OrderReceiptsByOrder_DataTable>> GetListReceiptsByOrder(int orderId)
        {
            return await Task.Run(() => _context.PurchaseOrderDetails.SelectMany(detail => detail.PurchaseOrderReceipts,
                                                                              (detail, receipt) => new { detail, receipt })
                                   .Where(h => h.detail.PurchaseOrder.Id == orderId)
                                   .Select(x => new OrderReceiptsByOrder_DataTable
                                   {
                                       DetailId = x.detail.Id,
                                       Item = x.detail.Product != null ? x.detail.Product.Item : x.detail.ProductTemp.Item,
                                       Conditions = x.receipt.BoxConditions != null ? x.receipt.BoxConditions.Name : "N/A",
                                       Receipt_Id = x.receipt.Id,
                                       Date = x.receipt.Date,
                                       Employee = x.receipt != null ? x.receipt.Employee.Name + " " + x.receipt.Employee.LastName + "" : "",
                                       QtyReceived = x.receipt.QtyReceived,
                                       Receipt = x.receipt.Receipt,
                                       Notes = x.receipt.Notes,
                                       Status = x.receipt.ReceiptStatus.Name,


                                   })
             );
        }

        public async Task<PurchaseOrderReceipts> Details(int id)
        {
            // Returns null when no receipt has this Id.
            return await _context.PurchaseOrderReceipts.Where(purchaseOrderReceipts => purchaseOrderReceipts.Id == id).FirstOrDefaultAsync();

        }

        public async Task Edit(PurchaseOrderReceipts purchaseOrderReceipts)
        {
            purchaseOrderReceipts.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.Employee.Id);
            purchaseOrderReceipts.PurchaseOrderDetails = await _context.PurchaseOrderDetails.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.PurchaseOrderDetails.Id);
            purchaseOrderReceipts.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.ReceiptStatus.Id);
            purchaseOrderReceipts.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == purchaseOrderReceipts.BoxConditions.Id);

            // Attaches the receipt if needed and marks all its scalar properties for update, so
            // every field sent in is written, not only changed ones.
            _context.Entry(purchaseOrderReceipts).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The argument is used as the receipt's own Id, not an order Id.
        /// </summary>
        public async Task<bool> CancelReceipt(int orderId)

        {
            // Any failure, including a receipt that is not found (its null result fails on the
            // next line), returns false instead of throwing.
            try

            {
                var purchaseOrderReceipt = await Details(orderId);
                // Sets the status to the row with Id 2.
                purchaseOrderReceipt.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == 2);

                _context.Entry(purchaseOrderReceipt).State = System.Data.Entity.EntityState.Modified;
                await _context.SaveChangesAsync();
                return true;
            }

            catch (Exception)

            {
                return false;
            }

        }


        /// <summary>
        /// Loads the product's row for the warehouse, adds the quantity and saves through the
        /// helper; for example Qty 10 plus 4 received gives 14.
        /// </summary>
        public async Task AddQtyToStock(int productId, int QtyReceived, int warehouseid)
        {
            var prodWarehouse = await _productWarehouseFramework.GetDefaulWarehouseByProduct(productId, warehouseid);
            prodWarehouse.Qty += QtyReceived;
            await _productWarehouseFramework.EditEntry(prodWarehouse);


        }


        public async Task RemoveQtyToStock(int productId, int QtyReceived, int warehouseid)
        {
            var prodWarehouse = await _productWarehouseFramework.GetDefaulWarehouseByProduct(productId, warehouseid);
            // Subtracts with no lower bound, so 3 in stock minus 5 stores -2.
            prodWarehouse.Qty -= QtyReceived;
            await _productWarehouseFramework.EditEntry(prodWarehouse);


        }

        protected virtual void Dispose(bool disposed)
        {
            // The flag makes repeat Dispose calls do nothing after the first.
            if (!this.dispose)

            {

                // Only the explicit Dispose path releases the context and helper; the finalizer
                // passes false and leaves them alone.
                if (disposed)

                {
                    _context.Dispose();
                    _productWarehouseFramework.Dispose();
                }
            }

            this.dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is no longer needed once the resources are released here.
            GC.SuppressFinalize(this);
        }

        ~PurchaseOrderReceipts_Framework()
        {
            Dispose(false);
        }


    }

}
