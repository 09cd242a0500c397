/*
 * Serves product catalogue, stock and serial-number lookups, and product create, edit, enable and
 * delete, all through one ServerDbContext that each method on an instance shares. Most list
 * methods wrap a LINQ query in Task.Run and return it unexecuted, so the database is hit only when
 * the caller enumerates it, while the instance is still undisposed. Details is the single-product
 * lookup that the validation, pricing, statistics and update methods build on. DetailsWithStatics
 * combines the month and 24-hour sales figures with order rows from the two owned order-detail
 * frameworks. Dispose releases the context and both frameworks together.
 */
using BarcodeLib;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    /// <summary>
    /// Owns a database context and two order-detail frameworks; dispose each instance once its
    /// returned queries have been enumerated.
    /// </summary>
    public class Products_Framework_Copy : IDisposable
    {
        /// <summary>
        /// One context per instance, so entities loaded by Details are tracked and can be saved by
        /// Edit, EnableProduct or Delete on the same instance.
        /// </summary>
        private readonly ServerDbContext _context;
        private readonly OrderDetails_Framework _orderDetailsFramework;
        private readonly PurchaseOrderDetails_Framework _purchaseOrderDetailsFramework;
        /// <summary>
        /// Set by Dispose(bool) after cleanup so repeated Dispose calls release the owned objects
        /// only once.
        /// </summary>
        private bool dispose = false;

        public Products_Framework_Copy() {
            _context = new ServerDbContext();
            _orderDetailsFramework = new OrderDetails_Framework();
            _purchaseOrderDetailsFramework = new PurchaseOrderDetails_Framework();
        }

        /// <summary>
        /// Enabled products with an in-warehouse row outside warehouse Id 2; the join yields one
        /// result per qualifying warehouse row, so a product stored in two such rows appears twice.
        /// </summary>
        public async Task<IQueryable<Product>> GetListProducts() {
            return await Task.Run(() => {
                return from products in _context.Product
                       from prodWare in products.ProductWarehouse
                       where (products.Enable == true && prodWare.Warehouse.Id != 2 && prodWare.IsInWarehouse == true)
                       select products;
            });
        }

        /// <summary>
        /// Caller should pass lowercase letters, because each field is lowercased before Contains;
        /// null fields become empty strings and so never match a non-empty search.
        /// </summary>
        public async Task<IQueryable<Product_ViewModel>> SearchProductByLetters(string letters) {
            return await Task.Run(() => {
                return from products in _context.Product
                       from prodWare in products.ProductWarehouse
                       where (products.Enable == true && prodWare.Warehouse.Id != 2 && prodWare.IsInWarehouse == true)
                       where ((products.BarCode ?? "").ToLower().Contains(letters) || (products.Item ?? "").ToLower().Contains(letters) || (products.Description ?? "").ToLower().Contains(letters))
                       select new Product_ViewModel { Product_Id = products.Id, Item = products.Item };
            });
        }

        /// <summary>
        /// The inventory query is typed as IEnumerable here, so this Enable filter runs in memory
        /// as the rows are read rather than in SQL.
        /// </summary>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListProductsDisabled() {
            IEnumerable<InventoryProducts_DataTable> productList = await GetListProductsInventory();

            return await Task.Run(() => productList.Where(product => product.Enable == false));
        }

        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListProductsInventory() {
            return await Task.Run(() => {
                // Unlike GetListProducts this includes disabled products, so both
                // GetListForDataTable and GetListProductsDisabled can filter from the same rows.
                var test = from products in _context.Product
                           from prodWare in products.ProductWarehouse
                           where ( prodWare.Warehouse.Id != 2 && prodWare.IsInWarehouse == true )
                           select new { products, prodWare };

                // One row per product: Quantity sums Qty over all qualifying warehouse rows, e.g.
                // rows of 3 and 5 give 8, while Warehouse and SubLocation come from the row
                // flagged as default warehouse.
                var test2 = test.GroupBy(i => new
                {
                    i.products.Id,
                    i.products.Item,
                    i.products.BarCode,
                    i.products.Description,
                    i.products.AveragePrice,
                    i.products.Enable
                }, i => new { i.prodWare })
                .Select(g => new InventoryProducts_DataTable
                {
                    Product_Id = g.Key.Id,
                    Item = g.Key.Item,
                    Codebar = g.Key.BarCode,
                    Description = g.Key.Description,
                    AveragePrice = g.Key.AveragePrice ?? 0,
                    Warehouse = g.FirstOrDefault(x => x.prodWare.IsDefaultWarehouse).prodWare.Warehouse.Name,
                    SubLocation = g.FirstOrDefault(x => x.prodWare.IsDefaultWarehouse).prodWare.SubLocation,
                    Quantity = g.Sum(x => x.prodWare.Qty),

                    Enable = g.Key.Enable
                });

                return test2;
            });
        }

        /// <summary>
        /// Enabled counterpart of GetListProductsDisabled, also filtered in memory on the inventory
        /// rows.
        /// </summary>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListForDataTable() {
            IEnumerable<InventoryProducts_DataTable> productList = await GetListProductsInventory();

            return await Task.Run(() => productList.Where(product => product.Enable));
        }

        /// <summary>
        /// Groups order details by product, status, order type name and expiration fields, but
        /// projects only the product Id and status, so one product can yield several rows with the
        /// same status; Qty is the Amount of the first row in a group, or 0 when null.
        /// </summary>
        public async Task<IQueryable<LZProductReport_ViewModel>> GetListForDataTableVelvoNo() {
            return await Task.Run(() =>
            {
                return from products in _context.OrderDetails
                       group new { products } by new {
                           products.Product.Id,
                           products.OrderDetailsStatus.Status,
                           products.OrderType.Name,
                           products.Expiration,
                           products.Expiration_Days } into g
                       select new LZProductReport_ViewModel {
                           Product_Id = g.Key.Id,
                           Qty = g.Select(entr => entr.products.Amount).FirstOrDefault() ?? 0,
                           ProductStatus = g.Key.Status
                       };
            });
        }

        /// <summary>
        /// A null barcode throws here on ToLower; the lowercased value is then compared with the
        /// lowercased stored barcode of enabled products that are in some warehouse.
        /// </summary>
        public async Task<Product> SearchByBarcode(string barcode) {
            barcode = barcode.ToLower();
            return await Task.Run(() => {
                return (from product in _context.Product
                        from prodWare in product.ProductWarehouse
                        where (product.Enable == true && prodWare.IsInWarehouse == true && (product.BarCode ?? "").ToLower() == barcode)
                        select product).FirstOrDefaultAsync();
            });
        }

        /// <summary>
        /// Returns a code, a message and the product: 1 means the barcode matched no product, 3 an
        /// unsupported orderType, 2, 6 and 7 a rejection with no product, and 4 or 8 an accepted
        /// serial with the product attached.
        /// </summary>
        public async Task<Tuple<int, string, Product>> FindSearialInOrderDetails(string serialNumber, int orderType, int fromWarehouse = 0) {
            Product product = await SearchByBarcode(serialNumber);

            // Only orderType 3, 4 and 5 are handled; any other value reaches the code 3 result.
            if (product != null) {
                switch (orderType) {
                    case 3:
                        // Valida que el número de serie ya haya sido ingresado a inventario
                        if (product.LZOrderDetails != null) {
                            // A linked detail with status Id 1 or 2 rejects the serial; otherwise
                            // code 8 accepts it.
                            if (product.LZOrderDetails.Any(x => x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2)) {
                                return new Tuple<int, string, Product>(2, "The serial number already exist.", null);
                            }

                            return new Tuple<int, string, Product>(8, null, product);
                        }

                        // A null LZOrderDetails collection is treated the same as an already
                        // existing serial.
                        return new Tuple<int, string, Product>(2, "The serial number already exist.", null);
                    case 4:
                        // Validate that the serial number. hasn't been reserver.
                        LZOrderDetails orderDetails = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Product.Id == product.Id && x.OrderType.Id == 4 && x.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.OPEN && x.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.DELETE);
                        // Only the first matching detail decides: status 1 or 2 rejects with code
                        // 6, any other status accepts with code 4, as does having no such detail.
                        if (orderDetails != null) {
                            switch (orderDetails.OrderDetailsStatus.Id) {
                                case 1:
                                    return new Tuple<int, string, Product>(6, "This Serial Number has been scanned for shipment.", null);
                                case 2:
                                    return new Tuple<int, string, Product>(6, "This Serial Number has already been sent.", null);
                                default:
                                    return new Tuple<int, string, Product>(4, "Not found in Order Details.", product);
                            }
                        }

                        return new Tuple<int, string, Product>(4, "Not found in Order Details.", product);
                    case 5:
                        LZOrderDetails toWarehouse = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Product.Id == product.Id && x.LZEntryOrder != null && x.OrderType.Id == 3 && x.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.OPEN && x.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.DELETE);
                        // Accepted only if an order-type-3 entry brought the serial into the
                        // warehouse passed as fromWarehouse; with the default fromWarehouse of 0
                        // this holds only for a warehouse whose Id is 0.
                        if (toWarehouse != null && toWarehouse.LZEntryOrder.ToWarehouse != null && toWarehouse.LZEntryOrder.ToWarehouse.Id == fromWarehouse) {
                            OrderTransferDetails orderTransferDetails = await _context.OrderTransferDetails.FirstOrDefaultAsync(x => x.Product.Id == product.Id && x.OrderType.Id == 5 && x.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.OPEN && x.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.DELETE);
                            // A transfer detail of order type 5 with status 1 or 2 blocks the
                            // transfer with code 7; any other status, or none at all, gives code 4
                            // with the product.
                            if (orderTransferDetails != null) {
                                switch (orderTransferDetails.OrderDetailsStatus.Id) {
                                    case 1:
                                        return new Tuple<int, string, Product>(7, "This Serial Number has been scanned for transfer.", null);
                                    case 2:
                                        return new Tuple<int, string, Product>(7, "This Serial Number has already been sent.", null);
                                    default:
                                        return new Tuple<int, string, Product>(4, "Not found in Order Details.", product);
                                }
                            }

                            return new Tuple<int, string, Product>(4, "Not found in Order Details.", product);
                        }

                        return new Tuple<int, string, Product>(7, "This Serial number could not be found from Warehouse selected.", null);
                }

                return new Tuple<int, string, Product>(3, "Order Type no valid.", null);
            }

            return new Tuple<int, string, Product>(1, "The serial number could not be found.", null);
        }

        /// <summary>
        /// Builds on GetListProducts, so the same enabled, in-warehouse filter and duplicate rows
        /// apply; the search term must already be lowercase, and a missing manufacturer is matched
        /// as an empty name.
        /// </summary>
        public async Task<IQueryable<Product>> SearchProduct(string search) {
            IQueryable<Product> productList = await GetListProducts();

            return await Task.Run(() => productList.Where(product =>
                product.Item.ToLower().Contains(search) ||
                product.BarCode.ToLower().Contains(search) ||
                product.Description.ToLower().Contains(search) ||
                (product.Manufacturer == null ? "" : product.Manufacturer.Name).ToLower().Contains(search)
            ));
        }

        /// <summary>
        /// A null id also takes the first branch, because null != 0 is true; that branch returns
        /// every product except the given one, with no Enable or warehouse filter, while id 0 falls
        /// back to GetListProducts.
        /// </summary>
        public async Task<IEnumerable<Product>> GetList(int? id) {
            if (id != 0) { //Only on edit mode
                return await Task.Run(() => {
                    return _context.Product.Where(product => product.Id != id);
                });
            }

            return await GetListProducts();
        }

        /// <summary>
        /// True when another product already uses the code or item; with no product Id (null or not
        /// positive) every product is checked and the stored barcode is lowercased first, otherwise
        /// the product itself is excluded and barcodes are compared as stored.
        /// </summary>
        public Boolean SearchCodebar_Item(string code, string item, int? product) {
            if (product == null || product <= 0) {
                return _context.Product.Where(prod => (prod.BarCode ?? "").ToLower() == code || prod.Item == item).FirstOrDefault() == null ? false : true;
            } else {
                return _context.Product.Where(prod => (prod.BarCode == code || prod.Item == item) && prod.Id != product).FirstOrDefault() == null ? false : true;
            }
        }

        /// <summary>
        /// Validates that every product in the list exists.
        /// </summary>
        /// <param name="productList">List that contents the Id Product</param>
        public async Task<Boolean> ValidateProductsByListId(List<int> productList) {
            // Stops at the first Id with no product; an empty list returns true.
            foreach (int item in productList) {
                Product product = await Details(item);
                if (product == null) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Both stock checks read the default-warehouse row and throw if the product or that row is
        /// missing. This one returns true when qty is at least that quantity: default Qty 5 and qty
        /// 3 gives false, qty 5 or 7 gives true.
        /// </summary>
        public async Task<Boolean> ValidateStock(int productId, int qty) {
            Product product = await Details(productId);
            return ((product.ProductWarehouse.FirstOrDefault(w => w.IsDefaultWarehouse).Qty) > qty) ? false : true;
        }

        /// <summary>
        /// Returns true when the default warehouse holds at least qty: default Qty 5 and qty 3
        /// gives true, qty 6 gives false.
        /// </summary>
        public async Task<Boolean> ValidateStocks(int productId, int qty) {
            Product product = await Details(productId);
            return ((product.ProductWarehouse.FirstOrDefault(w => w.IsDefaultWarehouse).Qty) < qty) ? false : true;
        }

        public async Task<Boolean> ValidateStockVelvoNo(int productId, int qty) {
            // A productId with no product also throws below, since product is then null; the
            // result is true when the VelvoNo row holds at least qty.
            Product product = await _context.Product.Where(x => x.Id == productId).FirstOrDefaultAsync();
            // The product must have a VelvoNo warehouse row. Otherwise this throws.
            return ((product.ProductWarehouse.FirstOrDefault(x => x.Warehouse.Id == (int)Warehouse_Enum.VelvoNo).Qty) < qty) ? false : true;
        }

        public async Task<Image> GenerateBarcodeImage(string barcode) {
            // Renders a 320 by 180 image with the text printed centred under the bars.
            Barcode _barcode = new Barcode
            {
                Alignment = AlignmentPositions.CENTER,
                Height = 180,
                Width = 320,
                LabelPosition = LabelPositions.BOTTOMCENTER,
                IncludeLabel = true,
                ForeColor = Color.Black,
                BackColor = Color.White,
            };

            // Encoding happens synchronously here with Code 93; only reading the finished image is
            // wrapped in Task.Run.
            _barcode.Encode(TYPE.CODE93, barcode);
            return await Task.Run(() => _barcode.EncodedImage);
        }

        public async Task<Double> GetAveragePrice(int product_Id) {
            // Ids of 0 or below return 0 without a query; a positive Id with no product throws on
            // the property access.
            if (product_Id > 0) {
                Product product = await Details(product_Id);
                return product.AveragePrice ?? 0; // If the value is null, will return 0
            }

            return 0;
        }

        public async Task Create(Product product) {
            // Each reference is replaced by the tracked row with the same Id so saving links
            // existing rows rather than inserting copies; every reference must be non-null
            // beforehand, and an Id that matches nothing leaves that reference null.
            product.Category = await _context.Category.FirstOrDefaultAsync(x => x.Id == product.Category.Id);
            product.Manufacturer = await _context.Manufacturer.FirstOrDefaultAsync(x => x.Id == product.Manufacturer.Id);
            product.Prefix = await _context.Prefix.FirstOrDefaultAsync(x => x.Id == product.Prefix.Id);
            product.ProductConditions = await _context.ProductConditions.FirstOrDefaultAsync(x => x.Id == product.ProductConditions.Id);
            _context.Product.Add(product);
            await _context.SaveChangesAsync();
        }

        public async Task<Product> Details(int id) {
            return await _context.Product.Where(product => product.Id == id).FirstOrDefaultAsync();
        }

        public async Task<ProductDetails_ViewModel> DetailsWithStatics(int id) {
            try {
                // Any failure, including an Id with no product, is caught below and turns the
                // whole result into null.
                Product _product = await Details(id);

                // Both bounds are cut to their date below, so the window covers yesterday and
                // today: at 10:00 on day D it keeps rows dated D-1 and D.
                DateTime _startLast24Horus = DateTime.Now.AddDays(-1);
                DateTime _endLast24Horus = DateTime.Now.AddDays(1);

                IQueryable<ProductChartListOrders> _purchasesInCurrentMonth = await PurchasesInCurrentMonth(_product.Id);
                IQueryable<ProductChartListOrders> _salesInCurrentMonth = await SalesInCurrentMonth(_product.Id);
                // Filters the month rows, so a 24-hour window reaching into the previous month
                // only counts days of the current month.
                IQueryable<ProductChartListOrders> _salesInLast24Horus = _salesInCurrentMonth.Where(x => x.Date >= _startLast24Horus.Date && x.Date < _endLast24Horus.Date);

                IQueryable<OrderDetails> _orderDetails = await _orderDetailsFramework.ListItemFromProduct(_product.Id);
                IQueryable<PurchaseOrderDetails> _purchaseOrderDetails = await _purchaseOrderDetailsFramework.ListItemFromProduct(_product.Id);

                // Counts are checked first so that a product with no sales gets 0 instead of
                // summing an empty set; the order lists stay unexecuted queries on this context.
                ProductDetails_ViewModel dt = new ProductDetails_ViewModel {
                    ProductSoldInCurrentMont = _salesInCurrentMonth.Count() == 0 ? 0 : _salesInCurrentMonth.Sum(x => x.Total),
                    ProductSoldInLast24Hours = _salesInLast24Horus.Count() == 0 ? 0 : _salesInLast24Horus.Sum(x => x.Total),
                    PurchasesInCurrentMonth = _purchasesInCurrentMonth,
                    SalesInCurrentMonth = _salesInCurrentMonth,
                    ProductDetails = _product,
                    ListOrderDetailsOrderIn = _orderDetails.Where(orderDetails => orderDetails.OrderType.Id == (int)TypeOrder_Enum.In && orderDetails.OrderIn != null),
                    ListOrderDetailsOrderOut = _orderDetails.Where(orderDetails => orderDetails.OrderType.Id == (int)TypeOrder_Enum.Out && orderDetails.OrderOut != null),
                    ListOrderDetailsPO = _purchaseOrderDetails.Where(orderDetails => orderDetails.PurchaseOrder != null),
                    listaimage = _product.ImagePart.Select(p => p.UrlImage).ToList()
                };
                return dt;
            } catch (Exception ) {

                return null;
            }

        }

        /// <summary>
        /// Return the list of OrderOut in Current Month group for product and date.
        /// </summary>
        /// <param name="product_Id">Product Selected</param>
        /// <returns>IQueryable of ProductChartListOrders</returns>
        public async Task<IQueryable<ProductChartListOrders>> SalesInCurrentMonth(int product_Id) {
            // Only orders dated between these two month bounds are counted.
            DateTime startCurrentMont = DateTimeExtensions.FirstDayOfMonth(DateTime.Now);
            DateTime endCurrentMont = DateTimeExtensions.LastDayOfMonth(DateTime.Now);

            return await Task.Run(() => {
                // Closed orders only (either closed status), and only detail rows of this product
                // that are neither deleted nor open; rows are grouped by calendar day and
                // AmountSent is summed, with a null sum becoming 0.
                return from order in _context.OrderOut
                       from details in order.OrderDetails
                       where (order.Date >= startCurrentMont && order.Date <= endCurrentMont && (order.OrderStatus.Id == (int)OrderStatus_Enum.CLOSE || order.OrderStatus.Id == (int)OrderStatus_Enum.CLOSED)) //OrderClose
                       where (details.Product.Id == product_Id && (details.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.DELETE && details.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.OPEN)) //Product selected
                       group new { order.Date, details.AmountSent } by new {
                           Date = DbFunctions.TruncateTime(order.Date)
                       } into g
                       select new ProductChartListOrders {
                           Date = g.Key.Date,
                           Total = g.Sum(x => x.AmountSent) ?? 0
                       };
            });
        }

        /// <summary>
        /// Return the list of OrderIn in Current Month group for product and date.
        /// </summary>
        /// <param name="product_Id">Product Selected</param>
        /// <returns>IQueryable of ProductChartListOrders</returns>
        public async Task<IQueryable<ProductChartListOrders>> PurchasesInCurrentMonth(int product_Id) {
            DateTime startCurrentMont = DateTimeExtensions.FirstDayOfMonth(DateTime.Now);
            DateTime endCurrentMont = DateTimeExtensions.LastDayOfMonth(DateTime.Now);

            return await Task.Run(() => {
                // Same filters and daily grouping as SalesInCurrentMonth, but over incoming orders
                // and summing ReceivedAmount.
                return (from order in _context.OrderIn
                        from details in order.OrderDetails
                        where (order.Date >= startCurrentMont && order.Date <= endCurrentMont && (order.OrderStatus.Id == (int)OrderStatus_Enum.CLOSE || order.OrderStatus.Id == (int)OrderStatus_Enum.CLOSED)) //OrderClose
                        where (details.Product.Id == product_Id && (details.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.DELETE && details.OrderDetailsStatus.Id != (int)OrderDetailsStatus_Enum.OPEN)) //Product selected
                        group new { order.Date, details.ReceivedAmount } by new {
                            Date = DbFunctions.TruncateTime(order.Date)
                        } into g
                        select new ProductChartListOrders {
                            Date = g.Key.Date,
                            Total = g.Sum(x => x.ReceivedAmount) ?? 0
                        });
            });
        }

        /// <summary>
        /// Re-reads the four references by Id before marking the whole product modified, so every
        /// scalar column of the passed object is written, not only changed ones.
        /// </summary>
        public async Task Edit(Product product) {
            product.Category = await _context.Category.FirstOrDefaultAsync(x => x.Id == product.Category.Id);
            product.Manufacturer = await _context.Manufacturer.FirstOrDefaultAsync(x => x.Id == product.Manufacturer.Id);
            product.Prefix = await _context.Prefix.FirstOrDefaultAsync(x => x.Id == product.Prefix.Id);
            product.ProductConditions = await _context.ProductConditions.FirstOrDefaultAsync(x => x.Id == product.ProductConditions.Id);
            // Attaching with Modified makes the save an update of the row whose Id the product
            // carries.
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Skips the reference lookups of Edit, so the product's references must already be valid
        /// for this context.
        /// </summary>
        public async Task EditOnlyProductImage(Product product) {
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task EnableProduct(int id) {
            // An Id with no product throws when Enable is set.
            Product product = await Details(id);
            product.Enable = true;
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id) {
            // Removal requires an existing product; the delete reaches the database on
            // SaveChangesAsync.
            Product product = await Details(id);
            _context.Product.Remove(product);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The owned objects are released only on the explicit Dispose path; the finalizer path
        /// only marks the instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposed) {
            if (!dispose) {
                if (disposed) {
                    _context.Dispose();
                    _orderDetailsFramework.Dispose();
                    _purchaseOrderDetailsFramework.Dispose();
                }
            }
            // Set on every call, so a later call, including from the finalizer, does nothing.
            dispose = true;
        }

        public void Dispose() {
            Dispose(true);
            // Cleanup is already done, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        ~Products_Framework_Copy() {
            Dispose(false);
        }

    }
}
