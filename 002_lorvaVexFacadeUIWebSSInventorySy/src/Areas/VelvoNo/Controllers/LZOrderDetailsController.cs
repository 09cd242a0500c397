/*
 * Handles the copier order-detail rows of one warehouse area: DataTables JSON listings of pending
 * entry and shipping items, partial-view forms for adding and editing those items, a scan-style
 * insert by barcode, row deletion and single-column inline edits. Each POST goes through the same
 * path. It validates the input, loads or creates the Product by serial or barcode, and updates its
 * warehouse row and parts. It then fills an LZOrderDetails through
 * viewModelLZOrderDetailsCreateUpdate and saves it through LZOrderDetails_Framework. The GET forms
 * and the POST saves share the session key "ListItemParts". GETs set it to null, the view side
 * fills it with the parts being edited, and a successful save replaces the product's parts with it
 * and clears it again.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using Microsoft.AspNet.Identity;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    /// <summary>
    /// Every action also carries ActionAuthorize, so authorization runs at both class and action
    /// level. The nested enums at the bottom supply the integer ids this controller passes to the
    /// framework layer.
    /// </summary>
    [ActionAuthorize]
    public class LZOrderDetailsController : Controller
    {
        /// <summary>
        /// Writes exception text for the POST actions to a file under ~/Logs of the hosting
        /// application.
        /// </summary>
        Logger _Logger;

        /// <summary>
        /// Framework services are created with new in the constructor, so each controller instance
        /// gets its own set and nothing is shared between them through these fields.
        /// </summary>
        SortDataTable _sortDataTable;
        Prefix_Framework _prefixFramework;
        Products_Framework _productsFramework;
        Employee_Framework _employeeFramework;
        ProductPart_Framework _productPartFramework;
        ProductWarehouse_Framework _productWarehouse;
        LZOrderDetails_Framework _orderDetails;
        ProductConditions_Framework _productConditionsFramework;
        InventoryManagement_Framework _inventoryManagement;

        /// <summary>
        /// Builds every dependency directly rather than taking them as parameters, so the class
        /// needs the parameterless constructor MVC uses by default.
        /// </summary>
        public LZOrderDetailsController()
        {
            // HostingEnvironment.MapPath resolves the virtual path against the running
            // application, so the log location follows the deployment folder.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _sortDataTable = new SortDataTable();
            _prefixFramework = new Prefix_Framework();
            _productsFramework = new Products_Framework();
            _employeeFramework = new Employee_Framework();
            _productPartFramework = new ProductPart_Framework();
            _productWarehouse = new ProductWarehouse_Framework();
            _orderDetails = new LZOrderDetails_Framework();
            _inventoryManagement = new InventoryManagement_Framework();
            _productConditionsFramework = new ProductConditions_Framework();
        }

        /// <summary>
        /// DataTables server-side source for entry-copier items still pending for the current user,
        /// optionally limited to one transfer order when orderTransfer_Id has a value.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> ListItemsPendientesEntryCopier(IDataTablesRequest request, int? orderTransfer_Id)
        {
            // Rows come scoped to the signed-in user's identity id, so two users see different
            // pending lists.
            var data = _orderDetails.ListItemsPendingEntryCopier(User.Identity.GetUserId(), orderTransfer_Id);

            // Case-insensitive substring search over seven text columns, with null fields read as
            // empty strings. An empty search text is contained in every string, so it keeps all
            // rows, and "ab" matches a Model of "XAB-1".
            var filteredData = data.Where(_item =>
             (_item.Serie ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Model ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Conditions ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Meter ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Accesories ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            // Sorting follows the column and direction in the DataTables request and happens after
            // filtering, so paging works on the sorted, filtered set.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Start and Length come from the grid, so Start=20 and Length=10 returns the 21st
            // through 30th filtered rows.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The response reports the unfiltered count and the filtered count separately, which
            // DataTables needs to show "filtered from N total".
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Same pipeline as the entry listing but for shipping-copier items, and its search leaves
        /// out SubLocation, so typing a sublocation finds nothing here.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> ListItemsPendingShippingCopier(IDataTablesRequest request, int? orderTransfer_Id)
        {
            var data = _orderDetails.ListItemsPendingShippingCopier(User.Identity.GetUserId(), orderTransfer_Id);

            var filteredData = data.Where(_item =>
             (_item.Serie ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Model ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Conditions ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Meter ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Accesories ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Opens the add-entry form. An entryOrder_Id of 0 means the item is not yet tied to an
        /// entry order, and the POST then saves it with Pending status instead of Accepted.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> AddItem(int entryOrder_Id)
        {
            // Starts the form with no parts in session, so parts from an earlier form are not
            // saved with this item.
            Session["ListItemParts"] = null;
            ViewBag.OrderType = (int)OrderDetailsType.EntryCopier; // 3
            ViewBag.LZEntryOrder_Id = entryOrder_Id == 0 ? 0 : entryOrder_Id;
            // Fills the conditions dropdown with Id as value and Name as text, which the view
            // model binds to as ProductConditions_Id.
            ViewBag.productConditions = new SelectList((await _productConditionsFramework.GetList()), "Id", "Name");
            return PartialView("_AddItem");
        }

        /// <summary>
        /// Saves an entry-copier item. It reuses the product with the scanned serial or creates
        /// one, updates its warehouse row and parts, then creates a new order-detail row with Qty 1
        /// for the current employee.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddItem(LZOrderDetails_ViewModel viewModel)
        {
            try
            {
                // A null Meter is read as 0 before its text form is parsed, so an empty meter
                // passes this check.
                int Num;
                int? numero = (viewModel.Meter == null ? 0 : viewModel.Meter);
                bool isValido = int.TryParse(numero.ToString(), out Num);
                if (!isValido)
                {
                    return Json(new { result = false, Message = "Por favor, introduzca un número entero válido.", JsonRequestBehavior.DenyGet });
                }

                // Model-state errors give a generic "complete the data" message and change
                // nothing.
                if (ModelState.IsValid)
                {
                    // The parts list the form built in session; null means the user did not touch
                    // parts, and the product's existing parts are then kept.
                    List<ItemParts> listProductPartsSession = (List<ItemParts>)Session["ListItemParts"];
                    Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // The serial doubles as the barcode lookup key, and the create branch stores
                    // it as both BarCode and Item.
                    Product product = await _productsFramework.SearchByBarcode(viewModel.Serial);
                    Product newproduct = new Product();
                    // A new product gets its price through viewModelProductCreate(false); the
                    // existing-product branch keeps the stored price, because the edit branch of
                    // that helper does not set Price.
                    if (product == null)
                    {
                        newproduct.Price = viewModel.Price;
                        viewModelProductCreate(newproduct, viewModel, false);
                        await _productsFramework.Create(newproduct);
                    }
                    else
                    {
                        viewModelProductCreate(product, viewModel, true);
                        await _productsFramework.Edit(product);
                        // Old parts are removed only when a new list is in session, so the
                        // replacement below never duplicates rows.
                        if (listProductPartsSession != null)
                        {
                            await _productPartFramework.RemoveRange(product.Id);
                        }
                    }

                    // A new product gets a default warehouse row in the fixed warehouse with Qty 1
                    // and an empty sublocation if none was given. An existing product only has its
                    // sublocation updated, and only if GetProductWarehouse finds a row.
                    if (product == null)
                    {
                        ProductWarehouse productWarehouse = new ProductWarehouse()
                        {
                            SubLocation = viewModel.SubLocation ?? "",
                            Qty = 1,
                        };
                        // newproduct.Id is read as it stands after the Create call above, so
                        // warehouse rows, parts and the order detail all point at that id.
                        viewModelLZProductWarehouseCreateUpdate(productWarehouse, product == null ? newproduct.Id : product.Id);
                        await _productWarehouse.Create(productWarehouse);
                    }
                    else
                    {
                        ProductWarehouse prodWare = await _productWarehouse.GetProductWarehouse(product.Id);

                        if (prodWare != null)
                        {
                            prodWare.SubLocation = viewModel.SubLocation;
                            await _productWarehouse.EditEntry(prodWare);
                        }
                    }

                    // Each session part becomes a ProductPart stamped with the current time and
                    // linked by id to the product.
                    if (listProductPartsSession != null)
                    {
                        List<ProductPart> listProductParts = viewModelProducPart(listProductPartsSession, product == null ? newproduct.Id : product.Id);
                        await _productPartFramework.CreateList(listProductParts, product == null ? newproduct.Id : product.Id);
                    }

                    LZOrderDetails orderTransferDetails = new LZOrderDetails();

                    viewModel.Qty = 1;
                    viewModel.Employee_Id = employee.Id;
                    viewModel.Product_Id = product == null ? newproduct.Id : product.Id;
                    // Status is chosen by whether an entry order is set: LZEntryOrder_Id 0 gives
                    // Pending, and any other value, say 15, gives Accepted.
                    viewModel.OrderDetailsStatus_Id = viewModel.LZEntryOrder_Id == 0 ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted;
                    viewModel.OrderType_Id = (int)OrderDetailsType.EntryCopier;
                    viewModel.IsVerified = false;
                    viewModel.Register = DateTime.Now;

                    viewModelLZOrderDetailsCreateUpdate(orderTransferDetails, viewModel);
                    await _orderDetails.Create(orderTransferDetails);
                    // Cleared only after a successful save; on an early return or exception the
                    // session list stays for a retry.
                    Session["ListItemParts"] = null;
                    return Json(new { result = true, Message = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                }
                else
                {
                    return Json(new { result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                // Logs message, source and stack trace, then sends ex.Message to the client as the
                // failure message.
                _Logger.LogTexto("OrderTransferDetailsController : AddItem => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Loads an existing order detail into the edit form. The entry order id shown falls back
        /// to 0 when the row has no entry order.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> EditItem(int id)
        {
            Session["ListItemParts"] = null;
            LZOrderDetails item = await _orderDetails.Details(id);

            ViewBag.OrderType = (int)OrderDetailsType.EntryCopier; // 3
            ViewBag.orderType_Id = item.OrderType.Id;
            ViewBag.LZEntryOrder_Id = item.LZEntryOrder == null ? 0 : item.LZEntryOrder.Id;
            ViewBag.productConditions = new SelectList((await _productConditionsFramework.GetList()), "Id", "Name");
            // viewModelOrderDetails copies product fields such as meter, accessories, price,
            // prefix, condition and default sublocation into the form, so the form edits the
            // product as much as the order line.
            return PartialView("_EditItemTable", viewModelOrderDetails(item));
        }

        /// <summary>
        /// Saves edits to an entry-copier item: product fields, its sublocation in the fixed
        /// warehouse, optionally its parts, then the order-detail row.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditItem(LZOrderDetails_ViewModel viewModel)
        {
            try
            {
                int Num;
                int? numero = (viewModel.Meter == null ? 0 : viewModel.Meter);
                bool isValido = int.TryParse(numero.ToString(), out Num);
                if (!isValido)
                {
                    return Json(new { result = false, Message = "Por favor, introduzca un número entero válido.", JsonRequestBehavior.DenyGet });
                }

                if (ModelState.IsValid)
                {
                    List<ItemParts> listProductPartsSession = (List<ItemParts>)Session["ListItemParts"];
                    // The stored row supplies the values the form does not edit: quantity,
                    // verification flag, registration time and status.
                    LZOrderDetails orderDetils = await _orderDetails.Details(viewModel.LZOrderDetails_Id);
                    Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    Product product = await _productsFramework.SearchByBarcode(viewModel.Serial);
                    // Unlike AddItem's existing-product path, this one writes the posted price
                    // onto the product before saving it.
                    product.Price = viewModel.Price;
                    viewModelProductCreate(product, viewModel, true);
                    await _productsFramework.Edit(product);

                    // Looks up the product's row in the fixed warehouse by enum id and writes the
                    // posted sublocation there through EditLZ.
                    ProductWarehouse productWarehouse = await _productWarehouse.GetListLocationByWarehouse((int)WarehouseName.VelvoNo, product.Id); // 2
                    productWarehouse.SubLocation = viewModel.SubLocation;
                    await _productWarehouse.EditLZ(productWarehouse);

                    // Replaces the product's parts only when the form put a list in session;
                    // otherwise the existing parts stay.
                    if (listProductPartsSession != null)
                    {
                        await _productPartFramework.RemoveRange(product.Id);
                        List<ProductPart> listProductParts = viewModelProducPart(listProductPartsSession, product.Id);
                        await _productPartFramework.CreateList(listProductParts, product.Id);
                    }

                    // Quantity, verification, registration time and status are copied back from
                    // the stored row so the shared mapper does not overwrite them. Employee
                    // becomes the current user and LastUpdate the current time.
                    viewModel.Qty = orderDetils.Qty;
                    viewModel.IsVerified = orderDetils.IsVerified;
                    viewModel.Register = orderDetils.Register;
                    viewModel.Employee_Id = employee.Id;
                    viewModel.OrderDetailsStatus_Id = orderDetils.OrderDetailsStatus.Id;
                    viewModel.LastUpdate = DateTime.Now;

                    // The mapper sets every mapped field, so the entry order, shipping order and
                    // order type ids are taken from the posted form.
                    viewModelLZOrderDetailsCreateUpdate(orderDetils, viewModel);
                    await _orderDetails.EditItem(orderDetils);
                    Session["ListItemParts"] = null;
                    return Json(new { result = true, Message = "Producto actualizado correctamente." });
                }
                else
                {
                    return Json(new { result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("OrderTransferDetailsController : EditItem => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }


        /// <summary>
        /// Quick add by scanning a barcode into a shipping order. It checks the serial against
        /// shipping order details, checks stock for one unit, and creates a Pending or Accepted
        /// shipping row with Qty 1.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> InsertData(string barcode, int shippingOrder_Id)
        {
            try
            {
                (int Succes, string MessageFail, Product product) = await _productsFramework.FindSearialInOrderDetails(barcode, (int)OrderDetailsType.ShippingCopiers, 0);

                // Serial not found and serial already in a shipping order stop here with the
                // message from the search. Every other code, including already found in an entry
                // order, goes on to the stock check.
                switch (Succes)
                {
                    case (int)ReturnTypeWhenSearchingSerialNumber.Error_NotFoundSerial: // 1
                        return Json(new { result = false, Message = MessageFail }, JsonRequestBehavior.AllowGet);
                    case (int)ReturnTypeWhenSearchingSerialNumber.FoundInShippingOrder: // 6
                        return Json(new { result = false, Message = MessageFail }, JsonRequestBehavior.AllowGet);
                    default:
                        // Asks whether one unit of the product is available; a false result saves
                        // nothing.
                        bool validateStock = await _productsFramework.ValidateStockVelvoNo(product.Id, 1);

                        if (validateStock)
                        {
                            Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                            LZOrderDetails_ViewModel viewModel = new LZOrderDetails_ViewModel();

                            LZOrderDetails shippingOrderDetails = new LZOrderDetails();
                            viewModel.Qty = 1;
                            viewModel.Employee_Id = employee.Id;
                            viewModel.Product_Id = product.Id;
                            // A shipping order id of 0 leaves the row Pending and unattached, and
                            // any other id makes it Accepted under that order.
                            viewModel.OrderDetailsStatus_Id = (int)(shippingOrder_Id == 0 ? StatusOrderDetails.Pending: StatusOrderDetails.Accepted);
                            viewModel.LZShippingOrder_Id = shippingOrder_Id == 0 ? 0 : shippingOrder_Id;
                            viewModel.OrderType_Id = (int)OrderDetailsType.ShippingCopiers; // 4
                            viewModel.IsVerified = false;
                            viewModel.Register = DateTime.Now;
                            viewModelLZOrderDetailsCreateUpdate(shippingOrderDetails, viewModel);
                            await _orderDetails.Create(shippingOrderDetails);
                            return Json(new { result = true, Message = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                        }
                        else
                        {
                            return Json(new { result = false, Message = "Stock por debajo de la cantidad.", JsonRequestBehavior.DenyGet });
                        }
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("LZOrderDetailsController : InsertData => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Opens the add-shipping form; it mirrors the entry form but carries a shipping order id
        /// and the shipping order type.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> AddShippingItem(int shippingOrder_Id)
        {
            Session["ListItemParts"] = null;
            ViewBag.OrderType = (int)OrderDetailsType.ShippingCopiers; // 4
            ViewBag.LZShippingOrder_Id = shippingOrder_Id == 0 ? 0 : shippingOrder_Id;
            ViewBag.productConditions = new SelectList((await _productConditionsFramework.GetList()), "Id", "Name");
            return PartialView("_AddShippingItem");
        }

        /// <summary>
        /// Full-form add to a shipping order. It runs the same serial search and one-unit stock
        /// check as InsertData, and also saves the product fields and parts from the form before
        /// creating the row.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddShippingItem(LZOrderDetails_ViewModel viewModel)
        {
            try
            {
                int Num;
                int? numero = (viewModel.Meter == null ? 0 : viewModel.Meter);
                bool isValido = int.TryParse(numero.ToString(), out Num);
                if (!isValido)
                {
                    return Json(new { result = false, Message = "Por favor, introduzca un número entero válido.", JsonRequestBehavior.DenyGet });
                }

                if (ModelState.IsValid)
                {
                    List<ItemParts> listProductPartsSession = (List<ItemParts>)Session["ListItemParts"];
                    Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    (int Succes, string MessageFail, Product product) = await _productsFramework.FindSearialInOrderDetails(viewModel.Serial, (int)OrderDetailsType.ShippingCopiers, 0);

                    // Only codes 1 and 6 are rejected; for other codes the returned product is
                    // used directly in the checks and updates below.
                    switch (Succes)
                    {
                        case (int)ReturnTypeWhenSearchingSerialNumber.Error_NotFoundSerial: // 1
                            return Json(new { result = false, Message = MessageFail }, JsonRequestBehavior.AllowGet);
                        case (int)ReturnTypeWhenSearchingSerialNumber.FoundInShippingOrder: // 6
                            return Json(new { result = false, Message = MessageFail }, JsonRequestBehavior.AllowGet);
                        default:
                            // The product is edited only after stock passes, so a stock failure
                            // leaves the product unchanged.
                            bool validateStock = await _productsFramework.ValidateStockVelvoNo(product.Id, 1);
                            if (validateStock)
                            {
                                // Uses the edit branch of the mapper, so the product's price and
                                // barcode are left as stored.
                                viewModelProductCreate(product, viewModel, true);
                                await _productsFramework.Edit(product);

                                // As elsewhere, a null session list keeps the product's parts, and
                                // a non-null one replaces them completely.
                                if (listProductPartsSession != null)
                                {
                                    await _productPartFramework.RemoveRange(product.Id);
                                    List<ProductPart> listProductParts = viewModelProducPart(listProductPartsSession, product.Id);
                                    await _productPartFramework.CreateList(listProductParts, product.Id);
                                }

                                LZOrderDetails shippingOrderDetails = new LZOrderDetails();
                                viewModel.Qty = 1;
                                viewModel.Employee_Id = employee.Id;
                                viewModel.Product_Id = product.Id;
                                // Status depends on the posted LZShippingOrder_Id: 0 gives
                                // Pending, any other id gives Accepted.
                                viewModel.OrderDetailsStatus_Id = (int)(viewModel.LZShippingOrder_Id == 0 ? StatusOrderDetails.Pending : StatusOrderDetails.Accepted);
                                viewModel.OrderType_Id = (int)OrderDetailsType.ShippingCopiers;
                                viewModel.IsVerified = false;
                                viewModel.Register = DateTime.Now;

                                viewModelLZOrderDetailsCreateUpdate(shippingOrderDetails, viewModel);
                                await _orderDetails.Create(shippingOrderDetails);
                                Session["ListItemParts"] = null;
                                return Json(new { result = true, Message = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                            }
                            else
                            {
                                return Json(new { result = false, Message = "Stock por debajo de la cantidad.", JsonRequestBehavior.DenyGet });
                            }
                    }
                }
                else
                {
                    return Json(new { result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("LZOrderDetailsController : AddShippingItem => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Loads a shipping order detail into its edit form, showing 0 when no shipping order is
        /// attached.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> EditShippingItem(int id)
        {
            Session["ListItemParts"] = null;
            LZOrderDetails item = await _orderDetails.Details(id);

            ViewBag.OrderType = (int)OrderDetailsType.ShippingCopiers; // 4
            ViewBag.orderType_Id = item.OrderType.Id;
            ViewBag.LZShippingOrder_Id = item.LZShippingOrder == null ? 0 : item.LZShippingOrder.Id;
            ViewBag.productConditions = new SelectList((await _productConditionsFramework.GetList()), "Id", "Name");
            return PartialView("_EditShippingItem", viewModelOrderDetails(item));
        }

        /// <summary>
        /// Saves edits to a shipping-copier item. It follows EditItem, but it neither sets the
        /// price nor touches the warehouse sublocation.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditShippingItem(LZOrderDetails_ViewModel viewModel)
        {
            try
            {
                int Num;
                int? numero = (viewModel.Meter == null ? 0 : viewModel.Meter);
                bool isValido = int.TryParse(numero.ToString(), out Num);
                if (!isValido)
                {
                    return Json(new { result = false, Message = "Por favor, introduzca un número entero válido.", JsonRequestBehavior.DenyGet });
                }

                if (ModelState.IsValid)
                {
                    List<ItemParts> listProductPartsSession = (List<ItemParts>)Session["ListItemParts"];
                    LZOrderDetails orderDetils = await _orderDetails.Details(viewModel.LZOrderDetails_Id);
                    Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // Finds the product by the posted serial, not by the product id stored on the
                    // order detail.
                    Product product = await _productsFramework.SearchByBarcode(viewModel.Serial);
                    viewModelProductCreate(product, viewModel, true);
                    await _productsFramework.Edit(product);

                    // Replaces the parts only when the form supplied a new list in session.
                    if (listProductPartsSession != null)
                    {
                        await _productPartFramework.RemoveRange(product.Id);
                        List<ProductPart> listProductParts = viewModelProducPart(listProductPartsSession, product.Id);
                        await _productPartFramework.CreateList(listProductParts, product.Id);
                    }

                    // Preserves quantity, verification, registration time and status from the
                    // stored row; only the editor and LastUpdate change.
                    viewModel.Qty = orderDetils.Qty;
                    viewModel.IsVerified = orderDetils.IsVerified;
                    viewModel.Register = orderDetils.Register;
                    viewModel.Employee_Id = employee.Id;
                    viewModel.OrderDetailsStatus_Id = orderDetils.OrderDetailsStatus.Id;
                    viewModel.LastUpdate = DateTime.Now;

                    viewModelLZOrderDetailsCreateUpdate(orderDetils, viewModel);
                    await _orderDetails.EditItem(orderDetils);
                    Session["ListItemParts"] = null;
                    return Json(new { result = true, Message = "Producto actualizado correctamente." });
                }
                else
                {
                    return Json(new { result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("OrderTransferDetailsController : EditItem => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }
        /// <summary>
        /// Deletes an order-detail row by id, after first checking through Details that it exists
        /// so a missing row gets a message instead of a delete call.
        /// </summary>
        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> DeleteItemTable(int id)
        {
            try
            {
                // A null result means no row exists for this id and nothing is deleted.
                LZOrderDetails details = await _orderDetails.Details(id);
                if (details != null)
                {
                    await _orderDetails.DeleteItem(id);
                    return Json(new { result = true, Message = "Producto eliminado de la tabla correctamente." }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(new { result = false, Message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("LZOrderDetailsController : DeleteItemTable => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Inline single-cell edit from the grid: pk is the order-detail id, name the column and
        /// value the new text, and all of these go to the framework together with the current
        /// employee id.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> EditRowColumn(Editable_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    LZOrderDetails orderDetails = await _orderDetails.Details(viewModel.pk);
                    Employee employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // Only Qty gets checked here; every other column name goes through to the
                    // framework as posted.
                    switch (viewModel.name)
                    {
                        case "Qty":
                            // Convert.ToInt32 throws on non-numeric text, and the catch below then
                            // returns the exception message. A value such as "-1" is turned away
                            // before any write.
                            if (Convert.ToInt32(viewModel.value) < 0)
                            {
                                return Json(new { result = false, Message = "No se pueden establecer valores negativos.", JsonRequestBehavior.AllowGet });
                            }
                            else
                            {
                                await _orderDetails.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value, employee.Id);
                                break;
                            }
                        default:
                            await _orderDetails.EditRowColumn(viewModel.pk, viewModel.name, viewModel.value, employee.Id);
                            break;
                    }
                    return Json(new { result = true, Message = "Actualizado.", JsonRequestBehavior.AllowGet });
                }
                else
                {
                    return Json(new { result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                // This catch records the error in ModelState and returns it, but unlike the other
                // actions it writes nothing to the log file.
                ModelState.AddModelError("", ex.Message);
                return Json(new { result = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Builds the edit-form model from an order detail's product. A missing prefix or condition
        /// gives id 0 and an empty prefix description. SubLocation comes from the product's
        /// warehouse row flagged as default, and is null when no row carries that flag.
        /// </summary>
        private LZOrderDetails_ViewModel viewModelOrderDetails(LZOrderDetails orderDetails)
        {
            LZOrderDetails_ViewModel viewModel = new LZOrderDetails_ViewModel
            {
                Product_Id = orderDetails.Product.Id,
                LZOrderDetails_Id = orderDetails.Id,
                Serial = orderDetails.Product.BarCode,

                Prefix_Id = orderDetails.Product.Prefix == null ? 0 : orderDetails.Product.Prefix.Id,
                PrefixDescrion = orderDetails.Product.Prefix == null ? "" : orderDetails.Product.Prefix.Description,
                ProductConditions_Id = orderDetails.Product.ProductConditions == null ? 0 : orderDetails.Product.ProductConditions.Id,


                Meter = orderDetails.Product.Meter,
                Accesories = orderDetails.Product.Accesories,
                Price = orderDetails.Product.Price,
                SubLocation = orderDetails.Product.ProductWarehouse == null ? "" :
                               orderDetails.Product.ProductWarehouse.FirstOrDefault(x => x.IsDefaultWarehouse == true)?.SubLocation,
                Notes = orderDetails.Product.Notes_VelvoNo,
            };
            return viewModel;
        }
        /// <summary>
        /// Copies form values onto a Product. With IsForEdit true it sets only meter, accessories,
        /// notes and the related-entity ids. With false it also sets the barcode, item and zeroed
        /// stock and price fields a new product needs.
        /// </summary>
        private void viewModelProductCreate(Product product, LZOrderDetails_ViewModel viewModel, bool IsForEdit)
        {
            // Edit mode never touches BarCode, Item or Price, so those keep their stored values
            // unless the caller sets them.
            if (IsForEdit)
            {
                product.Meter = viewModel.Meter;
                product.Accesories = viewModel.Accesories;
                product.Notes_VelvoNo = viewModel.Notes;

                // Related entities are replaced by stubs that carry only an Id. The category and
                // manufacturer keep their current ids, or 0 when unset, while prefix and condition
                // take the posted ids, with null becoming 0.
                product.Category = new Category { Id = product.Category == null ? 0 : product.Category.Id };
                product.Manufacturer = new Manufacturer { Id = product.Manufacturer == null ? 0 : product.Manufacturer.Id };
                product.Prefix = new Prefix { Id = viewModel.Prefix_Id.GetValueOrDefault() };
                product.ProductConditions = new ProductConditions { Id = viewModel.ProductConditions_Id.GetValueOrDefault() };
            }
            else
            {
                // Cuando EsForEdit = false
                product.BarCode = viewModel.Serial; // Serie
                // Item is set to the same serial as BarCode, which is the value later edits use to
                // find the product again.
                product.Item = viewModel.Serial;
                product.Description = "";

                product.BeginningBalance = 0; //Stock
                product.LevelStock = 0; //Nivel de stock
                product.LowBalance = 0; //Bajo balance
                // A null posted price becomes 0, and this overrides any price the caller set
                // before the call.
                product.Price = viewModel.Price.GetValueOrDefault();// Precio publico
                product.AveragePrice = 0;
                product.Discontinue = false; //Discontinuado
                product.Comments = "";
                product.Notes = "";
                product.UsedIn = "";
                product.TargetStockLevel = 0;
                product.Enable = true;
                product.UrlImage = null; // Imagen

                product.Meter = viewModel.Meter;
                product.Accesories = viewModel.Accesories;
                product.Notes_VelvoNo = viewModel.Notes;

                product.Category = new Category { Id = product.Category == null ? 0 : product.Category.Id };
                product.Manufacturer = new Manufacturer { Id = product.Manufacturer == null ? 0 : product.Manufacturer.Id };
                product.Prefix = new Prefix { Id = viewModel.Prefix_Id.GetValueOrDefault() };
                product.ProductConditions = new ProductConditions { Id = viewModel.ProductConditions_Id.GetValueOrDefault() };
            }
        }
        /// <summary>
        /// Fills a new warehouse row for a product: the fixed warehouse by enum id, marked
        /// in-warehouse and default. The default flag is what viewModelOrderDetails reads the
        /// sublocation from.
        /// </summary>
        void viewModelLZProductWarehouseCreateUpdate(ProductWarehouse productWarehouse, int product_Id)
        {
            productWarehouse.Product = new Product { Id = product_Id };
            productWarehouse.Warehouse = new Warehouse { Id = (int)LZOrderDetailsController.WarehouseName.VelvoNo }; // 2
            productWarehouse.IsInWarehouse = true;
            productWarehouse.IsDefaultWarehouse = true;
        }
        /// <summary>
        /// Maps session parts to new ProductPart entities linked by id to the product. All of them
        /// get the same creation time, and an empty list gives an empty result.
        /// </summary>
        List<ProductPart> viewModelProducPart(List<ItemParts> viewModel, int product_Id)
        {
            return viewModel.Select(x => new ProductPart
            {
                Name = x.NamePart,
                Description = x.DescriptionPart,
                Register = DateTime.Now,
                Product = new Product { Id = product_Id }
            }).ToList<ProductPart>();
        }
        /// <summary>
        /// Copies the view model onto an order-detail entity, using id-only stubs for every
        /// relation. Callers must set Qty, Register, status, employee, product and type on the view
        /// model first, because every field here is overwritten.
        /// </summary>
        void viewModelLZOrderDetailsCreateUpdate(LZOrderDetails orderDetails, LZOrderDetails_ViewModel viewModel)
        {
            orderDetails.Qty = viewModel.Qty;
            orderDetails.Register = viewModel.Register;
            orderDetails.LastUpdate = viewModel.LastUpdate;
            orderDetails.Notes = viewModel.Notes;
            orderDetails.IsVerified = viewModel.IsVerified;
            // Both order links are always set, so a row normally carries an entry-order stub and a
            // shipping-order stub, and the one not in use has whatever id the view model holds,
            // often 0.
            orderDetails.LZEntryOrder = new LZEntryOrder { Id = viewModel.LZEntryOrder_Id };
            orderDetails.LZShippingOrder = new LZShippingOrder { Id = viewModel.LZShippingOrder_Id };
            orderDetails.Employee = new Employee { Id = viewModel.Employee_Id };
            orderDetails.Product = new Product { Id = viewModel.Product_Id };
            orderDetails.OrderDetailsStatus = new OrderDetailsStatus { Id = viewModel.OrderDetailsStatus_Id };
            orderDetails.OrderType = new OrderType { Id = viewModel.OrderType_Id };
        }

        /// <summary>
        /// Order-detail type ids; this controller uses only EntryCopier (3) and ShippingCopiers
        /// (4), casting them to int for storage and queries.
        /// </summary>
        enum OrderDetailsType
        {
            OrderIn = 1,
            OrderOut = 2,
            EntryCopier = 3,
            ShippingCopiers = 4,
            Transfer = 5,
        }
        /// <summary>
        /// Order-level status values; no code in this controller refers to them.
        /// </summary>
        enum StatusOrder
        {
            Pending = 1,
            Shipped = 2,
            Canceled = 3,
            Expired = 4,
            Confirmed = 5,
            Exception = 6,
            InTransit = 7,
            Delivered = 8,
        }
        /// <summary>
        /// Warehouse ids; VelvoNo (2) is the warehouse that new warehouse rows and sublocation
        /// edits here use.
        /// </summary>
        enum WarehouseName
        {
            Wauconda = 1,
            VelvoNo = 2,
            Otro = 3,
        }
        /// <summary>
        /// Order-detail status ids. New rows get Pending when no order is attached and Accepted
        /// when one is, and edits copy the stored status back unchanged.
        /// </summary>
        enum StatusOrderDetails
        {
            Pending = 1,
            Accepted = 2,
            Canceled = 3,
            Removed = 4,
        }
        /// <summary>
        /// Result codes returned by FindSearialInOrderDetails. The shipping actions reject only
        /// Error_NotFoundSerial and FoundInShippingOrder; every other code falls through to the
        /// stock check.
        /// </summary>
        enum ReturnTypeWhenSearchingSerialNumber
        {
            Error_NotFoundSerial = 1,
            Error_SerialAlreadyExist = 2,
            Error_OrderTypeNotValid = 3,
            NotFoundInOrderDetails = 4,
            FoundInEntryOrder = 5,
            FoundInShippingOrder = 6,
            FoundInTransferOrder = 7,
        }

    }
}
