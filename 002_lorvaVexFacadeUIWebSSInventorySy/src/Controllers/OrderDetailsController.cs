/*
 * Serves the order-line screens of an inventory system for incoming, outgoing and consignment
 * orders. It lists pending lines as server-side DataTables results, adds lines by barcode scan or
 * by form, edits them whole or one field at a time, and deletes them. Writes run in a fixed order:
 * view model, then viewModelOrderDetailsCreateEdit to build an OrderDetails entity, then price and
 * discount lookups, then the framework save. Scanned lines are saved without touching stock. Form
 * adds, whole-line edits, inline edits and deletes of verified lines move stock through
 * InventoryManagement_Framework, either by a line's full quantity or by the difference between the
 * old and new quantities.
 */
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using GS1Mx.Framework.Generic.Attributes;
using GS1Mx.Framework.Generic;
using System.Data;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Each action also carries ActionAuthorize itself, on top of this class-level attribute. MVC
    /// creates a controller per request, so the currentOrderDetails field below holds data for one
    /// request only.
    /// </summary>
    [ActionAuthorize]
    public class OrderDetailsController : Controller
    {
        /// <summary>
        /// Type-price and type-discount lookups. Form add and form edit use them to replace
        /// SalePrice and Descuento_Id with values looked up from the ids the form posts.
        /// </summary>
        private readonly ProductTypeDiscount_Framework _productdiscount;
        private readonly ProductTypePrice_Framework _producttyprice;
        private readonly Products_Framework _productsFramework;
        private readonly Warehouse_Framework _warehouseFramework;
        private readonly Employee_Framework _employeeFramework;
        private readonly BoxConditions_Framework _boxConditionsFramework;
        /// <summary>
        /// Loads, lists, adds, edits and deletes order lines of all three order types handled here,
        /// not only incoming ones.
        /// </summary>
        private readonly OrderDetails_Framework _orderInDetailsFramework;
        /// <summary>
        /// Moves stock in several ways: whole-line add and remove, add or remove of the difference
        /// when a quantity changes, and verification of a product list.
        /// </summary>
        private readonly InventoryManagement_Framework _inventoryManagement;
        /// <summary>
        /// Orders a filtered sequence by the column the DataTables request names. The three list
        /// actions call it before paging.
        /// </summary>
        private readonly SortDataTable _sortDataTable;
        private readonly Logger _Logger;


        /// <summary>
        /// Snapshot of the stored line, taken in the EditItemTable POST before the loaded entity is
        /// overwritten from the form. The product-swap branch needs the old product and quantity
        /// from it to move stock back, and IsVerified is restored from it. Only that action sets
        /// it.
        /// </summary>
        private OrderDetails currentOrderDetails;

        /// <summary>
        /// Creates every dependency directly, so each request gets fresh framework instances. The
        /// logger receives the physical path that ~/Logs/Log.txt maps to under the running site.
        /// </summary>
        public OrderDetailsController()
        {            
            _productdiscount = new ProductTypeDiscount_Framework();
            _producttyprice = new ProductTypePrice_Framework();
            _productsFramework = new Products_Framework();
            _warehouseFramework = new Warehouse_Framework();
            _boxConditionsFramework = new BoxConditions_Framework();
            _employeeFramework = new Employee_Framework();
            _orderInDetailsFramework = new OrderDetails_Framework();            
            _inventoryManagement = new InventoryManagement_Framework();
            _sortDataTable = new SortDataTable();
            _Logger = new Logger(System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/Log.txt"));
            
        }



        /// <summary>
        /// Autocomplete source. It lowercases the typed letters before the framework search and
        /// returns only Id and Item pairs. AllowGet is passed as the real Json behaviour, so a
        /// plain GET can call it. A null letters argument throws at ToLower before any search runs.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> SearchProducts(string letters)
        {
            IQueryable<Product> items = await _productsFramework.SearchProductByLetters(letters.ToLower());
            return Json(items.Select(x => new { x.Id, x.Item }), JsonRequestBehavior.AllowGet);
        }

      
        /// <summary>
        /// Server-side DataTables handler for incoming-order lines. The filter is a
        /// case-insensitive substring match over six text columns, with null columns treated as
        /// empty; for example, the search "ab" matches a Barcode "XAB1". After sorting, Start and
        /// Length page the result: Start 20 and Length 10 return rows 21 to 30.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> ListItemsPendientes(IDataTablesRequest request, int? orderIn_Id)
        {
            var data = await _orderInDetailsFramework.ListItemsPendingOrderIn(User.Identity.GetUserId(), orderIn_Id);
            // An empty search value keeps every row, because every string contains the empty
            // string. Both sides are lowercased for every row and column compared.
            var filteredData = data.Where(_item => (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.BoxConditions ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The total count ignores the search and the filtered count ignores paging, so the
            // table can show "filtered from total" figures.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same filter, sort and paging as ListItemsPendientes, for outgoing-order lines.
        /// BoxConditions is not among the searched columns here. The orderIn_Id argument is passed
        /// as the order id.
        /// </summary>
        [ActionAuthorize]     
        public async Task<JsonResult> ListItemsPendientesOrderOut(IDataTablesRequest request, int? orderIn_Id)
        {
            var data = await _orderInDetailsFramework.ListItemsPendingOrderOut(User.Identity.GetUserId(), orderIn_Id);
            var filteredData = data.Where(_item => (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }
              

        /// <summary>
        /// Consignment version of the same list. It searches the same five columns as the outgoing
        /// list.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> ListItemsPendientesConsignacion(IDataTablesRequest request, int? orderIn_Id)
        {
            var data = await _orderInDetailsFramework.ListItemsPendingOrderConsignacion(User.Identity.GetUserId(), orderIn_Id);
            var filteredData = data.Where(_item => (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                        || (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower())                       
                        || (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

       
        /// <summary>
        /// Scan-to-add for an incoming order: one scan adds one unit. The barcode must resolve to a
        /// product and ValidateStocks must accept a quantity of 1; otherwise a failure JSON with a
        /// message is returned. The line is saved with IsVerified false and stock is not touched.
        /// Any exception comes back as success false with its message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> EntryOrder(string barcode, int shippingOrder_Id)
        {
            try{
                var product = await _productsFramework.SearchByBarcode(barcode);
                // A null product from SearchByBarcode gives the "Producto Inexistente" reply.
                if (product != null)
                {
                    var validateStock = await _productsFramework.ValidateStocks(product.Id, 1);
                    if (validateStock)
                    {
                        var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                        var viewModel = new OrderDetails_ViewModel{};
                        var shippingOrderDetails = new OrderDetails{};
                        viewModel.ReceivedAmount = 1;
                        viewModel.Employee_Id = employee.Id;
                        viewModel.Product_Id = product.Id;
                        // A shippingOrder_Id of 0 means the line is not yet tied to a saved order,
                        // so it becomes Pending with OrderIn_Id 0. Any other id, say 15, gives
                        // Accepted and OrderIn_Id 15.
                        viewModel.OrderDetailsStatus_Id = (shippingOrder_Id == 0) ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;
                        viewModel.OrderIn_Id = (shippingOrder_Id == 0) ? 0 : shippingOrder_Id;
                        viewModel.OrderType_Id = (int)OrderDetailsType.OrderIn; 
                        viewModel.IsVerified = false;
                        viewModel.Register = DateTime.Now;
                        // The product's current Price becomes the line's purchase price. The form
                        // edit or the inline edit can change it later.
                        viewModel.PurchasePrice = product.Price;                        

                        // Copies the view model onto the new entity, including stub references
                        // that carry only ids, before the entity goes to AddItem.
                        viewModelOrderDetailsCreateEdit(shippingOrderDetails, viewModel);
                        await _orderInDetailsFramework.AddItem(shippingOrderDetails);

                        return Json(new { success = true, message = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                    }
                    return Json(new { success = false, message = "Stock por debajo de la cantidad.", JsonRequestBehavior.DenyGet });
                }
                return Json(new { success = false, message = "Producto Inexistente", JsonRequestBehavior.DenyGet });

            }catch (Exception ex){
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }        

        /// <summary>
        /// Outgoing counterpart of EntryOrder. It uses the same lookup, one-unit stock check and
        /// Pending/Accepted rule, but the unit goes into AmountSent and the order id into
        /// OrderOut_Id, with the outgoing type. Like EntryOrder, it saves the line without moving
        /// stock.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> ShippingOrder(string barcode, int shippingOrder_Id)
        {
            try
            {
                var product = await _productsFramework.SearchByBarcode(barcode);
                if (product != null)
                {
                    var validateStock = await _productsFramework.ValidateStocks(product.Id, 1);
                    if (validateStock)
                    {
                        var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                        var viewModel = new OrderDetails_ViewModel();
                        var shippingOrderDetails = new OrderDetails();
                        viewModel.AmountSent = 1;
                        viewModel.Employee_Id = employee.Id;
                        viewModel.Product_Id = product.Id;
                        viewModel.OrderDetailsStatus_Id = (shippingOrder_Id == 0) ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;
                        viewModel.OrderOut_Id = (shippingOrder_Id == 0) ? 0 : shippingOrder_Id;
                        viewModel.OrderType_Id = (int)OrderDetailsType.OrderOut;
                        viewModel.IsVerified = false;
                        viewModel.Register = DateTime.Now;
                        viewModel.PurchasePrice = product.Price;

                        viewModelOrderDetailsCreateEdit(shippingOrderDetails, viewModel);
                        await _orderInDetailsFramework.AddItem(shippingOrderDetails);

                        return Json(new { success = true, message = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                    }
                    return Json(new { success = false, message = "Stock por debajo de la cantidad.", JsonRequestBehavior.DenyGet });
                }
                return Json(new { success = false, message = "Producto Inexistente.", JsonRequestBehavior.DenyGet });

            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Consignment counterpart. The unit goes into AmountSent and Consignacion_Id into
        /// OrderConsignacion_Id, with the same rule that 0 means Pending. No stock moves on save.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> Consignacion(string barcode, int Consignacion_Id)
        {
            try{
                var product = await _productsFramework.SearchByBarcode(barcode);
                if (product != null)
                {
                    var validateStock = await _productsFramework.ValidateStocks(product.Id, 1);
                    if (validateStock)
                    {
                        var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                        var viewModel = new OrderDetails_ViewModel();
                        var shippingOrderDetails = new OrderDetails();
                        viewModel.AmountSent = 1;
                        viewModel.Employee_Id = employee.Id;
                        viewModel.Product_Id = product.Id;
                        viewModel.OrderDetailsStatus_Id = (Consignacion_Id == 0) ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;
                        viewModel.OrderConsignacion_Id = (Consignacion_Id == 0) ? 0 : Consignacion_Id;
                        viewModel.OrderType_Id = (int)OrderDetailsType.Consignacion;
                        viewModel.IsVerified = false;
                        viewModel.Register = DateTime.Now;
                        viewModel.PurchasePrice = product.Price;

                        viewModelOrderDetailsCreateEdit(shippingOrderDetails, viewModel);
                        await _orderInDetailsFramework.AddItem(shippingOrderDetails);

                        return Json(new { success = true, message = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                    }
                    return Json(new { success = false, message = "Stock por debajo de la cantidad.", JsonRequestBehavior.DenyGet });
                }
                return Json(new { success = false, message = "Producto Inexistente.", JsonRequestBehavior.DenyGet });

            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Returns the default view with no model and no ViewBag data.
        /// </summary>
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }


        /// <summary>
        /// Fills the select lists the add-line partial needs, all keyed by Id: box conditions and
        /// warehouses show Name, products show Item and type prices show Value. A null orderId
        /// reaches the view as 0.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> AddItemTable(int? orderId, int orderType)
        {
            ViewBag.boxConditions = new SelectList(await _boxConditionsFramework.GetList(), "Id", "Name");
            ViewBag.warehouse = new SelectList(await _warehouseFramework.ListWarehouses(), "Id", "Name");
            ViewBag.products = new SelectList(await _productsFramework.GetList(), "Id", "Item");
            ViewBag.price =new SelectList(await  _producttyprice.GetList(), "Id", "Value");
            ViewBag.orderId = orderId ?? 0;
            ViewBag.orderType_Id = orderType;

            return PartialView("_AddItemTable");
        }

        /// <summary>
        /// Form add for any of the three order types. Unlike the scan actions, this one moves stock
        /// right after the line is saved: incoming lines add their quantity, the other types remove
        /// theirs from the chosen warehouse, and the one-line list is then verified. AddItem runs
        /// first, so if a stock call throws, the saved line stays in place. The client then sees
        /// only the generic incomplete-data message, and the details go to the log.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddItemTable(OrderDetails_ViewModel viewModel)
        {
            try
            {
                // A chosen variant replaces the base product, so the stock check, the save and the
                // stock moves all use the variant's id.
                if (viewModel.Variante_Id != 0)
                {
                    viewModel.Product_Id = viewModel.Variante_Id;
                }

                // A Product_Id of 0 here means neither a product nor a variant was picked.
                if (viewModel.Product_Id == 0)
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });

                // Incoming lines skip this check. For the other types, a true result from
                // ValidateStockitem for AmountSent (null taken as 0) in Warehouse_Id rejects the
                // request before anything is saved.
                if ((viewModel.OrderType_Id != (int)OrderDetailsType.OrderIn) &&
                    (viewModel.AmountSent != null || viewModel.AmountSent != 0) &&
                    (await _productsFramework.ValidateStockitem(viewModel.Product_Id, viewModel.AmountSent ?? 0, viewModel.Warehouse_Id)))
                    return Json(new { success = false, message = "Stock por debajo de la cantidad seleccionada.", JsonRequestBehavior.AllowGet });

               if (ModelState.IsValid)
                {
                    var orderDetails = new OrderDetails();

                    // Status follows the same rule as the scan actions, using the order id that
                    // matches the type: 0 gives Pending, a real id gives Accepted. An OrderType_Id
                    // outside the three types keeps the posted status.
                    if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderIn)
                        viewModel.OrderDetailsStatus_Id = (viewModel.OrderIn_Id == 0) ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;
                    else if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderOut)
                        viewModel.OrderDetailsStatus_Id = (viewModel.OrderOut_Id == 0) ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;
                    else if (viewModel.OrderType_Id == (int)OrderDetailsType.Consignacion)
                        viewModel.OrderDetailsStatus_Id = (viewModel.OrderConsignacion_Id == 0) ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;

                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    viewModel.Employee_Id = employee.Id;
                    viewModel.IsVerified = false;

                    // The mapping copies SalePrice from the form, but the lines below overwrite it
                    // with the chosen type price.
                    viewModelOrderDetailsCreateEdit(orderDetails, viewModel);

                    // A missing type price gives SalePrice 0. A missing discount stores 0 in
                    // Descuento_Id; when a discount is found, its Value is stored there, not its
                    // id.
                    var price = await _producttyprice.GetPrice(viewModel.TypePrice_Id);
                    orderDetails.SalePrice = price == null ? 0 : price.Value;
                    var discount = await _productdiscount.GetDiscount(viewModel.TypeDiscount_Id);
                    orderDetails.Descuento_Id = discount == null ? 0 : discount.Value;
                    await _orderInDetailsFramework.AddItem(orderDetails);
                    
                    // VerifyProductList takes a list, so the single new line is wrapped in one.
                    var list = new List<OrderDetails> { orderDetails };

                    // Incoming lines add to stock. Every other type removes from the posted
                    // Warehouse_Id.
                    if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderIn){
                        await _inventoryManagement.AddQtyToStock(orderDetails);
                        await _inventoryManagement.VerifyProductList(list);
                    }else{ 
                        await _inventoryManagement.RemoveQtyToStockmulti(orderDetails, viewModel.Warehouse_Id);
                        await _inventoryManagement.VerifyProductList(list);
                    }
              
                    return Json(new { success = true, message = "Producto añadido correctamente." });
                }
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });

            }
            catch (Exception ex)
            {
                // Only the log gets the exception's message, source and stack trace. The client
                // gets the same message as for invalid input.
                _Logger.LogTexto("OrderDetailsController : AddItemTable => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }            
        }

        /// <summary>
        /// Loads the line and hands the edit partial its order type, the id of each order it may
        /// belong to (0 for each missing order) and the product's average price. The model comes
        /// from viewModelOrderDetails, so Product and OrderType must be loaded on the line.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> EditItemTable(int id)        
        {
            ViewBag.boxConditions = new SelectList(await _boxConditionsFramework.GetList(), "Id", "Name");
            ViewBag.warehouse = new SelectList(await _warehouseFramework.ListWarehouses(), "Id", "Name");
            ViewBag.products = new SelectList(await _productsFramework.GetList(), "Id", "Item");
            var item = await _orderInDetailsFramework.Details(id);
            ViewBag.orderType_Id = item.OrderType.Id;
            ViewBag.orderIn_Id = item.OrderIn == null ? 0 : item.OrderIn.Id;
            ViewBag.orderOut_Id = item.OrderOut == null ? 0 : item.OrderOut.Id;
            ViewBag.orderConsignacion_Id = item.OrderConsignacion == null ? 0 : item.OrderConsignacion.Id;
            ViewBag.averagePrice = await _productsFramework.GetAveragePrice(item.Product.Id);
            ViewBag.price = new SelectList(await _producttyprice.GetList(), "Id", "Value");
            return PartialView("_EditItemTable", viewModelOrderDetails(item));
        }

        /// <summary>
        /// Whole-line edit. It snapshots the stored line, then, per order type, either adjusts
        /// stock by the quantity difference (same product) or flags a product swap. It then saves
        /// the edited line and, only for a swap, moves the full quantities between the old and new
        /// products. Validation failures return before anything changes. Same-product stock
        /// differences are applied before EditItem, so they are already done if the save then
        /// throws.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditItemTable(OrderDetails_ViewModel viewModel)            
        {
            try{
                
                if (ModelState.IsValid)
                {
                    // A variant chosen in the edit form replaces the product before any comparison
                    // with the stored product.
                    if (viewModel.Variante_IdChangue != 0)
                    {
                        viewModel.Product_Id = viewModel.Variante_IdChangue;
                    }

                    // Loaded before the mapping below overwrites its fields, so the branches
                    // compare the form against stored values.
                    var orderDetails = await _orderInDetailsFramework.Details(viewModel.OrderInDetails_Id);

                    // Keeps the values each type needs to undo stock on a product swap: purchase
                    // price and received amount for incoming lines, sale price and amount sent for
                    // the others. It shares the Product and OrderType objects with the loaded line
                    // rather than copying them.
                    if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderIn)
                        currentOrderDetails = new OrderDetails { Id = orderDetails.Id, Product = orderDetails.Product, PurchasePrice = orderDetails.PurchasePrice, ReceivedAmount = orderDetails.ReceivedAmount, OrderType = orderDetails.OrderType, IsVerified = orderDetails.IsVerified };
                    else if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderOut)
                        currentOrderDetails = new OrderDetails { Id = orderDetails.Id, Product = orderDetails.Product, SalePrice = orderDetails.SalePrice, AmountSent = orderDetails.AmountSent, OrderType = orderDetails.OrderType, IsVerified = orderDetails.IsVerified };
                    else if (viewModel.OrderType_Id == (int)OrderDetailsType.Consignacion)
                        currentOrderDetails = new OrderDetails { Id = orderDetails.Id, Product = orderDetails.Product, SalePrice = orderDetails.SalePrice, AmountSent = orderDetails.AmountSent, OrderType = orderDetails.OrderType, IsVerified = orderDetails.IsVerified };

                    bool productIsChanged = false;
                    // The incoming branch runs only when OrderIn_Id is posted. Without it, the
                    // line falls to the last else, which only fills in a missing Product_Id.
                    if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderIn && viewModel.OrderIn_Id != null)
                    {
                        
                        //si el artículo no se modifica
                        if (viewModel.Product_Id == orderDetails.Product.Id)
                        {
                            productIsChanged = false;
                            viewModel.Product_Id = orderDetails.Product.Id;

                            // For the same product, a change to either the amount or the purchase
                            // price is checked, but only an amount change moves stock.
                            if (viewModel.ReceivedAmount != orderDetails.ReceivedAmount.GetValueOrDefault() || viewModel.PurchasePrice != orderDetails.PurchasePrice)
                            {
                                // Rejects lowering a value to 0 or below, for example
                                // ReceivedAmount 10 changed to 0. Raising a value passes, and so
                                // does a null on either side, because the lifted comparison is
                                // then false.
                                if ((viewModel.ReceivedAmount < orderDetails.ReceivedAmount && viewModel.ReceivedAmount <= 0) ||
                                     (viewModel.PurchasePrice < orderDetails.PurchasePrice && viewModel.PurchasePrice <= 0))
                                    return Json(new { success = false, message = "No se pueden devolver los valores a 0.", JsonRequestBehavior.AllowGet });


                                // Stock moves by the difference, passing the old and new amounts.
                                // ReceivedAmount 10 to 7 calls RemoveDifferenceQuantityToStock
                                // with 10 and 7; 7 to 10 calls AddDifferenceQtyToStock. A
                                // price-only change moves no stock and is just saved below.
                                if (viewModel.ReceivedAmount != orderDetails.ReceivedAmount.GetValueOrDefault())
                                {
                                    if (viewModel.ReceivedAmount < orderDetails.ReceivedAmount.GetValueOrDefault())
                                        await _inventoryManagement.RemoveDifferenceQuantityToStock(viewModel.Product_Id, orderDetails.ReceivedAmount.GetValueOrDefault(), viewModel.ReceivedAmount.GetValueOrDefault(), orderDetails.OrderType.Id);
                                    else
                                        await _inventoryManagement.AddDifferenceQtyToStock(viewModel.Product_Id, orderDetails.ReceivedAmount.GetValueOrDefault(), viewModel.ReceivedAmount.GetValueOrDefault(), orderDetails.OrderType.Id);
                                }
                                    
                            }

                        }
                        else
                        {
                            // An incoming product swap is not stock-checked here. Its stock moves
                            // after the save.
                            productIsChanged = true;
                        }
                    }
                    else if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderOut && viewModel.OrderOut_Id != null)
                    {
                        // Outgoing line, same product. Raising AmountSent checks only the extra
                        // units against Warehouse_Id: 5 to 8 checks 3, and a true
                        // ValidateStockitem result rejects. Raising then removes the difference
                        // from that warehouse; lowering returns it through
                        // AddDifferenceQtyToStock, which takes no warehouse.
                        if (viewModel.Product_Id == orderDetails.Product.Id)
                        {
                            productIsChanged = false;
                            viewModel.Product_Id = orderDetails.Product.Id;

                            if (viewModel.AmountSent != orderDetails.AmountSent.GetValueOrDefault())
                            {
                                if (viewModel.AmountSent > orderDetails.AmountSent.GetValueOrDefault() && (viewModel.AmountSent != null || viewModel.AmountSent != 0) && (await _productsFramework.ValidateStockitem(viewModel.Product_Id, viewModel.AmountSent.GetValueOrDefault() - orderDetails.AmountSent.GetValueOrDefault(), viewModel.Warehouse_Id)))
                                    return Json(new { success = false, message = "Stock por debajo de la cantidad seleccionada.", JsonRequestBehavior.AllowGet });

                                if (viewModel.AmountSent > orderDetails.AmountSent.GetValueOrDefault())
                                    await _inventoryManagement.RemoveDifferenceQuantityToStockItems(viewModel.Product_Id, orderDetails.AmountSent.GetValueOrDefault(), viewModel.AmountSent.GetValueOrDefault(), orderDetails.OrderType.Id, viewModel.Warehouse_Id);
                                else
                                    await _inventoryManagement.AddDifferenceQtyToStock(viewModel.Product_Id, orderDetails.AmountSent.GetValueOrDefault(), viewModel.AmountSent.GetValueOrDefault(), orderDetails.OrderType.Id);
                            }

                            
                        }
                        else
                        {
                            // Swapping to another product checks the whole AmountSent against the
                            // new product with ValidateStock, which takes no warehouse. The whole
                            // amount is checked because the new product must cover the full
                            // quantity.
                            if ((viewModel.AmountSent != null || viewModel.AmountSent != 0) && await _productsFramework.ValidateStock(viewModel.Product_Id, viewModel.AmountSent.GetValueOrDefault()))
                                return Json(new { success = false, message = "Stock por debajo de la cantidad seleccionada.", JsonRequestBehavior.AllowGet });

                                productIsChanged = true;
                        }
                    }
                    else if (viewModel.OrderType_Id == (int)OrderDetailsType.Consignacion)
                    {
                        // Consignment lines follow the outgoing rules exactly. This branch does
                        // not require OrderConsignacion_Id to be posted.
                        if (viewModel.Product_Id == orderDetails.Product.Id)
                        {
                            productIsChanged = false;
                            viewModel.Product_Id = orderDetails.Product.Id;

                            if (viewModel.AmountSent != orderDetails.AmountSent.GetValueOrDefault())
                            {
                                if (viewModel.AmountSent > orderDetails.AmountSent.GetValueOrDefault() && (viewModel.AmountSent != null || viewModel.AmountSent != 0) && (await _productsFramework.ValidateStockitem(viewModel.Product_Id, viewModel.AmountSent.GetValueOrDefault() - orderDetails.AmountSent.GetValueOrDefault(), viewModel.Warehouse_Id)))
                                    return Json(new { success = false, message = "Stock por debajo de la cantidad seleccionada.", JsonRequestBehavior.AllowGet });

                                if (viewModel.AmountSent > orderDetails.AmountSent.GetValueOrDefault())
                                    await _inventoryManagement.RemoveDifferenceQuantityToStockItems(viewModel.Product_Id, orderDetails.AmountSent.GetValueOrDefault(), viewModel.AmountSent.GetValueOrDefault(), orderDetails.OrderType.Id, viewModel.Warehouse_Id);
                                else
                                    await _inventoryManagement.AddDifferenceQtyToStock(viewModel.Product_Id, orderDetails.AmountSent.GetValueOrDefault(), viewModel.AmountSent.GetValueOrDefault(), orderDetails.OrderType.Id);
                            }
                                
                        }
                        else
                        {
                            if ((viewModel.AmountSent != null || viewModel.AmountSent != 0) && await _productsFramework.ValidateStock(viewModel.Product_Id, viewModel.AmountSent.GetValueOrDefault()))
                                return Json(new { success = false, message = "Stock por debajo de la cantidad seleccionada.", JsonRequestBehavior.AllowGet });
                            productIsChanged = true;
                        }
                    }
                    else
                    {
                        // Reached for an unknown type or a missing order id. The stored product is
                        // kept when none is posted, and no stock moves.
                        if (viewModel.Product_Id == 0)
                            viewModel.Product_Id = orderDetails.Product.Id;
                    }


                    // Type and status always come from the stored line, so this edit cannot move a
                    // line to another order type or status. The employee becomes the user making
                    // the edit.
                    viewModel.OrderType_Id = orderDetails.OrderType.Id;
                    viewModel.OrderDetailsStatus_Id = orderDetails.OrderDetailsStatus.Id;
                    viewModel.Employee_Id = (await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId())).Id;
                    
                    // The verified flag comes from the snapshot, not from the form.
                    viewModel.IsVerified = currentOrderDetails.IsVerified;
                    viewModelOrderDetailsCreateEdit(orderDetails, viewModel);

                    // As in the add, SalePrice and Descuento_Id are replaced with the chosen type
                    // price and discount values, or 0 when not found.
                    var price = await _producttyprice.GetPrice(viewModel.TypePrice_Id);
                    orderDetails.SalePrice = price == null ? 0 : price.Value;
                    var discount = await _productdiscount.GetDiscount(viewModel.TypeDiscount_Id);
                    orderDetails.Descuento_Id = discount == null ? 0 : discount.Value;
                    await _orderInDetailsFramework.EditItem(orderDetails);

                    // Swap stock moves run only after EditItem has saved the line.
                    if (productIsChanged)
                    {
                        // Incoming swap: remove the old product's received amount using the
                        // snapshot. Then point the same snapshot object at the new product with
                        // the posted price and amount, mark it unverified and add it. The Product
                        // object changed here is the one shared with the loaded line.
                        if (viewModel.OrderType_Id == (int)OrderDetailsType.OrderIn)
                        {
                            await _inventoryManagement.RemoveQtyToStock(currentOrderDetails);
                            var newOrderDetails = new List<OrderDetails>();
                            var updateOrderDetails = currentOrderDetails;
                            updateOrderDetails.Product.Id = viewModel.Product_Id;
                            updateOrderDetails.PurchasePrice = viewModel.PurchasePrice;
                            updateOrderDetails.ReceivedAmount = viewModel.ReceivedAmount;
                            updateOrderDetails.IsVerified = false;
                            newOrderDetails.Add(updateOrderDetails);
                            await _inventoryManagement.AddListQtyToStock(newOrderDetails);
                        }
                        else
                        {
                            // Outgoing or consignment swap: return the old quantity from the
                            // snapshot to stock. Then remove the new quantity using the saved
                            // entity, which now carries the new product id and amount.
                            await _inventoryManagement.AddQtyToStock(currentOrderDetails);
                            await _inventoryManagement.RemoveQtyToStock(orderDetails);
                        }
                    }

                    return Json(new { success = true, message = "Producto actualizado correctamente." });
                }
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });

            }
            catch(Exception ex)
            {
                _Logger.LogTexto("OrderDetailsController : EditItemTable => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Deletes a line, first reverting its stock effect when the line is verified. A verified
        /// incoming line has its quantity removed; any other verified line has its quantity added
        /// back. The stock step runs before DeleteItem, so if it throws, the line is kept and the
        /// exception message is returned.
        /// </summary>
        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> DeleteItemTable(int id)
        {
            try
            {
                var details = await _orderInDetailsFramework.Details(id);
                // A scanned line has moved no stock yet: its order moves it when saved (IsVerified).
                if (details.IsVerified)
                {
                    if (details.OrderType.Id == (int)OrderDetailsType.OrderIn)
                        await _inventoryManagement.RemoveQtyToStock(details);
                    else
                        await _inventoryManagement.AddQtyToStock(details);
                }
                await _orderInDetailsFramework.DeleteItem(id);
                return Json(new { success = true, message = "Producto eliminado de la tabla correctamente." });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("OrderDetailsController : DeleteItemTable => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });

            }
        }


        /// <summary>
        /// Single-field inline edit: pk is the line id, name the column and value the new text.
        /// Three columns get checks or stock moves before EditRowColumn saves the value, and any
        /// other name is saved directly. Text that is not a number for these three columns makes
        /// Convert throw, and the exception message is returned.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> Edit(Editable_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var orderDetails = await _orderInDetailsFramework.Details(viewModel.pk);
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    int employee_Id = employee.Id;
                    switch (viewModel.name)
                    {
                        case "ReceivedAmount":
                            // Same floor as the whole-line edit: going from 10 to 0 is rejected. A
                            // null stored amount makes the comparison false, so the edit passes.
                            if (Convert.ToInt32(viewModel.value) < orderDetails.ReceivedAmount && Convert.ToInt32(viewModel.value) <= 0)
                                return Json(new { success = false, message = "No se pueden devolver los valores a 0.", JsonRequestBehavior.AllowGet });

                            // Moves stock by the difference between the stored and new
                            // ReceivedAmount before saving, whatever the line's order type.
                            if (Convert.ToInt32(viewModel.value) != orderDetails.ReceivedAmount.GetValueOrDefault())
                            {
                                if (Convert.ToInt32(viewModel.value) < orderDetails.ReceivedAmount.GetValueOrDefault())
                                    await _inventoryManagement.RemoveDifferenceQuantityToStock(orderDetails.Product.Id, orderDetails.ReceivedAmount.GetValueOrDefault(), Convert.ToInt32(viewModel.value), orderDetails.OrderType.Id);
                                else
                                    await _inventoryManagement.AddDifferenceQtyToStock(orderDetails.Product.Id, orderDetails.ReceivedAmount.GetValueOrDefault(), Convert.ToInt32(viewModel.value), orderDetails.OrderType.Id);
                            }
                            await _orderInDetailsFramework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value, employee_Id);
                            break;

                        case "PurchasePrice":

                            // An unchanged price skips the save but still returns success. Price
                            // edits never move stock.
                            if (Convert.ToDouble(viewModel.value) == orderDetails.PurchasePrice)
                                break;
                            if (Convert.ToDouble(viewModel.value) < orderDetails.PurchasePrice && Convert.ToDouble(viewModel.value) <= 0)
                                return Json(new { success = false, message = "No se pueden devolver los valores a 0.", JsonRequestBehavior.AllowGet });
                            await _orderInDetailsFramework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value, employee_Id);
                            break;

                        case "AmountSent":
                            

                            // Raising AmountSent checks only the extra units, so 5 to 8 checks 3.
                            // The check uses ValidateStock, not the warehouse-specific check the
                            // form edit uses, and a true result rejects. Raising removes the
                            // difference from stock; lowering adds it back.
                            if (Convert.ToInt32(viewModel.value) != orderDetails.AmountSent.GetValueOrDefault())
                            {
                                if ((Convert.ToInt32(viewModel.value) > orderDetails.AmountSent.GetValueOrDefault()) && (viewModel.value != null || Convert.ToInt32(viewModel.value) != 0) && (await _productsFramework.ValidateStock(orderDetails.Product.Id, Convert.ToInt32(viewModel.value) - orderDetails.AmountSent.GetValueOrDefault())))
                                    return Json(new { success = false, message = "Stock por debajo de la cantidad seleccionada.", JsonRequestBehavior.AllowGet });

                                if (Convert.ToInt32(viewModel.value) > orderDetails.AmountSent.GetValueOrDefault())
                                    await _inventoryManagement.RemoveDifferenceQuantityToStock(orderDetails.Product.Id, orderDetails.AmountSent.GetValueOrDefault(), Convert.ToInt32(viewModel.value), orderDetails.OrderType.Id);
                                else
                                    await _inventoryManagement.AddDifferenceQtyToStock(orderDetails.Product.Id, orderDetails.AmountSent.GetValueOrDefault(), Convert.ToInt32(viewModel.value), orderDetails.OrderType.Id);
                            }

                            await _orderInDetailsFramework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value, employee_Id);
                            break;

                        default:
                            await _orderInDetailsFramework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value, employee_Id);
                            break;
                    }

                    return Json(new { success = true, message = "Actualizado.", JsonRequestBehavior.AllowGet });
                }
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // The model error is recorded, but the reply is the same JSON message.
                ModelState.AddModelError("", ex.Message);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Maps a loaded line to the edit form model. Null ReceivedAmount and SalePrice show as 0,
        /// and a missing box condition as Id 0. Location is the warehouse name of the product's
        /// first ProductWarehouse entry, or empty when there is none. Product and OrderType are
        /// read without null checks.
        /// </summary>
        OrderDetails_ViewModel viewModelOrderDetails(OrderDetails orderDetails)
        {
            var viewmodel = new OrderDetails_ViewModel
            {
                Descuento_Id = orderDetails.Descuento_Id,
                OrderInDetails_Id = orderDetails.Id,
                Product_Id = orderDetails.Product.Id,
                Item = orderDetails.Product.Item,
                Codebar = orderDetails.Product.BarCode,
                RequestedAmount = orderDetails.RequestedAmount,
                ReceivedAmount = orderDetails.ReceivedAmount == null ? 0 : orderDetails.ReceivedAmount,
                AmountSent = orderDetails.AmountSent,
                SalePrice = orderDetails.SalePrice == null ? 0 : orderDetails.SalePrice,
                PurchasePrice = orderDetails.PurchasePrice,
                Description = orderDetails.Product.Description,
                Location = orderDetails.Product.ProductWarehouse.FirstOrDefault() == null ? "" : orderDetails.Product.ProductWarehouse.FirstOrDefault().Warehouse.Name,
                ProductVariante = orderDetails.Product.ProductVariant_Id,
                BoxConditions_Id = orderDetails.BoxConditions == null? 0 : orderDetails.BoxConditions.Id,
                Notes = orderDetails.Notes,
                OrderType_Id = orderDetails.OrderType.Id,
                IsVerified = orderDetails.IsVerified
            };

            return viewmodel;
        }

        /// <summary>
        /// Copies every form field onto the entity, replacing what it held. Orders, product, box
        /// condition, status, employee and type become new stub objects carrying only an Id, with
        /// null ids turned into 0, so an order the line does not belong to gets Id 0.
        /// RequestedAmount and SalePrice default to 0 when null, while ReceivedAmount, AmountSent
        /// and PurchasePrice are copied as they are.
        /// </summary>
        void viewModelOrderDetailsCreateEdit(OrderDetails orderDetails, OrderDetails_ViewModel viewModel)
        {
            orderDetails.OrderIn = new OrderIn() { Id = (viewModel.OrderIn_Id == null ? 0 : viewModel.OrderIn_Id.Value )};
            orderDetails.OrderOut = new OrderOut() { Id = (viewModel.OrderOut_Id == null ? 0 : viewModel.OrderOut_Id.Value) };
            orderDetails.OrderConsignacion = new OrderConsignacion() { Id = (viewModel.OrderConsignacion_Id == null ? 0 : viewModel.OrderConsignacion_Id.Value) };
            orderDetails.Product = new Product { Id = viewModel.Product_Id };
            orderDetails.RequestedAmount = viewModel.RequestedAmount == null ? 0 : viewModel.RequestedAmount.Value;
            orderDetails.ReceivedAmount = viewModel.ReceivedAmount;
            orderDetails.AmountSent = viewModel.AmountSent;
            orderDetails.SalePrice = viewModel.SalePrice == null ? 0 : viewModel.SalePrice.Value;
            orderDetails.PurchasePrice = viewModel.PurchasePrice;
            orderDetails.BoxConditions = new BoxConditions() { Id = viewModel.BoxConditions_Id == null ? 0 : viewModel.BoxConditions_Id.Value};
            orderDetails.Notes = viewModel.Notes;
            orderDetails.OrderDetailsStatus = new OrderDetailsStatus { Id = viewModel.OrderDetailsStatus_Id };
            orderDetails.Employee = new Employee() { Id = viewModel.Employee_Id };
            orderDetails.OrderType = new OrderType() { Id = viewModel.OrderType_Id };
            orderDetails.IsVerified = viewModel.IsVerified;
        }

        /// <summary>
        /// Order-type ids, compared with OrderType_Id and OrderType.Id throughout. Casting a member
        /// to int gives the id compared; Consignacion, for instance, is 8.
        /// </summary>
        enum OrderDetailsType
        {
            OrderIn = 1,
            OrderOut = 2,
            Consignacion = 8
        }

        /// <summary>
        /// Status ids written to OrderDetailsStatus_Id. The add paths set Pending when the order id
        /// is 0 and Accepted otherwise.
        /// </summary>
        enum StatusOrderDetails
        {
            Pending = 1,
            Accepted = 2,
            Canceled = 3,
            Removed = 4
        }

    }
}
