/*
 * Serves as the data layer for products. It queries, validates, creates, edits and deletes
 * products, and builds barcode images and per-product sales and purchase statistics, all through
 * one `ServerDbContext` that each instance owns. Most list methods return deferred `IQueryable` or
 * projected queries built over that context, so they run only when the caller enumerates them, and
 * they must be used before the instance is disposed. `FindSearialInOrderDetails` turns a scanned
 * serial into a numeric status code by looking up the product and then its live order lines.
 * `DetailsWithStatics` combines this class's monthly sales and purchase queries with the two
 * helper frameworks created in the constructor. `Dispose` releases the context and both helpers
 * together.
 */
using BarcodeLib;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using AlignmentPositions = BarcodeLib.AlignmentPositions;
using LabelPositions = BarcodeLib.LabelPositions;
using TYPE = BarcodeLib.TYPE;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Products_Framework : IDisposable
    {
        #region Initial settings

        //Services for framework class
        private readonly ServerDbContext _context;
        /// <summary>
        /// Helper created by this instance and disposed with it. `DetailsWithStatics` uses it to
        /// list the product's order lines.
        /// </summary>
        private readonly OrderDetails_Framework _orderDetailsFramework;
        /// <summary>
        /// Helper created by this instance and disposed with it. `DetailsWithStatics` uses it to
        /// list the product's purchase order lines.
        /// </summary>
        private readonly PurchaseOrderDetails_Framework _purchaseOrderDetailsFramework;

        //Required for read and get settings in the web.config file
        private static readonly string ApiUrl = ConfigurationManager.AppSettings["ApiUrl"];
        /// <summary>
        /// These settings are read once for the type. Concatenated with `ApiUrl`, they form the
        /// fallback image URL used both in the constructor and in `GetListProductsInventory`.
        /// </summary>
        private static readonly string PathImages = ConfigurationManager.AppSettings["PathImages"];
        private static readonly string ProductImageName = ConfigurationManager.AppSettings["DefaultProductImage"];
        private static readonly string DirectoryProductsImages = ConfigurationManager.AppSettings["DirectoryNameFromProductsImages"];
        //Default image we are using when product has no image
        public static string _defaultProductImage = null;

        /// <summary>
        /// Opens a new database context for this instance. Callers must dispose the instance to
        /// release that context and the two helper frameworks.
        /// </summary>
        public Products_Framework()
        {
            // Every query in this class goes through this single context, so entities returned by
            // one method stay tracked and can be passed to `Edit` or `Delete` on the same
            // instance.
            _context = new ServerDbContext();

            // These helpers are constructed eagerly even though only `DetailsWithStatics` uses
            // them. `Dispose` assumes both are non-null.
            _orderDetailsFramework = new OrderDetails_Framework();
            _purchaseOrderDetailsFramework = new PurchaseOrderDetails_Framework();

            //Instance value for default product image
            _defaultProductImage = ApiUrl + PathImages + DirectoryProductsImages +
                                   ProductImageName;
        }

        #endregion

        #region View Services

        /// <summary>
        ///     Return all product list
        /// </summary>
        /// <returns></returns>
        public async Task<IQueryable<Product>> GetOnlyEnabledAsync()
        {
            // `Task.Run` only builds the query; it runs when the caller enumerates the result. A
            // `ProductVariant_Id` of 0 selects products that are not listed under another product,
            // since `ListProductVariant` treats that field as the parent's id.
            return await Task.Run(() =>
                _context.Product.Where(product => product.Enable == true && product.ProductVariant_Id == 0));
        }

      
        /// <summary>
        ///     Return all product list
        /// </summary>
        /// <returns></returns>
        public async Task<IQueryable<Product>> GetListProducts()
        {
            // The second `from` joins through `ProductWarehouse`, so the result has one row per
            // matching warehouse row. A product marked in-warehouse in two warehouses appears
            // twice.
            return await Task.Run(() =>
               from products in _context.Product
               from prodWare in products.ProductWarehouse
               where products.Enable == true && prodWare.IsInWarehouse == true
               select products
            );
        }

        /// <summary>
        /// Returns every enabled product, base products and variants alike.
        /// `SearchProductByLetters` builds on this query.
        /// </summary>
        public async Task<IQueryable<Product>> GetAllAsync()
        {
            return await Task.Run(() =>
                _context.Product.Where(product => product.Enable == true));
        }

        /// <summary>
        /// Returns every base product, enabled or not. `SearchProduct` builds on this query.
        /// </summary>
        public async Task<IQueryable<Product>> GetAll()
        {
            return await Task.Run(() =>
                _context.Product.Where(product => product.ProductVariant_Id == 0));
        }

        /// <summary>
        ///     Return the variants of a product with their attributes
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<Basic_DataTable_Variant>> ListProductVariant(int id)
        {
			// Lists the variants whose `ProductVariant_Id` equals the given parent id. Because
			// attributes are joined in, a variant with no attributes is left out. Each remaining
			// variant is grouped to one row whose `Att` list holds one "Name: Value" string per
			// attribute, for example "Color: Red".
			return await Task.Run(() => from product in _context.Product
			        from atributes in product.ProductAttribute
			        where product.ProductVariant_Id == id
			        orderby product.Enable
			        group new { atributes } by new
			                         {
				                         product.Id,
				                         product.Nombre,
				                         product.Sku
			                         }
			        into g
			        select new Basic_DataTable_Variant
			               {
				               Id = g.Key.Id,
				               Name = g.Key.Nombre,
				               Sku = g.Key.Sku,
				               Att = g.Select(x => x.atributes.AttributeEnable.Name + ": " + x.atributes.Value).ToList()
			               });
        }

        public async Task<IQueryable<Product>> SearchProductByLetters(string search)
        {
            var productList = await GetAllAsync();
            // Only the product fields are lower-cased, so `search` must already be lower-case.
            // "abc" matches a SKU "ABC-1", but "ABC" matches nothing. Results are limited to
            // enabled base products.
            return productList.Where(product => product.ProductVariant_Id == 0).Where(product => product.Item.ToLower().Contains(search) ||
                product.BarCode.ToLower().Contains(search) || product.Sku.ToLower().Contains(search) ||
                product.Nombre.ToLower().Contains(search) || product.Description.ToLower().Contains(search));
        }

        /// <summary>
        ///     Get list for DataTable
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListProductsDisabled()
        {
            // Filters the inventory projection for disabled products. The filter is added to the
            // same deferred query, so it still runs in the database.
            var list = await GetListProductsInventory();
            var productList = list;
            return await Task.Run(() => productList.Where(product => product.Enable == false));
        }

        /// <summary>
        ///     Get list projection which only shows needed values
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListProductsInventory()
        {
            // Yields one row per product whose default warehouse row is marked in-warehouse.
            // Products without such a row do not appear. Enabled products sort first, and null
            // prices become 0.
            return await Task.Run(() => from products in _context.Product
                from prodWare in products.ProductWarehouse
                   where prodWare.IsInWarehouse == true && prodWare.IsDefaultWarehouse == true
                orderby products.Enable descending
                select new InventoryProducts_DataTable
                {
                    Id = products.Id,
                    Product_Id = products.Id,
                    Quantity = prodWare.Qty,
                    Item = products.Item,
                    Codebar = products.BarCode,
                    Description = products.Description,
                    AveragePrice = products.AveragePrice ?? 0,
                    Warehouse = prodWare.Warehouse.Name,
                    SubLocation = prodWare.SubLocation,
                    Sku = products.Sku,
                    Enable = products.Enable,
                    BasePrice = products.Price ?? 0,
                    LowBalance = products.LowBalance,
                    TargetStockLevel = products.TargetStockLevel,
                    ProductName = products.Nombre,
                    Nombre = products.Nombre,
	                MainImage = products.UrlImage ?? ApiUrl + PathImages + DirectoryProductsImages + ProductImageName,
                });
        }

        /// <summary>
        ///     Get list projection which only shows needed values
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<ReportInventory_DataTable>> GetReportInventory()
        {
            // Covers enabled products outside category `Cat_Id` 3 that have a default,
            // in-warehouse row. `LevelStock` is that row's quantity, and the three totals are
            // correlated sums over the product's order lines.
            return await Task.Run(() => from product in _context.Product
                from prodWare in product.ProductWarehouse
                where product.Category.Cat_Id != 3 && prodWare.IsInWarehouse == true && prodWare.IsDefaultWarehouse == true &&
                      product.Enable
                select new ReportInventory_DataTable
                {
                    Product_Id = product.Id,
                    Barcode = product.BarCode,
                    Item = product.Item,
                    Category = product.Category.Name,
                    Name = product.Nombre,
                    Description = product.Description,
                    LevelStock = prodWare.Qty,
                    AveragePrice = product.AveragePrice ?? 0,
                    // Live (pending or accepted) lines, counted as InventoryManagement_Framework.CalculateLevelStock counts them.
                    TotalPurchased = product.PurchaseOrderDetails.Where(x => x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2).Sum(x => (int?)x.ReceivedAmount) ?? 0,
                    TotalSold = product.OrderDetails.Where(x => x.OrderType.Id == 2 && (x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2)).Sum(x => x.AmountSent) ?? 0,
                    Consignment = product.OrderDetails.Where(x => x.OrderType.Id == 8 && (x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2)).Sum(x => x.AmountSent) ?? 0,
                });
        }

        /// <summary>
        ///     Get list for DataTable
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListForDataTable()
        {
            // Returns only enabled rows of the inventory projection. The Low and High variants
            // below add a stock comparison to this filter.
            var list = await GetListProductsInventory();
            var productList = list;
            return await Task.Run(() => productList.Where(product => product.Enable));
        }

        /// <summary>
        ///     Get list for DataTable
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListForDataTableLow()
        {
            var list = await GetListProductsInventory();
            var productList = list;
            // The comparison is strict. Quantity 3 with `LowBalance` 5 is listed, but quantity 5
            // with `LowBalance` 5 is not.
            return await Task.Run(() => productList.Where(product => product.Enable)
                .Where(product => product.Quantity < product.LowBalance));
        }

        /// <summary>
        ///     Get list for DataTable
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<InventoryProducts_DataTable>> GetListForDataTablehigh()
        {
            var list = await GetListProductsInventory();
            var productList = list;
            // Keeps products whose quantity exceeds `TargetStockLevel`. Quantity 12 with a target
            // of 10 is listed, but quantity 10 is not.
            return await Task.Run(() => productList.Where(product => product.Enable)
                .Where(product => product.Quantity > product.TargetStockLevel));
        }

         
        /// <summary>
        ///     Get list for DataTable
        /// </summary>
        /// <returns></returns>
        public async Task<IQueryable<LZProductReport_ViewModel>> GetListForDataTableVelvoNo()
        {
            // One row per product held in the VelvoNo warehouse (id 2); a product whose stock there
            // is gone reads as sold.
            var rows = await (from products in _context.Product
                from prodWare in products.ProductWarehouse
                where prodWare.Warehouse.Id == 2
                orderby products.Enable descending
                select new
                {
                    // Only plain columns are selected inside the database query. The date
                    // arithmetic and the null-conditional `Meter?.ToString()` below need in-memory
                    // code, because C# expression trees cannot contain the `?.` operator.
                    products.Id,
                    products.SystemFields.CreationDate,
                    ModelNumber = products.Prefix.Name,
                    Location = prodWare.Warehouse.Name,
                    prodWare.SubLocation,
                    products.BarCode,
                    products.Meter,
                    prodWare.Qty,
                    ProductConditions = products.ProductConditions.Name,
                    products.Price
                }).ToListAsync();
            // Runs after `ToListAsync`, so `AsQueryable` wraps an in-memory list, and any further
            // filtering by the caller happens in memory. A missing `CreationDate` is read as now,
            // giving `DaysOnWarehouse` 0. A product created ten days ago gives 10.
            return rows.Select(x => new LZProductReport_ViewModel
            {
                Product_Id = x.Id,
                Date = x.CreationDate ?? DateTime.Now,
                ModelNumber = x.ModelNumber,
                Location = x.Location,
                SubLocation = x.SubLocation,
                Serial = x.BarCode,
                Meter = x.Meter?.ToString(),
                DaysOnWarehouse = (DateTime.Now - (x.CreationDate ?? DateTime.Now)).Days,
                Qty = x.Qty,
                ProductConditions = x.ProductConditions,
                ProductStatus = x.Qty > 0 ? "InStock" : "Sold",
                Price = x.Price
            }).AsQueryable();
        }

        /// <summary>
        ///     Browse product by it's Bar Code
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public async Task<Product> SearchByBarcode(string barcode)
        {
            // The input is lower-cased before the query, and a null barcode throws here. Stored
            // barcodes are compared lower-cased, with null read as an empty string.
            barcode = barcode.ToLower();
            // Only enabled products with at least one in-warehouse row can be found. A disabled
            // product therefore reads as not found in `FindSearialInOrderDetails`.
            return await Task.Run(() => (from products in _context.Product
                from prodWare in products.ProductWarehouse
                where products.Enable == true && prodWare.IsInWarehouse == true && (products.BarCode ?? "").ToLower() == barcode
                select products).FirstOrDefaultAsync()
            );
        }


     

		/// <summary>
		/// Returns (code, message, product). The product is set only for codes 8 and 4; every other
		/// code carries null. Code 1 means the serial matched no enabled, in-warehouse product, and
		/// code 3 means `orderType` is not 3, 4 or 5. `fromWarehouse` is used only for order type
		/// 5.
		/// </summary>
		public async Task<Tuple<int, string, Product>> FindSearialInOrderDetails(string serialNumber, int orderType, int fromWarehouse = 0)
        {
            var product = await SearchByBarcode(serialNumber);
            if (product != null)
                switch (orderType)
                {
                    // Order type 3 gives code 2 when any `LZOrderDetails` line has status 1 or 2,
                    // or when the collection is null. Otherwise it gives code 8 with the product.
                    case 3:
                        if (product.LZOrderDetails != null)
                        {
                            if (product.LZOrderDetails.Any(x=>x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2))
                                return new Tuple<int, string, Product>(2, "The serial number already exist.", null);
                            return new Tuple<int, string, Product>(8, null,
                                product);
                        }
                        return new Tuple<int, string, Product>(2, "The serial number already exist.",
                            null);
                    case 4:
                        {
							// Looks for the product's first type-4 line whose status is neither 3
							// nor 4.
							var orderDetails = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Product.Id == product.Id && x.OrderType.Id == 4 && x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3);
                            if (orderDetails != null)
                            {
	                            // Status 1 and status 2 both give code 6, with different messages.
	                            // Any other status falls to code 4 with the product, the same
	                            // result as when no such line exists.
	                            switch (orderDetails.OrderDetailsStatus.Id)
	                            {
		                            case 1:
			                            return new Tuple<int, string, Product>(6,
				                            "This Serial Number has been scanned for shipment.",
				                            null);
		                            case 2:
			                            return new Tuple<int, string, Product>(6,
				                            "This Serial Number has already been sent.",
				                            null);
		                            default:
			                            return new Tuple<int, string, Product>(4, "Not found in Order Details.",
				                            product);
	                            }
                            }
						
                            return new Tuple<int, string, Product>(4, "Not found in Order Details.",
                                product);
                        }
                    case 5:
                    {
	                    // For a transfer, the product must first have a live type-3 entry line
	                    // whose entry order's destination is `fromWarehouse`. Otherwise the result
	                    // is code 7 with the warehouse message.
	                    var toWarehouse = await _context.LZOrderDetails.FirstOrDefaultAsync(x =>
		                    x.Product.Id == product.Id && x.LZEntryOrder != null && x.OrderType.Id == 3 &&
		                    x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3);
	                    if (toWarehouse?.LZEntryOrder?.ToWarehouse != null &&
	                        toWarehouse.LZEntryOrder.ToWarehouse.Id == fromWarehouse)
	                    {
		                    // When the warehouse matches, a live type-5 transfer line with status
		                    // 1 or 2 gives code 7. Any other status, or no such line, gives code 4
		                    // with the product.
		                    var orderDetails = await _context.OrderTransferDetails.FirstOrDefaultAsync(x =>
			                    x.Product.Id == product.Id && x.OrderType.Id == 5 &&
			                    x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3);
		                    if (orderDetails != null)
		                    {
			                    switch (orderDetails.OrderDetailsStatus.Id)
			                    {
				                    case 1:
					                    return new Tuple<int, string, Product>(7,
						                    "This Serial Number has been scanned for transfer.",
						                    null);
				                    case 2:
					                    return new Tuple<int, string, Product>(7,
						                    "This Serial Number has already been sent.",
						                    null);
				                    default:
					                    return new Tuple<int, string, Product>(4, "Not found in Order Details.",
						                    product);
			                    }
		                    }
		                    return new Tuple<int, string, Product>(4, "Not found in Order Details.",
			                    product);
	                    }
	                    return new Tuple<int, string, Product>(7, "This Serial number could not be found from Warehouse selected.",null);
                    }
					default:
                        return new Tuple<int, string, Product>(3, "Order Type no valid.", null);
                }

            // Reached only when `SearchByBarcode` returned null.
            return new Tuple<int, string, Product>(1, "The serial number could not be found.", null);
        }

        /// <summary>
        ///     Get list for DataTable
        /// </summary>
        /// <returns></returns>
        public async Task<IQueryable<Product>> SearchProduct(string search)
        {
            var list = await GetAll();
            var productList = list;
            // Same matching as `SearchProductByLetters`, and `search` must be lower-case here too.
            // It searches `GetAll`, so disabled base products are included.
            return await Task.Run(() => productList.Where(product => product.Item.ToLower().Contains(search) ||
                product.BarCode.ToLower().Contains(search) ||
                product.Sku.ToLower().Contains(search) ||
                product.Nombre.ToLower().Contains(search) || product.Description.ToLower().Contains(search)));
        }

        /// <summary>
        ///     Get specific product avoiding the search occurrence of a Entity
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<Product>> GetList(int? id = 0)
        {
            // A non-zero id returns every product except that one, including disabled products and
            // variants. An id of 0, the default, returns `GetListProducts` instead, which has
            // enabled products with an in-warehouse row.
            return id != 0 ? await Task.Run(() => _context.Product.Where(product => product.Id != id)) : await GetListProducts();
        }

        /// <summary>
        ///     Get specific product avoiding the search occurrence of a Entity
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Product> GetListProducts(int? id)
        {
            // A synchronous overload that excludes only the given id, with no enabled or warehouse
            // filter.
            return _context.Product.Where(product => product.Id != id);
        }

        /// <summary>
        ///     Validate if the code bar has already exists
        /// </summary>
        /// <param name="code"></param>
        /// <param name="product">Product Id</param>
        /// <returns></returns>
        public bool SearchCodebar_Item(string code, string item, int? product)
        {
            // A null id, or one that is zero or less, checks all products. Here the barcode match
            // ignores case, while the item must match exactly.
            if (product <= 0 || !product.HasValue)
                return _context.Product.Where(prod => (prod.BarCode ?? "").ToLower() == code.ToLower() || prod.Item == item)
                           .FirstOrDefault() != null;

            // With a real product id, that product is excluded so it does not clash with itself.
            // Here the barcode comparison does not lower-case either side.
            return _context.Product
                       .Where(prod => (prod.BarCode == code || prod.Item == item) && prod.Id != product)
                       .FirstOrDefault() != null;
        }

        #endregion

        #region Framework Services

        /// <summary>
        ///     Returns if only the list of products exists
        /// </summary>
        /// <param name="productList"></param>
        /// <returns></returns>
        public async Task<bool> ValidateProductsByListId(List<int> productList)
        {
            // Runs one query per id and stops at the first id that has no product. An empty list
            // returns true.
            foreach (var item in productList)
            {
                var product = await Details(item);
                if (product == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        ///     Returns if product stock item warehouse is less than quantity
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="qty"></param>
        /// <param name="warehouseid"></param>
        /// <returns></returns>
        public async Task<bool> ValidateStockitem(int productId, int qty, int warehouseid)
        {
            // True means the stock is short. This is the opposite sense from ValidateStocks.
            // warehouseid is a Warehouse id: the product's row in that warehouse is checked.
            var product = await Details(productId);
            // With quantity 5 in that warehouse and `qty` 7, the result is true (short). An
            // unknown product, or no row for that warehouse, throws a `NullReferenceException`.
            var wharehouse = product.ProductWarehouse.FirstOrDefault(w => w.Warehouse.Id == warehouseid);
            if (wharehouse.Qty < qty)
                return true;
            else return false;
        }

        /// <summary>
        ///     Returns if product stock item is less than quantity
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public async Task<bool> ValidateStock(int productId, int qty)
        {
            // Same sense as `ValidateStockitem` (true means short), but it checks the product's
            // default warehouse row.
            var product = await Details(productId);
            var wharehouse = product.ProductWarehouse.FirstOrDefault(w => w.IsDefaultWarehouse);
            if (wharehouse.Qty < qty)
                return true;
            else return false;
        }

        /// <summary>
        ///     Returns if product stock item covers the quantity
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public async Task<bool> ValidateStocks(int productId, int qty)
        {
            var product = await Details(productId);
            // Opposite sense to `ValidateStock`. With quantity 5, a `qty` of 5 returns true and a
            // `qty` of 6 returns false. A missing product or default row throws.
            return product.ProductWarehouse.FirstOrDefault(w=>w.IsDefaultWarehouse).Qty < qty ? false : true;
        }

		/// <summary>
		///     Returns if product stock item covers the quantity
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="qty"></param>
		/// <returns></returns>
		public async Task<bool> ValidateStockVelvoNo(int productId, int qty)
		{
			// Checks the row for warehouse id 2, the same warehouse `GetListForDataTableVelvoNo`
			// reports on. It returns true when that stock covers `qty`, including when the two are
			// equal.
			var product = await _context.Product.Where(x => x.Id == productId).FirstOrDefaultAsync();
			var wharehouse = product.ProductWarehouse.FirstOrDefault(x=>x.Warehouse.Id == 2);
			if (wharehouse.Qty < qty)
				return false;
			return true;
		}

		/// <summary>
		///     Generate a image of a given barcode
		/// </summary>
		/// <param name="barcode"></param>
		/// <returns></returns>
		public async Task<Image> GenerateBarcodeImage(string barcode)
        {
            // Renders a 320 by 180 image, black on white, with the encoded text printed centred
            // below the bars.
            var _barcode = new Barcode
            {
                Alignment = AlignmentPositions.CENTER,
                Height = 180,
                Width = 320,
                LabelPosition = LabelPositions.BOTTOMCENTER,
                IncludeLabel = true,
                ForeColor = Color.Black,
                BackColor = Color.White
            };

            // Encoding happens synchronously on the calling thread, and any exception from the
            // library surfaces here. Only reading the finished image is wrapped in `Task.Run`.
            _barcode.Encode(TYPE.CODE93, barcode);
            return await Task.Run(() => _barcode.EncodedImage);
        }

        /// <summary>
        ///     Returns the average of product given
        /// </summary>
        /// <param name="product_Id"></param>
        /// <returns></returns>
        public async Task<double> GetAveragePrice(int product_Id)
        {
            // Ids of zero or less return 0 without a query. A positive id with no product throws,
            // because `Details` returns null.
            if (product_Id > 0)
            {
                var product = await Details(product_Id);
                return product.AveragePrice ?? 0;
            }

            return 0;
        }

        #endregion

        #region CRUD

        /// <summary>
        ///     Create a new record on the table given Async
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public async Task Create(Product product)
        {
            // Each of the four references is replaced by the instance tracked by this context,
            // looked up by its id, so `Add` links to existing rows instead of marking them as new.
            // All four must be set on input. An unmatched id leaves that reference null.
            product.Category = await _context.Category.FirstOrDefaultAsync(x => x.Id == product.Category.Id);
            product.Manufacturer = await _context.Manufacturer.FirstOrDefaultAsync(x => x.Id == product.Manufacturer.Id);
            product.Prefix =  await _context.Prefix.FirstOrDefaultAsync(x => x.Id == product.Prefix.Id);
            product.ProductConditions =
                await _context.ProductConditions.FirstOrDefaultAsync(x => x.Id == product.ProductConditions.Id);

            // Adds the product and saves it in one step. The database assigns the new product's id
            // during `SaveChangesAsync`.
            _context.Product.Add(product);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        ///     Find a specific record on the table given Async
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ProductWarehouse> DetailsWhare(int id)
        {
            // `ConfigureAwait(false)` lets the continuation run off the caller's synchronization
            // context. Returns null when no row has the id.
            return await _context.ProductWarehouse.Where(prodWare =>
                    prodWare.Id == id).FirstOrDefaultAsync()
                .ConfigureAwait(false);
        }

        /// <summary>
        ///     Find a specific record on the table given Async
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<Product> Details(int id)
        {
            // Returns the first product with the id, or null. Most validation and update methods
            // in this class depend on this and do not check for null themselves.
            return await _context.Product.Where(x => x.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        ///     Find a specific record on the table given
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Product DetailsP(int id)
        {
            // Synchronous twin of `Details`.
            return _context.Product.Where(product => product.Id == id).FirstOrDefault();
        }


        public List<Product> Detailsfilter(int id)
        {
            // Returns the variants of the given parent product, run immediately into a list. It
            // includes disabled variants and, unlike `ListProductVariant`, variants without
            // attributes.
            return _context.Product.Where(product => product.ProductVariant_Id == id).ToList();
        }

		/// <summary>
		///     Find a specific record on the table with it's statics given Any
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public async Task<ProductDetails_ViewModel> DetailsWithStatics(int id)
        {
            // Any exception, including an unknown id that leaves `_product` null, makes the method
            // return null instead of throwing.
            try
            {
                var _product = await Details(id);
                // Both bounds are truncated to dates in the filter below. Whenever it is run
                // during a day, the window covers all of yesterday and today. Because it filters
                // the month's sales, yesterday drops out on the first day of a month.
                var _startLast24Horus = DateTime.Now.AddDays(-1);
				var _endLast24Horus = DateTime.Now.AddDays(1);

				// These awaits run one after another on the shared context, which does not allow
				// concurrent operations.
				var _purchasesInCurrentMonth = await PurchasesInCurrentMonth(_product.Id);
                var _salesInCurrentMonth = await SalesInCurrentMonth(_product.Id);
				var _salesInLast24Horus =  _salesInCurrentMonth.Where(x=>x.Date >= _startLast24Horus.Date &&  x.Date < _endLast24Horus.Date);

				var _orderDetails = await _orderDetailsFramework.ListItemFromProduct(_product.Id);
                var _purchaseOrderDetails = await _purchaseOrderDetailsFramework.ListItemFromProduct(_product.Id);
            

                //Set object to map
                var dt = new ProductDetails_ViewModel();
				// Counts first, so an empty set yields 0 without summing. This runs a separate
				// count query and sum query against the database.
				dt.ProductSoldInCurrentMont = _salesInCurrentMonth.Count() == 0? 0: _salesInCurrentMonth.Sum(x => x.Total);
                dt.ProductSoldInLast24Hours = _salesInLast24Horus.Count() == 0 ? 0 : _salesInLast24Horus.Sum(x => x.Total);
                dt.PurchasesInCurrentMonth = _purchasesInCurrentMonth;
                dt.SalesInCurrentMonth = _salesInCurrentMonth;
				dt.ProductDetails = _product;
                // Splits the product's order lines into type 1 lines attached to an `OrderIn` and
                // type 2 lines attached to an `OrderOut`.
                dt.ListOrderDetailsOrderIn = _orderDetails.Where(orderDetails => orderDetails.OrderType.Id == 1 && orderDetails.OrderIn != null);
                dt.ListOrderDetailsOrderOut = _orderDetails.Where(orderDetails => orderDetails.OrderType.Id == 2 && orderDetails.OrderOut != null);
                dt.ListOrderDetailsPO = _purchaseOrderDetails.Where(orderDetails => orderDetails.PurchaseOrder != null);
                // Collects the image URLs of the product's `ImagePart` entries.
                dt.listaimage = _product.ImagePart.Select( p => p.UrlImage).ToList();
                return dt;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Find a specific product item, which avoids the wrong search
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public async Task<Product> SearchProductItem(string item)
        {
            // The input matches either the item or the barcode exactly, with case as stored. If
            // one product's item equals another product's barcode, whichever row the database
            // returns first wins.
            return await _context.Product.Where(product => product.Item == item || product.BarCode == item).FirstOrDefaultAsync()
                .ConfigureAwait(false);
        }

        /// <summary>
        ///     Returns the sales of a product by day in the current month
        /// </summary>
        /// <param name="product_Id"></param>
        /// <returns></returns>
        public async Task<IQueryable<ProductChartListOrders>> SalesInCurrentMonth(int product_Id)
        {
            // The window runs from the first to the last day of the current month. Only orders
            // with status 1 or 5 are counted, and lines with status 3 or 4 are skipped.
            var startCurrentMont = DateTimeExtensions.FirstDayOfMonth(DateTime.Now);
            var endCurrentMont = DateTimeExtensions.LastDayOfMonth(DateTime.Now);

            // `DbFunctions.TruncateTime` groups orders by calendar day inside the database. Each
            // row totals `AmountSent` for that day, with 0 when every amount is null.
            return await Task.Run(() => from order in _context.OrderOut
				                            from details in order.OrderDetails
				                            where order.Date >= startCurrentMont && order.Date <= endCurrentMont &&
				                            (order.OrderStatus.Id == 1 || order.OrderStatus.Id == 5)  &&
				                            details.Product.Id == product_Id &&
				                            (details.OrderDetailsStatus.Id != 3 && details.OrderDetailsStatus.Id != 4)
				                            group details by new { Date = DbFunctions.TruncateTime(order.Date) }
				                            into g
				                            select new ProductChartListOrders
				                            {
					                            Date = g.Key.Date,
					                            Total = g.Sum(x => x.AmountSent) ?? 0
				                            });
		}
        /// <summary>
        ///     Returns the purchases of a product by day in the current month
        /// </summary>
        /// <param name="product_Id"></param>
        /// <returns></returns>
        public async Task<IQueryable<ProductChartListOrders>> PurchasesInCurrentMonth(int product_Id)
        {
            var startCurrentMont = DateTimeExtensions.FirstDayOfMonth(DateTime.Now);
            var endCurrentMont = DateTimeExtensions.LastDayOfMonth(DateTime.Now);

            // Mirrors `SalesInCurrentMonth` over `OrderIn`, summing `ReceivedAmount` instead of
            // `AmountSent`.
            return await Task.Run(() => from order in _context.OrderIn
                   from details in order.OrderDetails
                   where order.Date >= startCurrentMont && order.Date <= endCurrentMont &&
                   (order.OrderStatus.Id == 1 || order.OrderStatus.Id == 5) && 
                   details.Product.Id == product_Id &&
				   (details.OrderDetailsStatus.Id != 3 && details.OrderDetailsStatus.Id != 4)
                   group details by new { Date = DbFunctions.TruncateTime(order.Date) }
                       into g
                   select new ProductChartListOrders
                   {
                       Date = g.Key.Date,
                       Total = g.Sum(x => x.ReceivedAmount)?? 0
                   });
        }

        /// <summary>
        ///     Edit a specific product on the table given Async
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public async Task Edit(Product product)
        {
            // As in `Create`, the references are swapped for tracked instances before the product
            // is attached.
            product.Category = await _context.Category.FirstOrDefaultAsync(x => x.Id == product.Category.Id);
            product.Manufacturer =await _context.Manufacturer.FirstOrDefaultAsync(x => x.Id == product.Manufacturer.Id);
            product.Prefix = await _context.Prefix.FirstOrDefaultAsync(x => x.Id == product.Prefix.Id);
            product.ProductConditions =
                await _context.ProductConditions.FirstOrDefaultAsync(x => x.Id == product.ProductConditions.Id);
            // Marking the entity `Modified` writes every scalar column, so each field of the
            // passed object overwrites what is stored.
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        ///     Edit a specific Entry on the table given Async
        /// </summary>
        /// <param name="productWarehouse"></param>
        /// <returns></returns>
        public async Task EditEntry(ProductWarehouse productWarehouse)
        {
            // Writes every column of the warehouse row, such as quantity and sub-location, as
            // given. References are not reloaded.
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Edit a specific product on the table given Async
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        public async Task EditOnlyProductImage(Product product)
        {
            // Despite the name, this writes all scalar columns, not only the image. The references
            // are not re-resolved as they are in `Edit`.
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        ///     Enable a specific product on the table given Async
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task EnableProduct(int id)
        {
            // An unknown id leaves `product` null and throws on the next line.
            var product = await Details(id);
            product.Enable = true;
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        ///     Remove a specific record on the table given Async
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task Delete(int id)
        {
            // Loads the product first so the context tracks it for removal. An unknown id passes
            // null to `Remove`, which throws.
            var product = await Details(id);
            _context.Product.Remove(product);
            await _context.SaveChangesAsync();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Set after the first disposal so later calls, including the finalizer, do nothing.
        /// </summary>
        private bool dispose = false;

        /// <summary>
        /// `disposed` is true when called from `Dispose()` and false from the finalizer. Only in
        /// the first case are the context and helpers released, because during finalization those
        /// objects may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (dispose) return;

            if (disposed)
            {
                _context.Dispose();
                _orderDetailsFramework.Dispose();
                _purchaseOrderDetailsFramework.Dispose();
            }

            dispose = true;
        }


        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose there is nothing left for the finalizer to do, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        ~Products_Framework()
        {
            // Passes false so finalization skips the managed objects and only sets the flag.
            Dispose(false);
        }

        #endregion
    }
}
