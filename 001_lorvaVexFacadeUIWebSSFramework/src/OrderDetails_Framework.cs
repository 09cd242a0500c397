/*
 * Reads and writes order line rows (OrderDetails) through one ServerDbContext that the instance
 * owns and disposes. Query methods filter rows by product, by the incoming, outgoing or
 * consignment order they belong to, and by status Id, then project them into report and table view
 * models. Write methods resolve each related entity by Id on the same context before adding or
 * modifying a row, so EF updates references to existing rows. CancelItem and DeleteItem move a row
 * to status 3 or 4 instead of removing it, which is why most queries exclude those two statuses.
 * Several methods return queries that have not run yet, so the instance must stay alive until
 * callers enumerate them.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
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
    public partial class OrderDetails_Framework : IDisposable
    {
        /// <summary>
        /// Shared by every method, so an entity loaded by one call (such as Details) is still
        /// tracked when a later call changes and saves it; a DbContext does not allow overlapping
        /// operations, so calls on one instance must be awaited one after another.
        /// </summary>
        private readonly ServerDbContext _context;
        /// <summary>
        /// Set once the context has been released, so a second Dispose call does nothing.
        /// </summary>
        private bool dispose = false;
        public OrderDetails_Framework()
        {
            // Each instance opens its own context rather than receiving one, and releases it in
            // Dispose.
            _context = new ServerDbContext();
        }

        #region Query Methods
        /// <summary>
        /// Returns the status 2 rows that belong to the given incoming order; an unknown Id gives
        /// an empty list.
        /// </summary>
        public async Task<List<OrderDetails>> GetDetailsOrderIn(int orderIn)
        {
            return await _context.OrderDetails
                .Where(x => x.OrderIn.Id == orderIn)
                .Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();
        }

        /// <summary>
        /// Same filter as GetDetailsOrderIn, keyed on the outgoing order instead.
        /// </summary>
        public async Task<List<OrderDetails>> GetDetailsOrderOut(int orderOut)
        {
            return await _context.OrderDetails
                .Where(x => x.OrderOut.Id == orderOut)
                .Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();
        }

        /// <summary>
        /// Same filter again, keyed on the consignment order.
        /// </summary>
        public async Task<List<OrderDetails>> GetDetailsOrderConsigancion(int orderConsg)
        {
            return await _context.OrderDetails
               .Where(x => x.OrderConsignacion.Id == orderConsg)
               .Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();
        }
        /// <summary>
        /// Every status 2 row for the product that is attached to any consignment order, across all
        /// consignments.
        /// </summary>
        public async Task<List<OrderDetails>> GetDetailsProductConsignacion(int idprodcut)
        {
            return await _context.OrderDetails
             .Where(x => x.Product.Id == idprodcut)
             .Where(x => x.OrderDetailsStatus.Id == 2)
             .Where(x => x.OrderConsignacion != null).ToListAsync();
        }
        /// <summary>
        /// Task.Run only builds the query here; it runs against the database when the caller
        /// enumerates it, which must happen before this instance is disposed. Rows with status 1 or
        /// 2 for the product are kept.
        /// </summary>
        public async Task<IQueryable<OrderDetails>> ListItemFromProduct(int product_Id)
        {
            return await Task.Run(() => _context.OrderDetails.Where(details => (details.Product.Id == product_Id) && (details.OrderDetailsStatus.Id == 1 || details.OrderDetailsStatus.Id == 2)));
        }
        /// <summary>
        /// Builds report rows for lines of incoming orders (order type 1) whose order has status 1
        /// or 5 and whose line is neither cancelled (3) nor deleted (4). A non-null text narrows
        /// the rows to those where the order Id, supplier company, item, description or PO number
        /// contains the lowered text.
        /// </summary>
        public async Task<IEnumerable<Reports_ViewModel>> ListOrdersForPrintReport(string text)
        {
            var tempList = new List<Reports_ViewModel>();
            var list = new List<OrderDetails>();

            if (text != null)
            {
                // Null text fields are coalesced to an empty string inside the query so every
                // field can take part in the Contains test; the order Id is converted to text so
                // partial numbers match too.
                list = await _context.OrderDetails.Where(x => (x.OrderIn.OrderStatus.Id == 1 || x.OrderIn.OrderStatus.Id == 5) && x.OrderType.Id == 1)
                                              .Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3)
                                              .Where(x => x.OrderIn.Id.ToString().Contains(text.ToLower())
                                                       || (x.OrderIn.Supplier.Company ?? "").Contains(text.ToLower())
                                                       || (x.Product.Item ?? "").Contains(text.ToLower())
                                                       || (x.Product.Description ?? "").Contains(text.ToLower())
                                                       || (x.OrderIn.PONumber ?? "").Contains(text.ToLower())).ToListAsync();
            }
            else
            {
                // Null text means no search: the same status and type filters without the text
                // match.
                list = await _context.OrderDetails.Where(x => (x.OrderIn.OrderStatus.Id == 1 || x.OrderIn.OrderStatus.Id == 5) && x.OrderType.Id == 1)
                                              .Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToListAsync();
            }

            // Runs in memory over the loaded rows, reading the order, supplier and product of each
            // row.
            foreach (var x in list)
            {
                Reports_ViewModel tempData = new Reports_ViewModel()
                {
                    DateAdded = x.OrderIn.Date,
                    DateAddedString = x.OrderIn.Date.ToString("MM/dd/yyyy"),
                    Order_Id = x.OrderIn.Id,
                    Supplier_Name = x.OrderIn.Supplier.Company,
                    Item = x.Product.Item,
                    Description = x.Product.Description
                };

                // A missing PO number becomes an empty string so the report column always has
                // text.
                if (x.OrderIn.PONumber != null) { tempData.PONumber = x.OrderIn.PONumber; }
                else { tempData.PONumber = ""; }

                tempData.Qty = x.ReceivedAmount ?? 0;
                tempData.PurchasePrice = x.PurchasePrice ?? 0;
                // Missing quantity or price counts as 0; for example 3 received at 2.5 gives a
                // total of 7.5, and a row with no received amount totals 0.
                tempData.Total = (x.ReceivedAmount ?? 0) * (x.PurchasePrice ?? 0);

                tempList.Add(tempData);

            }

            return tempList;
        }
        /// <summary>
        /// The table view shows the same rows as the printed report, unfiltered.
        /// </summary>
        public async Task<IEnumerable<Reports_ViewModel>> ListOrdersForDataTable()
        {
            return await ListOrdersForPrintReport(null);
        }

        /// <summary>
        /// Lists every row of the product that belongs to an incoming order, with no status filter;
        /// the query is returned unexecuted and runs when the caller enumerates it.
        /// </summary>
        public async Task<IEnumerable<ProductInandOut_DataTable>> ProductsIn(int Id)
        {
            return await Task.Run(() =>
            {
                var ProductsLIsin = _context.OrderDetails.Where(order => order.Product.Id == Id).Where(order => order.OrderIn != null);
                // The sublocation comes from the first warehouse link flagged IsInWarehouse; a
                // missing creation date falls back to the current time, and TotalIn is received
                // amount times purchase price computed as double.
                return ProductsLIsin.Select(order => new ProductInandOut_DataTable
                {
                    OrderInId = (order.OrderIn == null)? 0 : order.OrderIn.Id,
                    Item = (order.Product.Item),
                    Description = (order.Product.Description),
                    ProductWarehose = order.Product.ProductWarehouse.FirstOrDefault(w => w.IsInWarehouse).SubLocation,
                    DateIn = (order.OrderIn.SystemFields.CreationDate) ?? DateTime.Now,
                    ReceivedAmount = order.ReceivedAmount,
                    PurchasePrice = order.PurchasePrice,
                    TotalIn = (double)order.ReceivedAmount * order.PurchasePrice,
                    Status = (order.OrderDetailsStatus.Id)
                });
            });
        }

        /// <summary>
        /// Rows of the product on outgoing orders with status 1 or 5, leaving out lines with status
        /// 3 or 4; like ProductsIn, it returns a query that runs later.
        /// </summary>
        public async Task<IEnumerable<ProductInandOut_DataTable>> ProductsOut(int Id)
        {
            return await Task.Run(() =>
            {
                var ProductsLIsout = _context.OrderDetails.Where(order => order.Product.Id == Id).Where(order => order.OrderOut != null).Where(order => order.OrderOut.OrderStatus.Id == 1 || order.OrderOut.OrderStatus.Id == 5).Where(order => order.OrderDetailsStatus.Id != 4 && order.OrderDetailsStatus.Id != 3);

                // The warehouse name is taken from the link flagged IsDefaultWarehouse, and
                // TotalOut is amount sent times sale price.
                return ProductsLIsout.Select(order => new ProductInandOut_DataTable
                {
                    OrderOutId = order.OrderOut.Id,
                    AmountSent = order.AmountSent,
                    Item = (order.Product.Item),
                    Description = (order.Product.Description),
                    ProductWarehose = order.Product.ProductWarehouse.FirstOrDefault(w => w.IsDefaultWarehouse).Warehouse.Name,
                    SalePrice = order.SalePrice,
                    TotalOut = (double)order.AmountSent * order.SalePrice,
                    DateOut = (order.OrderOut.SystemFields.CreationDate) ?? DateTime.Now,
                    Status = (order.OrderDetailsStatus.Id)
                });
            });
        }

        /// <summary>
        /// Sales lines (order type 2) not cancelled or deleted and not on adjustment orders,
        /// optionally narrowed by product name, customer and seller, ordered by outgoing order Id.
        /// </summary>
        public async Task<IEnumerable<ShippingOrder_DataTable>> ListShippingOrdersForDataTable(string productName, int? id_cliente, int? Id_seller)
        {
            return await Task.Run(() =>
            {
                // Excluding statuses 3 and 4 hides the rows that CancelItem and DeleteItem marked.
                var orderDetails = _context.OrderDetails.Where(orderDetails => orderDetails.OrderType.Id == 2).Where(orderDetails => orderDetails.OrderDetailsStatus.Id != 3 && orderDetails.OrderDetailsStatus.Id != 4);
                // Pairing each line with its outgoing order lets the later filters and the
                // projection reach order fields directly.
                var orders = orderDetails.Select(orderDetails => new { orderDetails, orderOut = orderDetails.OrderOut })
                                         .Where(h => h.orderOut.IsAnAdjustment == false)
                                         .Where(h => String.IsNullOrEmpty(productName) ||  h.orderDetails.Product.Nombre.ToLower() == productName.ToLower())
                                         .Where(h => (id_cliente ?? 0) != 0 ? h.orderOut.Cliente.Id == id_cliente : ( h.orderDetails.OrderOut != null ))
                                         .Where(h => (Id_seller ?? 0) != 0 ? h.orderOut.Seller.Id == Id_seller : ( h.orderDetails.OrderOut != null ))
                                         .OrderBy(h => h.orderOut.Id);

                // Seller text is empty when the order has none; category shows "N/A" when the
                // product or its category is missing.
                return orders.Select(h => new ShippingOrder_DataTable
                {
                    Order_Id = h.orderOut.Id,
                    Invoice = h.orderOut.InvoiceNumber,
                    Date = h.orderOut.Date,
                    Employee = (h.orderOut.Employee.Name + " " + h.orderOut.Employee.LastName),
                    Seller = (h.orderOut.Seller != null) ? (h.orderOut.Seller.Name + " " + h.orderOut.Seller.LastName) : "",
                    Customer = (h.orderOut.Cliente.FirstName + " " + h.orderOut.Cliente.LastName),
                    ProductName = h.orderDetails.Product.Nombre,
                    CategoriaProducto = h.orderDetails.Product == null ? "N/A" : h.orderDetails.Product.Category == null ? "N/A" : h.orderDetails.Product.Category.Name,
                    Barcode = h.orderDetails.Product.BarCode,
                    Qty = h.orderDetails.AmountSent ?? 0,
                    SalePrice = h.orderDetails.SalePrice ?? 0,
                    SubTotal = (((h.orderDetails.AmountSent) ?? 0) * (h.orderDetails.SalePrice ?? 0)),
                    Discount = h.orderDetails.Descuento_Id,
                    Total = ((((h.orderDetails.AmountSent) ?? 0) * (h.orderDetails.SalePrice ?? 0)) - ((((((h.orderDetails.AmountSent) ?? 0) * (h.orderDetails.SalePrice ?? 0))) * h.orderDetails.Descuento_Id) / 100))
                });
            });
        }

        /// <summary>
        /// Works on outgoing orders themselves rather than their lines, one row per order, with
        /// optional seller and customer filters applied only for non-zero Ids.
        /// </summary>
        public async Task<IEnumerable<ShippingOrder_DataTable>> ListShippingOrdersForTable(int? id_cliente, int? Id_seller, string startDate, string endDate)
        {
            return await Task.Run(() =>
            {
                IQueryable<OrderOut> query = _context.OrderOut;
                if ((Id_seller ?? 0) != 0)
                {
                    query = query.Where(x => x.Seller.Id == Id_seller);
                }
                if ((id_cliente ?? 0) != 0)
                {
                    query = query.Where(x => x.Cliente.Id == id_cliente);
                }

                // TotalProducts counts all lines of the order, whatever their status.
                return query.Select(x => new ShippingOrder_DataTable()
                {
                    Order_Id = x.Id,
                    Invoice = x.InvoiceNumber,
                    Date = x.Date,
                    Seller = (x.Seller.Name + " " + x.Seller.LastName),
                    Customer = (x.Cliente.FirstName + " " + x.Cliente.LastName),
                    TotalProducts = x.OrderDetails.Count
                });
            });
        }

        /// <summary>
        /// Payments whose receipt status is 1, optionally narrowed by seller and customer of the
        /// paid order, ordered by order Id.
        /// </summary>
        public async Task<IEnumerable<Pagos_DataTable>> ReportePagos(int? id_cliente, int? Id_seller, string startDate, string endDate)
        {
            return await Task.Run(() =>
            {
                // When an Id is 0 or null the fallback test "order != null" holds for every
                // payment, so that filter keeps everything.
                var orderDetails = _context.OrderOutPayment.Where(order => order.ReceiptStatus.Id == 1)
                    .Where(order => (Id_seller ?? 0) != 0 ? order.OrderOut.Seller.Id == Id_seller : order != null)
                    .Where(order => (id_cliente ?? 0) != 0 ? order.OrderOut.Cliente.Id == id_cliente : order != null);
                // Missing quantity becomes 0, a missing date the current time, and missing
                // descriptions or references "---"; the seller shows "N/A" when the order or its
                // seller is absent.
                return orderDetails.Select(order => new Pagos_DataTable
                {
                    Order = order.OrderOut.Id,
                    Cantidad = (order.Qty ?? 0),
                    Date = (order.Date ?? DateTime.Now),
                    Descripcion = (order.ReferenciaT ?? "---"),
                    Empleado = (order.Employee.Name + " " + order.Employee.LastName),
                    Monto = order.TotalRecive,
                    Referencia = (order.Referencia ?? "---"),
                    TipoPago = (order.PaymentTypes.Name),
                    Vendedor = (order.OrderOut == null ? "N/A" : order.OrderOut.Seller == null ? "N/A" : (order.OrderOut.Seller.Name )),
                }).OrderBy(x => x.Order);
            });
        }

        /// <summary>
        /// Flattens each consignment order into its lines, keeping status 2 lines on consignments
        /// whose status is neither 11 nor 3, newest consignment Id first; the result is an
        /// unexecuted query.
        /// </summary>
        public async Task<IEnumerable<OrderDetails_ViewModel>> ReporteConsignacion(string startDate, string endDate)
        {
            return await Task.Run(() =>
            {
                // SelectMany keeps the consignment beside each line so the consignment's status
                // and customer can be read next to the line's fields.
                IQueryable<OrderDetails_ViewModel> orderDetails = _context.OrderConsignacion.SelectMany(consig => consig.OrderDetails,
                                                  (consig, details) => new { consig = consig, details = details })
                                                  .Where(details => details.details.OrderDetailsStatus.Id == 2)
                                                  .Where(details => details.details.OrderConsignacion != null && (details.consig.OrderStatus.Id != 11 && details.consig.OrderStatus.Id != 3))
                                                  .Select(details => new OrderDetails_ViewModel
                                                  {
                                                      DateAdd = (details.details.SystemFields.CreationDate) ?? DateTime.Now,
                                                      OrderConsignacion_Id = (details.consig.Id),
                                                      SalePrice = details.details.SalePrice,
                                                      ReceivedAmount = (details.details.ReceivedAmount ?? 0),
                                                      RequestedAmount = (details.details.RequestedAmount),
                                                      AmountSent = (details.details.AmountSent ?? 0),
                                                      Product_Id = (details.details.Product.Id),
                                                      Item = (details.details.Product.Nombre) ?? "---",
                                                      Employee = ((details.details.Employee.Name) + " " + (details.details.Employee.LastName)),
                                                      SubTotal = (double)((details.details.SalePrice) * (details.details.AmountSent)),
                                                      Cliente = details.consig.Cliente == null ? "" : details.consig.Cliente.FirstName ,
                                                      Client_Id = details.consig.Cliente == null ? 0 : details.consig.Cliente.Id ,
                                                  }).OrderByDescending(x => x.OrderConsignacion_Id);
                // Returned as a query; it runs when the caller enumerates it.
                return orderDetails;
            });
        }

        /// <summary>
        /// Uses the same consignment filter as ReporteConsignacion but returns the row entities
        /// themselves, loaded synchronously by ToList.
        /// </summary>
        public List<OrderDetails> DetailsList()
        {
            IEnumerable<OrderDetails> orderDetails = _context.OrderConsignacion.SelectMany(consig => consig.OrderDetails,
                                                  (consig, details) => new { consig = consig, details = details })
                                                  .Where(details => details.details.OrderDetailsStatus.Id == 2)
                                                  .Where(details => details.details.OrderConsignacion != null
                                                  && (details.consig.OrderStatus.Id != 11 && details.consig.OrderStatus.Id != 3))
                                                  .Select(details => details.details);

            return orderDetails.ToList();
        }

        /// <summary>
        /// Like ListShippingOrdersForTable with extra order fields, ordered by invoice number
        /// descending.
        /// </summary>
        public async Task<IEnumerable<ShippingOrder_DataTable>> ListVentasTable(int? id_cliente, int? Id_seller, string startDate, string endDate)
        {
            return await Task.Run(() =>
            {
                IQueryable<OrderOut> query = _context.OrderOut;
                if ((Id_seller ?? 0) != 0)
                {
                    query = query.Where(x => x.Seller.Id == Id_seller);
                }
                if ((id_cliente ?? 0) != 0)
                {
                    query = query.Where(x => x.Cliente.Id == id_cliente);
                }

                // Total adds Egresos to the order total; for example a total of 200 with Egresos
                // 15 shows 215.
                return query.Select(x => new ShippingOrder_DataTable()
                {
                    Order_Id = x.Id,
                    Invoice = x.InvoiceNumber,
                    Date = x.Date,
                    Employee = (x.Employee.Name + " " + x.Employee.LastName),
                    Seller = (x.Seller.Name + " " + x.Seller.LastName),
                    Customer = (x.Cliente.FirstName + " " + x.Cliente.LastName),
                    TotalProducts = x.OrderDetails.Count,
                    OrderOut_Id = x.Id,
                    OrderStatus_Id = x.OrderStatus.Id,
                    CanalDeVenta = x.SalesChannel.Name,
                    Notas = x.Notes,
                    Total = x.Total + x.Egresos
                }).OrderByDescending(x => x.Invoice);
            });
        }

        /// <summary>
        /// Products by quantity sold on pending or confirmed sales orders, the best first; with dates,
        /// only orders dated within them (whole days).
        /// </summary>
        public async Task<IEnumerable<BestSellingProducts_DataTable>> ListBestSeellingProducts(DateTime? startDate = null, DateTime? endDate = null)
        {
            // With no start date the range begins at the earliest DateTime, so no lower bound
            // applies.
            var from = startDate?.Date ?? DateTime.MinValue;
            // The end is pushed to midnight of the following day and compared with "<", so an end
            // date at 15:30 still includes that whole day; an end date on the last representable
            // day makes AddDays throw ArgumentOutOfRangeException.
            var to = endDate?.Date.AddDays(1) ?? DateTime.MaxValue;
            // Keeps lines with status 1 or 2 on outgoing orders with status 1 or 5 dated within
            // the range, then groups them by product.
            return await _context.OrderDetails
                    .Where(details => details.OrderDetailsStatus.Id == 1 || details.OrderDetailsStatus.Id == 2)
                    .Where(details => details.OrderOut != null)
                    .Where(details => details.OrderOut.OrderStatus.Id == 1 || details.OrderOut.OrderStatus.Id == 5)
                    .Where(details => details.OrderOut.Date >= from && details.OrderOut.Date < to)
                    .GroupBy(details => details.Product)
                    .Select(details => new BestSellingProducts_DataTable
                    {
                        Product_Id = details.Key.Id,
                        Barcode = details.Key.BarCode,
                        Name = details.Key.Nombre,
                        Item = details.Key.Item,
                        Sku = details.Key.Sku,
                        Category = details.Key.Category.Name,
                        AveragePrice = details.Key.AveragePrice ?? 0,
                        QtySold = details.Sum(id => id.AmountSent) ?? 0
                    }).OrderByDescending(orderBy => orderBy.QtySold).ToListAsync().ConfigureAwait(false);
        }
        #endregion

        #region SP Methods
        /// <summary>
        /// With no order Id (null or 0), returns the caller's own status 1 lines of order type 1,
        /// matched through the employee's AspNetUserId; with an Id, returns the status 2 lines of
        /// that incoming order.
        /// </summary>
        public async Task<IEnumerable<OrderTempItems>> ListItemsPendingOrderIn(string userId, int? orderId)
        {
            var list = new List<OrderDetails>();

            if (orderId == 0 || orderId == null)
            {
                list = await _context.OrderDetails.Where(x => x.Employee.AspNetUserId == userId)
                                                  .Where(x => x.OrderDetailsStatus.Id == 1 && x.OrderType.Id == 1).ToListAsync();
            }
            else
            {
                list = await _context.OrderDetails.Where(x => x.OrderIn.Id == orderId)
                                                  .Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();
            }
            // The projection runs in memory on the loaded rows and is deferred, so each row's
            // product is read when the caller enumerates the result.
            return list.Select(x => new OrderTempItems
            {
                TempItem_Id = x.Id,
                Barcode = x.Product.BarCode,
                Item = x.Product.Item,
                Description = x.Product.Description,
                SubLocation = x.Product.ProductWarehouse.FirstOrDefault(w => w.Product.Id == x.Product.Id && w.IsInWarehouse)?.SubLocation,
                QtyRequested = x.RequestedAmount,
                QtyReceived = x.ReceivedAmount ?? 0,
                Price = Convert.ToDecimal(x.PurchasePrice ?? 0),
                Total = Convert.ToDecimal((x.PurchasePrice ?? 0) * (x.ReceivedAmount ?? 0)),
                BoxConditions = (x.BoxConditions == null) ? "---" : x.BoxConditions.Name,
                Notes = x.Notes
            });
        }

        /// <summary>
        /// Same pattern as ListItemsPendingOrderIn for order type 2 and outgoing orders, using
        /// amount sent and sale price in place of received amount and purchase price.
        /// </summary>
        public async Task<IEnumerable<OrderTempItems>> ListItemsPendingOrderOut(string userId, int? orderId)
        {
            var list = new List<OrderDetails>();

            if (orderId == 0 || orderId == null)
            {
                list = await _context.OrderDetails.Where(x => x.Employee.AspNetUserId == userId)
                                                  .Where(x => x.OrderDetailsStatus.Id == 1 && x.OrderType.Id == 2).ToListAsync();
            }
            else
            {
                list = await _context.OrderDetails.Where(x => x.OrderOut.Id == orderId)
                                                  .Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();
            }
            // Unlike the incoming version, Description takes the product's Nombre and the discount
            // is carried along.
            return list.Select(x => new OrderTempItems
            {
                TempItem_Id = x.Id,
                Barcode = x.Product.BarCode,
                Item = x.Product.Item,
                Description = x.Product.Nombre,
                Warehouse = (x.Product.ProductWarehouse == null ) ? "N/A" : x.Product.ProductWarehouse.FirstOrDefault(w => w.IsDefaultWarehouse)?.Warehouse.Name,
                QtySent = x.AmountSent ?? 0,
                Price = Convert.ToDecimal(x.SalePrice ?? 0),
                Total = Convert.ToDecimal((x.SalePrice ?? 0) * (x.AmountSent ?? 0)),
                Discount = x.Descuento_Id,
                Notes = x.Notes
            });
        }

        /// <summary>
        /// Same pattern for order type 8 and consignment orders.
        /// </summary>
        public async Task<IEnumerable<OrderTempItems>> ListItemsPendingOrderConsignacion(string userId, int? orderId)
        {
            var list = new List<OrderDetails>();

            if (orderId == 0 || orderId == null)
            {
                list = await _context.OrderDetails.Where(x => x.Employee.AspNetUserId == userId)
                                                  .Where(x => x.OrderDetailsStatus.Id == 1 && x.OrderType.Id == 8).ToListAsync();
            }
            else
            {
                list = await _context.OrderDetails.Where(x => x.OrderConsignacion.Id == orderId)
                                                  .Where(x => x.OrderDetailsStatus.Id == 2).ToListAsync();
            }
            // Matches the outgoing projection without the discount field.
            return list.Select(x => new OrderTempItems
            {
                TempItem_Id = x.Id,
                Barcode = x.Product.BarCode,
                Item = x.Product.Item,
                Description = x.Product.Nombre,
                Warehouse = (x.Product.ProductWarehouse == null) ? "N/A" : x.Product.ProductWarehouse.FirstOrDefault(w => w.IsDefaultWarehouse)?.Warehouse.Name,
                QtySent = x.AmountSent ?? 0,
                Price = Convert.ToDecimal(x.SalePrice ?? 0),
                Total = Convert.ToDecimal((x.SalePrice ?? 0) * (x.AmountSent ?? 0)),
                Notes = x.Notes
            });
        }

        /// <summary>
        /// Every reference on the new row is replaced with the entity of the same Id loaded by this
        /// context, so adding the row links it to existing records instead of inserting copies;
        /// OrderIn, Product, BoxConditions, OrderDetailsStatus, Employee and OrderType must be set,
        /// since their Ids are read unconditionally.
        /// </summary>
        public async Task AddItem(OrderDetails item)
        {
            // An OrderIn Id with no matching row leaves the reference null.
            item.OrderIn = await _context.OrderIn.FirstOrDefaultAsync(x => x.Id == item.OrderIn.Id);
            // OrderOut and OrderConsignacion may be null; they stay null and are only looked up
            // when present.
            item.OrderOut = (item.OrderOut == null) ? null : await _context.OrderOut.FirstOrDefaultAsync(x => x.Id == item.OrderOut.Id);
            item.OrderConsignacion = (item.OrderConsignacion == null) ? null : await _context.OrderConsignacion.FirstOrDefaultAsync(x => x.Id == item.OrderConsignacion.Id);
            item.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == item.Product.Id);
            item.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == item.BoxConditions.Id);
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == item.OrderDetailsStatus.Id);
            item.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == item.Employee.Id);
            item.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == item.OrderType.Id);

            _context.OrderDetails.Add(item);
            // Saves right away, so each added row is stored on its own.
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Adds the rows one at a time, each saved separately; if one fails, the rows before it
        /// stay saved.
        /// </summary>
        public async Task AddItemByRange(List<OrderDetails> orderDetails)
        {
            foreach (var item in orderDetails)
                await AddItem(item);
        }

        /// <summary>
        /// Returns null when no row has the Id; the edit and cancel methods below use this to load
        /// the tracked entity they change.
        /// </summary>
        public async Task<OrderDetails> Details(int id)
        {
            return await _context.OrderDetails.Where(orderDetails => orderDetails.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Re-resolves all eight references by Id like AddItem, but every one of them, including
        /// OrderOut and OrderConsignacion, must be set on the item, because each Id is read.
        /// </summary>
        public async Task EditItem(OrderDetails item)
        {
            item.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == item.Product.Id);
            item.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == item.BoxConditions.Id);
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == item.OrderDetailsStatus.Id);
            item.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == item.Employee.Id);
            item.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == item.OrderType.Id);
            item.OrderIn = await _context.OrderIn.FirstOrDefaultAsync(x => x.Id == item.OrderIn.Id);
            item.OrderOut = await _context.OrderOut.FirstOrDefaultAsync(x => x.Id == item.OrderOut.Id);
            item.OrderConsignacion = await _context.OrderConsignacion.FirstOrDefaultAsync(x => x.Id == item.OrderConsignacion.Id);

            // Marking the whole entity Modified writes all of its scalar columns, not only the
            // changed ones.
            _context.Entry(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Saves the item as given, without resolving its references.
        /// </summary>
        public async Task Edit(OrderDetails item)
        {
            _context.Entry(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Sets one property, named at run time, from a string value and records employee_Id as the
        /// row's employee. propertyName must name a property of OrderDetails, and details_Id must
        /// exist, or the lookups below return null.
        /// </summary>
        public async Task EditRowColumn(int details_Id, string propertyName, string propertyValue, int employee_Id)
        {
            var orderDetails = await Details(details_Id);
            var type = orderDetails.GetType().GetProperty(propertyName).PropertyType;
            orderDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == employee_Id);

            // BoxConditions is a reference, not a scalar, so its value is read as an Id and looked
            // up; a null value searches for Id 0.
            if(propertyName == "BoxConditions")
            {
                int tempId = (propertyValue == null ) ? 0 : Convert.ToInt32(propertyValue);
                orderDetails.BoxConditions = await _context.BoxConditions.FirstOrDefaultAsync(x => x.Id == tempId);
            } 
            else
            {
                // For a nullable property the string is converted to the underlying type, so "5"
                // for an int? property becomes 5.
                orderDetails.GetType().GetProperty(propertyName)
                .SetValue(orderDetails, Convert.ChangeType(propertyValue, Nullable.GetUnderlyingType(type) != null ? Nullable.GetUnderlyingType(type) : type));
            }
            
            _context.Entry(orderDetails).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Replaces the requested amount of the row with cantidad.
        /// </summary>
        public async Task EditConsignacionItem(int details_Id, int cantidad)
        {
            var orderDetails = await Details(details_Id);
            orderDetails.RequestedAmount = cantidad;
            _context.Entry(orderDetails).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Resets the received amount of the row to 0.
        /// </summary>
        public async Task EditConsignacionItemRecived(int details_Id)
        {
            var orderDetails = await Details(details_Id);
            orderDetails.ReceivedAmount = 0;
            _context.Entry(orderDetails).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Cancelling keeps the row but gives it status 3, which the listing queries leave out.
        /// </summary>
        public async Task CancelItem(int id)
        {
            var item = await Details(id);
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 3);
            _context.Entry(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Deleting is a status change to 4, not a removal; the row stays in the table and the
        /// queries leave it out.
        /// </summary>
        public async Task DeleteItem(int id)
        {
            var item = await _context.OrderDetails.FirstOrDefaultAsync(x => x.Id == id);
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 4);
            _context.Entry(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Gives each listed row status 2 and links it to orderId as an incoming (type 1), outgoing
        /// (type 2) or consignment (type 8) order.
        /// </summary>
        public async Task AcceptedItems(IEnumerable<OrderTempItems> listItems, int orderId, int orderType)
        {
            foreach (var item in listItems)
            {
                // TempItem_Id carries the OrderDetails Id, as set by the ListItemsPending methods.
                var orderItem = await _context.OrderDetails.FirstOrDefaultAsync(x => x.Id == item.TempItem_Id);
                orderItem.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 2);
                // For the two order kinds that do not match orderType the lookup is for Id 0, so
                // that link becomes whatever has Id 0, or null if no row does.
                orderItem.OrderIn = await _context.OrderIn.FirstOrDefaultAsync(x => x.Id == ((orderType == 1) ? orderId : 0));
                orderItem.OrderOut = await _context.OrderOut.FirstOrDefaultAsync(x => x.Id == ((orderType == 2) ? orderId : 0));
                orderItem.OrderConsignacion = await _context.OrderConsignacion.FirstOrDefaultAsync(x => x.Id == ((orderType == 8) ? orderId : 0));

                _context.Entry(orderItem).State = EntityState.Modified;
                // Saved once per row, so rows handled before a failure stay accepted.
                await _context.SaveChangesAsync();
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The flag is true only on a Dispose call; from the finalizer it is false and the context
        /// is not touched, since it may already have been finalized.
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
        /// <summary>
        /// Releases the context and tells the GC that the finalizer no longer needs to run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Runs only if Dispose was never called, and then only sets the flag.
        /// </summary>
        ~OrderDetails_Framework()
        {
            Dispose(false);
        }
        #endregion
    }
}
