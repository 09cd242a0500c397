/*
 * Reads and updates consignment orders through one Entity Framework context that this object
 * creates and owns. Every query and save goes through that single context, so any entity read here
 * stays tracked for later calls on the same instance. The write methods first replace each related
 * object with the row loaded from the context, then set the order's state and save. Dispose
 * releases the context; the finalizer only marks the object as disposed.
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
    /// <summary>
    /// Clase para interactuar con la tabla Consignacion de la BD
    /// </summary>
    public class Consignacion_Framework
    {
        /// <summary>
        /// Created in the constructor and used by every method. Tracked entities build up in it for
        /// as long as this instance lives.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set to true after the first Dispose call, so the context is disposed at most once.
        /// </summary>
        private bool dispose = false;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public Consignacion_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Builds one summary row per order, totalling quantity and value over its details whose
        /// status Id is not 4.
        /// </summary>
        public async Task<IEnumerable<OrderOut_ViewModel>> GetListOrdersDataTable()
        {
            // The query is only built here, not run. It runs against this context when the caller
            // enumerates it, so the context must still be undisposed then. Because of the double
            // from, orders with no details, or with only status 4 details, give no row.
            IQueryable<OrderOut_ViewModel> list = await Task.Run(() =>
                from order in this._context.OrderConsignacion
                from details in order.OrderDetails
                where details.OrderDetailsStatus.Id != 4
                group new
                {
                    details.AmountSent,
                    details.SalePrice
                } by new
                {
                    // Orders are grouped by their own fields, so each group is one order. When the
                    // order has no adjustment type, the adjustment name is "N/A".
                    order.Id,
                    order.InvoiceNumber,
                    Eployeeid = order.Employee.Id,
                    Eployee = order.Employee.Name + " " + order.Employee.LastName,
                    CompanyName = order.Deliver.CompanyName,
                    order.Date,
                    StatusName = order.OrderStatus.Name,
                    Adjustment = order.AdjustmentTypes == null ? "N/A" : order.AdjustmentTypes.Name
                } into g
                select new OrderOut_ViewModel()
                {
                    // Example: details with AmountSent 2 at SalePrice 10.5 and AmountSent 3 at
                    // SalePrice 4 give Qty 5 and Total 2*10.5 + 3*4 = 33. Nullable sums that come
                    // out null become 0.
                    OrderOut_Id = g.Key.Id,
                    InvoiceNumber = g.Key.InvoiceNumber,
                    Employee_Id = g.Key.Eployeeid,
                    Employee_Name = g.Key.Eployee,
                    DeliverName = g.Key.CompanyName,
                    Date = g.Key.Date,
                    Qty = g.Sum(x => x.AmountSent) ?? 0,
                    Total = g.Sum(x => x.SalePrice * (double?)x.AmountSent) ?? 0.0,
                    OrderStatus_Name = g.Key.StatusName,
                    AdjustmentName = g.Key.Adjustment
                }
            );

            return list;
        }

        /// <summary>
        /// Obtener la lista de órdenes de consignación
        /// </summary>
        public async Task<IQueryable<OrderConsignacion>> GetListOrdersOut()
        {
            // Returns the whole set as a query that has not run yet. The caller can filter it
            // further before it goes to the database.
            return await Task.Run(() => from OrderConsignacion in _context.OrderConsignacion select OrderConsignacion);
        }

        /// <summary>
        /// Buscar una orden por su número de factura
        /// </summary>
        /// <param name="invoiceNumber">Número de factura a buscar</param>
        public async Task<OrderConsignacion> FindInvoiceNumber(string invoiceNumber)
        {
            // Returns the first order whose invoice number is not null and equals the argument. If
            // none matches, it returns null.
            return
                await (from OrderConsignacion in _context.OrderConsignacion
                       where OrderConsignacion.InvoiceNumber != null &&
                             OrderConsignacion.InvoiceNumber == invoiceNumber
                       select OrderConsignacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Crear nueva OrderConsignacion
        /// </summary>
        /// <param name="OrderConsignacion">OrderConsignacion a insertar</param>
        public async Task Create(OrderConsignacion OrderConsignacion)
        {
            // Each related object is swapped for the row this context loads by the incoming Id.
            // All seven of them must be non-null on input. If an Id matches no row, that property
            // becomes null.
            OrderConsignacion.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Deliver.Id);
            OrderConsignacion.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Employee.Id);
            OrderConsignacion.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.OrderStatus.Id);
            OrderConsignacion.AdjustmentTypes = await _context.AdjustmentTypes.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.AdjustmentTypes.Id);
            OrderConsignacion.Cliente = await _context.Cliente.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Cliente.Id);
            OrderConsignacion.Seller = await _context.Seller.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Seller.Id);
            OrderConsignacion.SalesChannel = await _context.SalesChannel.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.SalesChannel.Id);

            // Add also inserts any related object that is not yet tracked, which is why the
            // lookups above come first.
            _context.OrderConsignacion.Add(OrderConsignacion);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Obtener detalles del cliente
        /// </summary>
        /// <param name="id">Id del cliente</param>
        public async Task<Cliente> DetailsCliente(int id)
        {
            return await (from cliente in _context.Cliente
                          where cliente.Id == id
                          select cliente).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Obtener detalles de la OrderConsignacion
        /// </summary>
        /// <param name="id">Id de la OrderConsignacion</param>
        public async Task<OrderConsignacion> Details(int id)
        {
            return await (from OrderConsignacion in _context.OrderConsignacion
                          where OrderConsignacion.Id == id
                          select OrderConsignacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Actualizar una OrderConsignacion
        /// </summary>
        /// <param name="OrderConsignacion">OrderConsignacion a actualizar</param>
        public async Task Edit(OrderConsignacion OrderConsignacion)
        {
            // Same lookups as Create, but the adjustment type is handled separately below.
            OrderConsignacion.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Deliver.Id);
            OrderConsignacion.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Employee.Id);
            OrderConsignacion.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.OrderStatus.Id);
            OrderConsignacion.Cliente = await _context.Cliente.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Cliente.Id);
            OrderConsignacion.Seller = await _context.Seller.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.Seller.Id);
            OrderConsignacion.SalesChannel = await _context.SalesChannel.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.SalesChannel.Id);

            // Attach puts the incoming adjustment object under tracking before the lookup. The
            // query then returns that tracked instance for the same key.
            _context.AdjustmentTypes.Attach(OrderConsignacion.AdjustmentTypes);
            OrderConsignacion.AdjustmentTypes = await _context.AdjustmentTypes.FirstOrDefaultAsync(x => x.Id == OrderConsignacion.AdjustmentTypes.Id);

            // Marking the order Modified attaches it if it is detached. SaveChanges then updates
            // all of its scalar columns.
            _context.Entry(OrderConsignacion).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Actualizar la orden
        /// </summary>
        /// <param name="OrderConsignacion">OrderConsignacion a actualizar</param>
        public async Task EditOnly(OrderConsignacion OrderConsignacion)
        {
            // Saves the order as given, without reloading its related objects.
            _context.Entry(OrderConsignacion).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Actualizar la orden
        /// </summary>
        /// <param name="OrderConsignacion">OrderConsignacion a actualizar</param>
        public async Task Editdesc(OrderConsignacion OrderConsignacion)
        {
            // Same body as EditOnly.
            _context.Entry(OrderConsignacion).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task CloseOrder(int orderId)
        {
            // The order must exist; Details returns null for an unknown Id. The loaded order is
            // already tracked, so setting Modified only marks its columns for update.
            OrderConsignacion order = await this.Details(orderId);
            // Assigns the status row whose Id is 11. CancelOrder and WorkingOrder use Ids 3 and 10
            // the same way.
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 11);

            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task CancelOrder(int orderId)
        {
            OrderConsignacion order = await this.Details(orderId);
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);

            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task WorkingOrder(int orderId)
        {
            OrderConsignacion order = await this.Details(orderId);
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 10);

            _context.Entry(order).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task ChangePaymentStatus(int orderId, bool status)
        {
            OrderConsignacion OrderConsignacion = await this.Details(orderId);
            // Only the payment flag changes, but the Modified state writes every scalar column.
            OrderConsignacion.PaymentIsCompleted = status;

            _context.Entry(OrderConsignacion).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The argument is true for an explicit Dispose and false from the finalizer. Only the true
        /// case disposes the context.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
            }
            // The flag is set whichever path was taken, so later calls do nothing.
            this.dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Skips the finalizer, since the context has already been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was never called. It leaves the context alone and just sets the
        /// flag.
        /// </summary>
        ~Consignacion_Framework()
        {
            Dispose(false);
        }
    }
}
