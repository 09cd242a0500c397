/*
 * Reads and records payments against outgoing orders in OrderOutPayment through one
 * ServerDbContext per instance. Both list methods build a query for one order that leaves out rows
 * whose ReceiptType is "Devolución", sort it by Id and pass it to ToDataTable, which fetches the
 * needed columns and formats them into OrderPayment_DataTable rows. Create links a new payment to
 * stored rows before inserting it, and CancelReceipt moves an existing payment to ReceiptStatus 2,
 * which is the status GetListReceiptsOff lists.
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
    public class ShippingOrdersReceipt_Framework : IDisposable
    {
        private readonly ServerDbContext _context;

        public ShippingOrdersReceipt_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<OrderPayment_DataTable>> GetListReceiptsOff(int detailsId)
        {
            // Same as GetListReceipts but limited to receipts in ReceiptStatus 2, the status
            // CancelReceipt sets.
            return await ToDataTable(from orderpayment in _context.OrderOutPayment
                                        where orderpayment.ReceiptStatus.Id == 2 && orderpayment.OrderOut.Id == detailsId && orderpayment.ReceiptType != "Devolución"
                                        orderby orderpayment.Id ascending
                                        select orderpayment);
        }
        public async Task<IEnumerable<OrderPayment_DataTable>> GetListReceipts(int detailsId)
        {
            return await ToDataTable(from orderpayment in _context.OrderOutPayment
                                        where orderpayment.OrderOut.Id == detailsId && orderpayment.ReceiptType != "Devolución"
                                        orderby orderpayment.Id ascending
                                        select orderpayment);
        }

        /// <summary>
        /// Runs the query and formats its rows: the date and amount of a payment are the Date and Qty
        /// that the sales controller records; Qyt carries the amount of an accepted receipt (status 1)
        /// and 0 for any other, so that summing it gives what was paid.
        /// </summary>
        private static async Task<IEnumerable<OrderPayment_DataTable>> ToDataTable(IQueryable<OrderOutPayment> query)
        {
            // The anonymous projection fetches only the listed columns, joining Employee,
            // PaymentTypes and ReceiptStatus in one query; formatting waits until after
            // ToListAsync because EF cannot translate DateTime.ToString with a format string into
            // SQL.
            var rows = await query.Select(orderpayment => new
            {
                orderpayment.Id,
                orderpayment.ReceiptId,
                orderpayment.Picture,
                User = orderpayment.Employee.Name + " " + orderpayment.Employee.LastName,
                orderpayment.Date,
                orderpayment.ReceiptType,
                PaymentType = orderpayment.PaymentTypes.Name,
                orderpayment.Qty,
                ReceiptStatus_Id = orderpayment.ReceiptStatus.Id,
                ReceiptStatus = orderpayment.ReceiptStatus.Name,
            }).ToListAsync();
            // A null Date leaves both date strings null and a null Qty becomes 0; "tt" takes the
            // AM/PM designator from the current culture. Example: a receipt in status 2 with Qty
            // 150 shows AmountPaid 150 but Qyt 0.
            return rows.Select(orderpayment => new OrderPayment_DataTable
            {
                Id = orderpayment.Id,
                ReceiptId = orderpayment.ReceiptId,
                Picture = orderpayment.Picture,
                User = orderpayment.User,
                Register = orderpayment.Date?.ToString("dd/MM/yyyy h:mm:ss tt"),
                Register_Update = orderpayment.Date?.ToString("dd/MM/yyyy h:mm:ss tt"),
                ReceiptType = orderpayment.ReceiptType,
                PaymentType = orderpayment.PaymentType,
                AmountPaid = orderpayment.Qty ?? 0,
                ReceiptStatus = orderpayment.ReceiptStatus,
                Qyt = orderpayment.ReceiptStatus_Id == 1 ? orderpayment.Qty ?? 0 : 0
            }).ToList();
        }

        public async Task Create(OrderOutPayment orderoutpayment)
        {
            // Each reference is swapped for the stored row with the same Id so the insert links to
            // existing rows instead of adding new ones; an Id with no match leaves that reference
            // null, and a null reference passed in throws when its Id is read.
            orderoutpayment.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderoutpayment.Employee.Id);
            orderoutpayment.OrderOut = await _context.OrderOut.FirstOrDefaultAsync(x => x.Id == orderoutpayment.OrderOut.Id);
            orderoutpayment.PaymentTypes = await _context.PaymentTypes.FirstOrDefaultAsync(x => x.Id == orderoutpayment.PaymentTypes.Id);
            orderoutpayment.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == orderoutpayment.ReceiptStatus.Id);

            _context.OrderOutPayment.Add(orderoutpayment);

            await _context.SaveChangesAsync();
        }

        public async Task<OrderOutPayment> Details(int id) => 
            await _context.OrderOutPayment.Where(payment => payment.Id == id).FirstOrDefaultAsync();
        

        public async Task<bool> CancelReceipt(int orderId)
        {
            try
            {
                // An unknown id gives null here and the next line throws; the catch turns that,
                // like any save failure, into false.
                var shippingorder = await Details(orderId);
                // The status row is loaded from the database so the tracked reference, not just an
                // Id, is what gets saved.
                shippingorder.ReceiptStatus = await _context.ReceiptStatus.FirstOrDefaultAsync(x => x.Id == 2);
                // Marking the entry modified writes every scalar column back along with the new
                // status.
                _context.Entry(shippingorder).State = EntityState.Modified;
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        private bool dispose = false;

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

        ~ShippingOrdersReceipt_Framework() => Dispose(false);
    }
}
