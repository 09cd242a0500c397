/*
 * Serves the line items of a purchase order through MVC actions. A DataTables endpoint lists
 * pending lines, with search, sort and paging done in memory. Form actions add and edit lines, an
 * inline action writes one column, and a delete action removes a line. Data access goes through
 * the framework objects built in the constructor, while the controller shapes view models, looks
 * up price and discount rows, and returns JSON. Add and edit both pass through
 * viewModelPurchaseOrderDetailsCreateEdit, and the GET forms fill their dropdowns through
 * SetItemLists before rendering partial views.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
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
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Every action also carries ActionAuthorizeAttribute itself, in addition to this class-level
    /// attribute.
    /// </summary>
    [ActionAuthorizeAttribute]
    public class PurchaseOrderDetailsController : Controller
    {
        #region Fields
        /// <summary>
        /// Looked up by TypeDiscount_Id to turn a chosen discount row into its numeric Value.
        /// </summary>
        private ProductTypeDiscount_Framework _typediscount;
        /// <summary>
        /// Looked up by TypePrice_Id; the row's Value becomes the line's PurchasePrice.
        /// </summary>
        private ProductTypePrice_Framework _producttyprice;
        /// <summary>
        /// Receives the exception message, source and stack trace from the write actions, in
        /// ~/Logs/Log.txt under the site root.
        /// </summary>
        private readonly Logger _Logger;
        /// <summary>
        /// Orders the filtered rows according to the DataTables request.
        /// </summary>
        private readonly SortDataTable _sortDataTable;
        private readonly Products_Framework _productsFramework;
        private readonly Employee_Framework _employeeFramework;
        /// <summary>
        /// Data access for order lines: pending list, single fetch, add, edit, single-column edit
        /// and delete.
        /// </summary>
        private readonly PurchaseOrderDetails_Framework _orderDetails_Framework;
        #endregion

        #region Builder
        /// <summary>
        /// Creates every collaborator directly with new, so there is no point at which to
        /// substitute them.
        /// </summary>
        public PurchaseOrderDetailsController()
        {
            _typediscount = new ProductTypeDiscount_Framework();
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _sortDataTable = new SortDataTable();
            _producttyprice = new ProductTypePrice_Framework();
            _productsFramework = new Products_Framework();
            _employeeFramework = new Employee_Framework();
            _orderDetails_Framework = new PurchaseOrderDetails_Framework();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Answers a DataTables request for the current user's pending lines, optionally narrowed
        /// by orderIn_Id. The full list is loaded first, and search, sort and paging all run in
        /// memory. For example, 120 rows of which 30 match the search, with Start 20 and Length 10,
        /// give recordsTotal 120, recordsFiltered 30, and matches 21 to 30 of the sorted set.
        /// </summary>
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> ListItemsPendientes(IDataTablesRequest request, int? orderIn_Id)
        {
            var userAspnatId = User.Identity.GetUserId();
            // The search below keeps a row if the lower-cased search text is a substring of its
            // Barcode, Item, Description, SubLocation or Notes. Null fields count as empty, so an
            // empty search keeps every row.
            var data = await _orderDetails_Framework.ListItemsPendingPurchaseOrderDetails(userAspnatId, null, orderIn_Id);
            // & filter
            var filteredData = data.Where(_item =>
                        (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            // & sort
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // paginations
            var dataPage = dataResults
                .Skip(request.Start)
                .Take(request.Length);
            // tamanio de la data normal y filtrada
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            // AllowGet lets the grid fetch with GET. Only the Skip/Take page is serialized, while
            // the two counts describe the unfiltered and filtered sets.
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the requested and received amounts of one line so the client can prefill an
        /// update. An unknown id gives success false with the generic message.
        /// </summary>
        [HttpGet]
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> GetUpdateProduct(int detailsId)
        {
            var details = await _orderDetails_Framework.Details(detailsId);
            if (details == null) return Json(new { success = false, error = "Asegúrese de completar los datos." }, JsonRequestBehavior.AllowGet);
            return Json(new
            {
                success = true,
                data = new
                {
                    amountRequested = details.RequestedAmount,
                    amountReceived = details.ReceivedAmount
                }
            }, JsonRequestBehavior.AllowGet);
        }

        // GET: PurchaseOrderDetails
        [ActionAuthorizeAttribute]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Renders the add form; a missing orderId reaches the view as 0.
        /// </summary>
        [ActionAuthorizeAttribute]
        public async Task<ActionResult> AddItem(int? orderId)
        {
            ViewBag.orderId = orderId.GetValueOrDefault();
            await SetItemLists();
            return View("_AddItem");
        }

        /// <summary>
        /// Creates a line from the form. A non-zero TempProduct_Id marks the line as a temporary
        /// product: Product_Id is reset to 0, and the line is flagged new and unmatched. Otherwise
        /// a non-zero Product_Id is required, and TempProduct_Id is forced to 0.
        /// </summary>
        [HttpPost]
        [ActionAuthorizeAttribute]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddItem(PurchaseOrderDetails_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    if (viewModel.TempProduct_Id != null && viewModel.TempProduct_Id != 0)
                    {
                        viewModel.Product_Id = 0; // significa que es un producto temporal
                        viewModel.IsNewProduct = true;
                        viewModel.ProductIsMatched = false;
                    }
                    else
                    {
                        // An existing-product line without a Product_Id is rejected before
                        // anything is written.
                        if (viewModel.Product_Id == 0)
                            return Json(new { success = false, error = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                        viewModel.TempProduct_Id = 0; // significa que es un producto existente
                    }
                    // The line is attributed to the signed-in user's employee record, not to any
                    // employee value posted in the form.
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    var purchaseOrderDetails = new PurchaseOrderDetails();
                    // si es una creación de pedido de OC
                    // entonces el producto se verifica antes de moverse a nuevo inventatio
                    // en caso contrario debe verificarse despues de recibirlo
                    viewModel.IsVerified = false;
                    viewModel.Employee_Id = employee.Id;
                    // Lines added through this action always get OrderType_Id 6.
                    viewModel.OrderType_Id = 6;
                    // obtener datos de los tipo de descuentos y precio
                    var price = await _producttyprice.GetPrice(viewModel.TypePrice_Id);
                    var discount = await _typediscount.GetDiscount(viewModel.TypeDiscount_Id);
                    // TypePrice_Id and TypeDiscount_Id arrive as ids of price and discount rows.
                    // Each is replaced by that row's Value, or 0 when no row is found, and those
                    // numbers are what get stored as PurchasePrice and Discount.
                    viewModel.TypeDiscount_Id = discount == null ? 0 : discount.Value;
                    viewModel.PurchasePrice = price == null ? 0 : price.Value;
                    // se obtiene el id del producto final
                    viewModel.Product_Id = viewModel.Variante_Id != 0 ? viewModel.Variante_Id : viewModel.Product_Id;
                    // si es cero entoncesse acaba de crear la orden de Compra
                    viewModel.OrderDetailsStatus_Id = viewModel.PurchaseOrder_Id == 0 ? 1 : 2;
                    // Supplier_Id, Warehouse_Id and PurchaseOrder_Id reach the entity exactly as
                    // posted. The other fields carry the values prepared above.
                    viewModelPurchaseOrderDetailsCreateEdit(purchaseOrderDetails, viewModel);
                    await _orderDetails_Framework.AddItem(purchaseOrderDetails);
                    return Json(new { success = true, message = "Producto añadido correctamente." });
                }
                return Json(new { success = false, error = "Asegúrese de completar los datos." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // The full exception detail goes to the log, and only the message is returned to
                // the client.
                _Logger.LogTexto("PurchaseOrderDetailsController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, error = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Loads the line and renders the edit form. IsMapped is true only when the line has both a
        /// Product and a ProductTemp. ParentProduct_Id is the product's ProductVariant_Id, or 0
        /// when there is no product.
        /// </summary>
        [ActionAuthorizeAttribute]
        public async Task<ActionResult> EditItem(int itemId)
        {
            var details = await _orderDetails_Framework.Details(itemId);
            // bandera para especificar si es un producto
            ViewBag.orderId = details.PurchaseOrder == null ? 0 : details.PurchaseOrder.Id;
            ViewBag.IsMapped = details.Product == null || details.ProductTemp == null ? false : true;
            ViewBag.ParentProduct_Id = details.Product == null ? 0 : details.Product.ProductVariant_Id;
            await SetItemLists();
            return View("_EditItem",viewModelPurchaseOrderDetails(details));
        }

        /// <summary>
        /// Updates a line, taking most fields from the stored line rather than the form. The stored
        /// employee, supplier, product, temporary product, status, order type, the three flags and
        /// ReceivedAmount overwrite the posted values. From the form, only the requested amount,
        /// notes, discount, price row, warehouse, order and variant take effect.
        /// </summary>
        [HttpPost]
        [ActionAuthorizeAttribute]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditItem(PurchaseOrderDetails_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var purchaseOrderDetails = await _orderDetails_Framework.Details(viewModel.PurchaseOrderDetails_Id);
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    viewModel.Employee_Id = purchaseOrderDetails.Employee == null ? 0 : purchaseOrderDetails.Employee.Id;
                    viewModel.Supplier_Id = purchaseOrderDetails.Supplier == null ? 0 : purchaseOrderDetails.Supplier.Id;
                    viewModel.Product_Id = purchaseOrderDetails.Product == null ? 0 : purchaseOrderDetails.Product.Id;
                    viewModel.TempProduct_Id = purchaseOrderDetails.ProductTemp == null ? 0 : purchaseOrderDetails.ProductTemp.Id;
                    var discount = await _typediscount.GetDiscount(viewModel.TypeDiscount_Id);
                    viewModel.TypeDiscount_Id = discount == null ? 0 : discount.Value;
                    viewModel.OrderDetailsStatus_Id = purchaseOrderDetails.OrderDetailsStatus.Id;
                    viewModel.OrderType_Id = purchaseOrderDetails.OrderType.Id;
                    viewModel.IsVerified = purchaseOrderDetails.IsVerified;
                    viewModel.IsNewProduct = purchaseOrderDetails.IsNewProduct;
                    viewModel.ProductIsMatched = purchaseOrderDetails.ProductIsMatched;
                    viewModel.ReceivedAmount = purchaseOrderDetails.ReceivedAmount;
                    // A non-zero variant replaces the stored product id; 0 keeps the stored
                    // product.
                    if (viewModel.Variante_Id != 0)
                    {
                        viewModel.Product_Id = viewModel.Variante_Id;
                    }
                    viewModelPurchaseOrderDetailsCreateEdit(purchaseOrderDetails, viewModel);
                    // The price is resolved after the copy and written onto the entity directly,
                    // because the copy set PurchasePrice from the view model, which still holds
                    // the posted value.
                    var price = await _producttyprice.GetPrice(viewModel.TypePrice_Id);
                    purchaseOrderDetails.PurchasePrice = price == null ? 0 : price.Value;
                    await _orderDetails_Framework.EditItem(purchaseOrderDetails);
                    return Json(new { success = true, message = "Producto actualizado correctamente." });
                }
                return Json(new { success = false, error = "Asegúrese de completar los datos." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderDetailsController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, error = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Inline single-cell edit: pk selects the line, name the column and value the new content,
        /// and each branch of the switch makes the same EditRowColumn call.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]    
        public async Task<JsonResult> Edit(Editable_ViewModel viewModel)
        {// el controlador es directo en no requiere de mayor entidad
            try
            {
                if (ModelState.IsValid)
                {
                    switch (viewModel.name)
                    {
                        case "RequestedAmount":
                            await _orderDetails_Framework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value);
                            break;
                        case "PurchasePrice":
                            await _orderDetails_Framework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value);
                            break;
                        default:
                            await _orderDetails_Framework.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value);
                            break;
                    }
                    return Json(new { success = true, message = "Actualizado.", JsonRequestBehavior.AllowGet });
                }
                return Json(new { success = false, error = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // The message is recorded in ModelState and returned in the JSON, but nothing is
                // logged, unlike the other write actions.
                ModelState.AddModelError("", ex.Message);
                return Json(new { success = false, error = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Fetches the line before deleting it. An unknown id returns success false with the text
        /// under message rather than error.
        /// </summary>
        [ActionAuthorizeAttribute]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> DeleteItemTable(int id)
        {
            try
            {
                var details = await _orderDetails_Framework.Details(id);
                if (details != null)
                {
                    await _orderDetails_Framework.DeleteItem(id);
                    return Json(new { success = true, message = "Producto eliminado de la tabla correctamente." }, JsonRequestBehavior.AllowGet);
                }
                else return Json(new { success = false, message = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderDetailsController : DeleteItemTable => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, error = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }
        #endregion

        /// <summary>
        /// The choices of the item forms: the products, their price and discount rows, and their stock
        /// rows (the line's warehouse is a ProductWarehouse row).
        /// </summary>
        private async Task SetItemLists()
        {
            // Products are materialised once and reused below. Each product's ProductWarehouse
            // rows, with their Warehouse, feed the warehouse list.
            var products = (await _productsFramework.GetList()).ToList();
            ViewBag.products = new SelectList(products, "Id", "Item");
            // Price and discount options use the row Id as their value, matching TypePrice_Id and
            // TypeDiscount_Id, and show text of the form "Item · Name: Value".
            ViewBag.price = (await _producttyprice.GetList()).ToList()
                .Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Product.Item + " · " + x.TypePrice.Name + ": " + x.Value });
            ViewBag.discount = (await _typediscount.GetList()).ToList()
                .Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Product.Item + " · " + x.ProductDiscount.Name + ": " + x.Value });
            // Gives one option per stock row across all products. Its value is the
            // ProductWarehouse Id, which the form posts back as Warehouse_Id.
            ViewBag.warehouse = products.SelectMany(product => product.ProductWarehouse
                .Select(w => new SelectListItem { Value = w.Id.ToString(), Text = product.Item + " · " + w.Warehouse.Name }));
        }

        #region ViewModel
        /// <summary>
        /// Maps a stored line to the edit form. Variante_Id holds the product's ProductVariant_Id.
        /// IsParentProduct is true when there is no product or its ProductVariant_Id is 0.
        /// TypeDiscount_Id receives the stored Discount truncated toward zero, so 12.75 becomes 12.
        /// </summary>
        private PurchaseOrderDetails_ViewModel viewModelPurchaseOrderDetails(PurchaseOrderDetails orderDetails)
        {
            var viewModel = new PurchaseOrderDetails_ViewModel
            {
                PurchaseOrderDetails_Id = orderDetails.Id,
                Product_Id = orderDetails.Product == null ? 0 : orderDetails.Product.Id,
                Variante_Id = orderDetails.Product == null ? 0 : orderDetails.Product.ProductVariant_Id,
                TempProduct_Id = orderDetails.ProductTemp == null ? 0 : orderDetails.ProductTemp.Id,
                RequestedAmount = orderDetails.RequestedAmount,
                PurchasePrice = orderDetails.PurchasePrice,
                TypeDiscount_Id = Decimal.ToInt32(orderDetails.Discount),
                Notes = orderDetails.Notes,
                IsVerified = orderDetails.IsVerified,
                IsNewProduct = orderDetails.IsNewProduct,
                ProductIsMatched = orderDetails.ProductIsMatched,
                Warehouse_Id = orderDetails.ProductWarehouse == null ? 0 : orderDetails.ProductWarehouse.Id,
                IsParentProduct = orderDetails.Product == null || orderDetails.Product.ProductVariant_Id == 0,
            };
            // Item and Description come from ProductTemp whenever Product_Id is 0, which means no
            // product or a product with Id 0, and from Product otherwise.
            bool isTempProd_Zero = viewModel.Product_Id != 0 ? false : true;
            viewModel.Item = isTempProd_Zero ? orderDetails.ProductTemp.Item : orderDetails.Product.Item;
            viewModel.Description = isTempProd_Zero ? orderDetails.ProductTemp.Description : orderDetails.Product.Description;
            return viewModel;
        }

        /// <summary>
        /// Copies the view model onto the entity, defaulting nullable amounts and ids to 0. Each
        /// related object becomes a new stub holding only an Id, so an id of 0 is written as a stub
        /// with Id 0 rather than left null. The discount number carried in TypeDiscount_Id is
        /// stored as Discount.
        /// </summary>
        private void viewModelPurchaseOrderDetailsCreateEdit(PurchaseOrderDetails orderDetails, PurchaseOrderDetails_ViewModel viewModel)
        {
            orderDetails.RequestedAmount = viewModel.RequestedAmount.GetValueOrDefault();
            orderDetails.ReceivedAmount = viewModel.ReceivedAmount.GetValueOrDefault();
            orderDetails.PurchasePrice = viewModel.PurchasePrice;
            orderDetails.Discount = viewModel.TypeDiscount_Id;
            orderDetails.Notes = viewModel.Notes;
            orderDetails.IsVerified = viewModel.IsVerified;
            orderDetails.IsNewProduct = viewModel.IsNewProduct;
            orderDetails.ProductIsMatched = viewModel.ProductIsMatched;
            orderDetails.Product = new Product { Id = viewModel.Product_Id.GetValueOrDefault() };
            orderDetails.ProductTemp = new ProductTemp { Id = viewModel.TempProduct_Id.GetValueOrDefault() };
            orderDetails.Employee = new Employee { Id = viewModel.Employee_Id };
            orderDetails.Supplier = new Supplier { Id = viewModel.Supplier_Id.GetValueOrDefault() };
            orderDetails.PurchaseOrder = new PurchaseOrder { Id = viewModel.PurchaseOrder_Id };
            orderDetails.OrderType = new OrderType { Id = viewModel.OrderType_Id };
            orderDetails.OrderDetailsStatus = new OrderDetailsStatus { Id = viewModel.OrderDetailsStatus_Id };
            orderDetails.ProductWarehouse = new ProductWarehouse { Id = viewModel.Warehouse_Id };
        }
        #endregion
    }
}
