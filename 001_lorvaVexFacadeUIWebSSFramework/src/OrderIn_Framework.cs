/*
 * Imports incoming orders from an uploaded spreadsheet, and reads, creates, edits, confirms and
 * cancels OrderIn records through one Entity Framework context that each instance keeps for its
 * lifetime. BulkLoadAsync saves the upload to disk and reads a header table and a details table
 * from it. It builds new order graphs, swaps in existing database rows for matching products,
 * categories and manufacturers, saves everything in a single SaveChangesAsync call and deletes the
 * file. The other methods query or update orders through the same context, so ConfirmOrder and
 * CancelOrder change entities that Details has just loaded and tracked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class OrderIn_Framework : IDisposable
    {
        /// <summary>
        /// Every method uses this one context, so entities loaded in one call stay tracked for
        /// later calls on the same instance until Dispose releases it.
        /// </summary>
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;

        public OrderIn_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase fileBase, int employeeId)
        {
            var fullFilePath = string.Empty;
            try
            {
                //Importa el contenido del archivo
                fullFilePath = _excelData.SaveFile(fileBase);

                // An empty path means the upload could not be saved, so nothing is read and there
                // is no file to delete.
                if (string.IsNullOrEmpty(fullFilePath)) return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTableOrder(fullFilePath);
                var dataTableDetails = _excelData.ExcelToDataTableOrderDetails(fullFilePath);


                // Each header row becomes one OrderIn, and each order receives a detail for every
                // row of the details table. For example, 2 header rows and 3 detail rows give 2
                // orders with 3 details each, 6 details in all.
                var entryOrders = dataTable.Select(dataRow =>
                {
                    var orderIn = new OrderIn
                    {
                        Notes = Convert.ToString(dataRow["NOTAS"]),
                        Date = Convert.ToDateTime(dataRow["FECHA_DE_CREACION"]),
                        TrackingNumber = Convert.ToString(dataRow["LINEA_TRANSPORTE"]),

                        Employee = _context.Employee.FirstOrDefault(x => x.Id == employeeId),
                        OrderStatus = _context.OrderStatus.FirstOrDefault(x => x.Id == 1),

                        OrderDetails = dataTableDetails.Select(dataRowDetails => new OrderDetails
                        {
                            SalePrice = 0,
                            AmountSent = 0,
                            ReceivedAmount = 0,
                            Notes = Convert.ToString(dataRowDetails["NOTAS_PRODUCTO"]),
                            Employee = _context.Employee.FirstOrDefault(x => x.Id == employeeId),
                            OrderType = _context.OrderType.FirstOrDefault(x => x.Id == 1),
                            RequestedAmount = dataRowDetails["CANTIDAD"] is DBNull ? 0 : Convert.ToInt32(dataRowDetails["CANTIDAD"]),
                            OrderDetailsStatus = _context.OrderDetailsStatus.FirstOrDefault(x => x.Id == 2),

                            Product = new Product
                            {
                                Price = 0,
                                Item = Convert.ToString(dataRowDetails["ITEM"]),
                                BarCode = Convert.ToString(dataRowDetails["ITEM"]),
                                Category = dataRowDetails["CATEGORIA"] is DBNull ? null : new Category
                                {
                                    Name = Convert.ToString(dataRowDetails["CATEGORIA"]),
                                    Description = "",
                                    Enable = true
                                },

                                Manufacturer = dataRowDetails["FABRICANTE"] is DBNull ? null : new Manufacturer
                                {
                                    Name = Convert.ToString(dataRowDetails["FABRICANTE"]),
                                    Description = "",
                                    Enable = true
                                },

                                Enable = true,
                                UrlImage = "",
                                Discontinue = false,
                                ProductWarehouse = new List<ProductWarehouse>
                                {
                                    new ProductWarehouse
                                    {
                                        Qty = 0,
                                        IsInWarehouse = true,
                                        IsDefaultWarehouse = true,
                                        SubLocation = string.Empty,
                                        Warehouse = _context.Warehouse.FirstOrDefault(x => x.Id == 1)
                                    }
                                }
                            }
                        }).ToList()
                    };

                    return orderIn;
                }).ToList();

                // The header table yields an empty list when it has no rows, so the file is
                // removed and a failure is returned before anything is saved.
                if (entryOrders?.Count() <= 0 || entryOrders == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                entryOrders.ForEach(x =>
                {
                    // A supplier, when present, is replaced by the stored row with the same
                    // company name, or null if none matches.
                    x.Supplier = x.Supplier == null ? null : _context.Supplier.FirstOrDefault(c => c.Company == x.Supplier.Company);
                    x.OrderDetails.ToList().ForEach(o =>
                    {
                        // The lookup matches on Item and BarCode, and both were filled from the
                        // same ITEM cell. On a match, the product built from the spreadsheet is
                        // dropped in favour of the tracked row, along with its category,
                        // manufacturer and warehouse entry.
                        var product = _context.Product.FirstOrDefault(p => p.Item == o.Product.Item && p.BarCode == o.Product.BarCode);

                        if (product == null)
                        {
                            // For a new product, category and manufacturer are swapped for stored
                            // rows with the same name. A name with no stored row leaves the
                            // reference null rather than inserting a new one.
                            o.Product.Category = o.Product.Category == null ? null : _context.Category.FirstOrDefault(c => c.Name == o.Product.Category.Name);
                            o.Product.Manufacturer = o.Product.Manufacturer == null ? null : _context.Manufacturer.FirstOrDefault(m => m.Name == o.Product.Manufacturer.Name);
                        }
                        else
                            o.Product = product;
                    });
                });

                //Guarda los cambios en la base de datos
                _context.OrderIn.AddRange(entryOrders);
                // All orders, details and new products go in one save. If it throws, the catch
                // block deletes the file and returns the exception's message.
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);

                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        /// <summary>
        /// Details with status Id 3 or 4 are left out, and the rest are grouped by order header
        /// fields. Qty sums ReceivedAmount and Total sums PurchasePrice × ReceivedAmount. For
        /// example, details of 2 at 10 and 3 at 5 give Qty 5 and Total 35, and a null sum becomes
        /// 0. The query is not executed here; it runs when the caller enumerates it, which needs
        /// the context to still be open.
        /// </summary>
        public async Task<IEnumerable<OrderIn_ViewModel>> GetListOrdersDataTable()
        {
            return await Task.Run(() =>
            {
                return _context.OrderIn
                    .SelectMany(order => order.OrderDetails, (order, details) => new { order, details })
                    .Where(h => h.details.OrderDetailsStatus.Id != 4 && h.details.OrderDetailsStatus.Id != 3)
                    .GroupBy(h => new
                    {
                        h.order.Id,
                        Employee = h.order.Employee.Name + " " + h.order.Employee.LastName,
                        Company = h.order.Supplier.Company,
                        h.order.Date,
                        StatusName = h.order.OrderStatus.Name,
                        Adjustment = h.order.AdjustmentTypes == null ? "N/A" : h.order.AdjustmentTypes.Name
                    },
                    h => new
                    {
                        h.details.ReceivedAmount,
                        h.details.PurchasePrice
                    })
                    .Select(g => new OrderIn_ViewModel
                    {
                        OrderIn_Id = g.Key.Id,
                        Employee_Name = g.Key.Employee,
                        SupplierName = g.Key.Company,
                        Date = g.Key.Date,
                        Qty = g.Sum(x => x.ReceivedAmount) ?? 0,
                        Total = g.Sum(x => x.PurchasePrice * x.ReceivedAmount) ?? 0,
                        AdjustmentName = g.Key.Adjustment,
                        OrderStatus_Name = g.Key.StatusName
                    });
            });
        }

        /// <summary>
        /// Returns a deferred query over all orders. It executes only when enumerated, against this
        /// instance's context.
        /// </summary>
        public async Task<IQueryable<OrderIn>> GetListOrdersIn()
        {
            return await Task.Run(() =>
            {
                return _context.OrderIn.Select(orderIn => orderIn);
            });
        }

        /// <summary>
        /// Each navigation reference is replaced by the tracked row with the same Id, so Add links
        /// the order to existing rows instead of inserting copies. Deliver, Employee, OrderStatus,
        /// Supplier and AdjustmentTypes must all be non-null on input because their Id is read.
        /// </summary>
        public async Task Create(OrderIn orderIn)
        {
            orderIn.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == orderIn.Deliver.Id);
            orderIn.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderIn.Employee.Id);
            orderIn.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == orderIn.OrderStatus.Id);
            orderIn.Supplier = await _context.Supplier.FirstOrDefaultAsync(x => x.Id == orderIn.Supplier.Id);
            orderIn.AdjustmentTypes = await _context.AdjustmentTypes.FirstOrDefaultAsync(x => x.Id == orderIn.AdjustmentTypes.Id);

            _context.OrderIn.Add(orderIn);
            await _context.SaveChangesAsync();
        }

        public async Task<OrderIn> Details(int id)
        {
            return await _context.OrderIn.Where(orderIn => orderIn.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(OrderIn orderIn)
        {
            orderIn.Deliver = await _context.Deliver.FirstOrDefaultAsync(x => x.Id == orderIn.Deliver.Id);
            orderIn.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderIn.Employee.Id);
            orderIn.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == orderIn.OrderStatus.Id);
            orderIn.Supplier = await _context.Supplier.FirstOrDefaultAsync(x => x.Id == orderIn.Supplier.Id);
            // The incoming AdjustmentTypes object is attached first. The lookup by the same Id
            // that follows then resolves to that tracked instance instead of a second copy with
            // the same key.
            _context.AdjustmentTypes.Attach(orderIn.AdjustmentTypes);
            orderIn.AdjustmentTypes = await _context.AdjustmentTypes.FirstOrDefaultAsync(x => x.Id == orderIn.AdjustmentTypes.Id);
            // Marking the whole entity Modified makes the save write all of the order's scalar
            // columns, not only the ones that changed.
            _context.Entry(orderIn).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Sets the order to status row Id 5. The order must exist, since Details returns null for
        /// an unknown Id.
        /// </summary>
        public async Task ConfirmOrder(int orderId)
        {
            var order = await Details(orderId);
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 5);
            _context.Entry(order).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Sets the order to status row Id 3 through the same load, change and mark-Modified steps
        /// as ConfirmOrder.
        /// </summary>
        public async Task CancelOrder(int orderId)
        {
            var order = await Details(orderId);
            order.OrderStatus = await _context.OrderStatus.FirstOrDefaultAsync(x => x.Id == 3);
            _context.Entry(order).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        #region "Dispose"

        /// <summary>
        /// Set after the first Dispose call so that later calls do not dispose the context again.
        /// </summary>
        private bool dispose = false;

        /// <summary>
        /// The context is released only when called from Dispose() with true. The finalizer passes
        /// false, so the context is not touched during finalization.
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
            // The context has already been released, so the finalizer is skipped for this
            // instance.
            GC.SuppressFinalize(this);
        }
        ~OrderIn_Framework()
        {
            Dispose(false);
        }
        #endregion
    }
}
