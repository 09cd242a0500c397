/*
 * Serves the screens and JSON endpoints that list, add, edit and delete the item lines of a
 * transfer order, each line tied to one product found by its serial or barcode. Listing takes the
 * items the order-details framework returns for the signed-in user and the optional order id, then
 * searches, sorts and pages them for a DataTables grid. Adding checks the serial lookup result and
 * the stock before it creates a line with quantity one. The form actions also overwrite the
 * product's own fields and may replace its parts. Part lists pass between requests through
 * Session["ListItemParts"]: the GET dialogs clear it, and the POST actions read it and clear it
 * after a save.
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
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZTransferOrderDetailsController : Controller
    {
        private Logger _Logger;
        private SortDataTable _sortDataTable;
        private Prefix_Framework _prefixFramework;
        private Products_Framework _productsFramework;
        private Employee_Framework _employeeFramework;
        private ProductPart_Framework _productPartFramework;
        private ProductWarehouse_Framework _productWarehouse;
        private OrderTransferDetails_Framework _orderTransferDetails;
        private ProductConditions_Framework _productConditionsFramework;

        /// <summary>
        /// ASP.NET MVC builds a new controller for each request, so the logger and framework
        /// instances below are not shared between requests; only Session carries data from one call
        /// to the next.
        /// </summary>
        public LZTransferOrderDetailsController()
        {
            // MapPath turns the virtual ~/Logs/Log.txt into a physical path under the site root,
            // and every catch block below writes its error line to that file.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _sortDataTable = new SortDataTable();
            _prefixFramework = new Prefix_Framework();
            _productsFramework = new Products_Framework();
            _employeeFramework = new Employee_Framework();
            _productPartFramework = new ProductPart_Framework();
            _productWarehouse = new ProductWarehouse_Framework();
            _orderTransferDetails = new OrderTransferDetails_Framework();
            _productConditionsFramework = new ProductConditions_Framework();
        }

        /// <summary>
        /// Feeds a DataTables grid: it filters and sorts the loaded items, cuts one page and
        /// returns the counts before and after filtering.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> ListPendingTransferItems(IDataTablesRequest request, int? orderTransfer_Id)
        {
            var data = await _orderTransferDetails.ListPendingTransferItems(User.Identity.GetUserId(), orderTransfer_Id);
            // Case-insensitive substring search over six text fields. A null field counts as an
            // empty string, so it never throws and only matches an empty search. An empty search
            // box matches every row, since any string contains "". Example: the search "Ab" is
            // lowered to "ab" and matches a Serie of "XAB-12".
            var filteredData = data
                    .Where(_item =>
                    (_item.Serie ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Model ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Conditions ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Meter ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Accesories ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            // Sorting runs on the filtered rows, so the page below is cut from the filtered,
            // sorted sequence.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Start is a zero-based row offset and Length is the page size. Example: Start 20 with
            // Length 10 returns rows 21 to 30 of the sorted result.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // DataTables needs both counts: data.Count() is the grand total and
            // filteredData.Count() is what remains after the search. filteredData is a deferred
            // query, so counting it runs the filter again.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        /* JSON RESPONSE */

        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> InsertData(string barcode, int transferOrder_Id, int fromTransferOrder_Id = 0)
        {
            // Adds one unit of the product with this barcode as a line of a transfer order. Any
            // exception from the lookups, the stock check or the create is logged and returned as
            // a failed result whose msg is the exception message.
            try
            {
                /* FIND PRODUCT BY BARCODE */
                var validateProduct = await _productsFramework.FindSearialInOrderDetails(barcode, 5, fromTransferOrder_Id);

                /* VALIDATE PRODUCTS EXIST */
                switch (validateProduct.Item1)
                {
                    // The lookup returns a code, a message and a product. A serial that is not
                    // found, or one already in a transfer order, is refused with the lookup's own
                    // message. Every other code, including the remaining error codes of the enum,
                    // falls to default and uses the product in Item3.
                    case (int)ReturnTypeWhenSearchingSerialNumber.Error_NotFoundSerial:
                        return Json(new { result = false, msg = validateProduct.Item2 }, JsonRequestBehavior.AllowGet);
                    case (int)ReturnTypeWhenSearchingSerialNumber.FoundInTransferOrder:
                        return Json(new { result = false, msg = validateProduct.Item2 }, JsonRequestBehavior.AllowGet);
                    default:
                        var product = validateProduct.Item3;

                        /*VALIDATE STOCK VELVONO*/
                        var validateStock = await _productsFramework.ValidateStockVelvoNo(product.Id, 1);
                        // The stock check must pass before anything is written; when it fails, no
                        // line is created and a failed result is returned.
                        if (validateStock == true)
                        {
                            var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                            var viewModel = new LZOrderDetails_ViewModel();
                            var transferOrderDetails = new OrderTransferDetails();

                            /* PROPERTIES */
                            viewModel.Qty = 1;
                            viewModel.Employee_Id = employee.Id;
                            viewModel.Product_Id = product.Id;
                            // With no target order (id 0), the line starts as Pending and its
                            // order id stays 0; with a target order, it starts as Accepted.
                            // Example: transferOrder_Id 0 gives status 1 and order 0, and
                            // transferOrder_Id 12 gives status 2 and order 12.
                            viewModel.OrderDetailsStatus_Id = (transferOrder_Id == 0 ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted);
                            viewModel.LZTransferOrder_Id = (transferOrder_Id == 0 ? 0 : transferOrder_Id);
                            viewModel.OrderType_Id = (int)OrderDetailsType.Transfer;
                            viewModel.IsVerified = false;
                            // Copies the prepared values onto the new entity. The related records
                            // are set as fresh objects that carry only their Id.
                            viewModelLZOrderDetailsCreateUpdate(transferOrderDetails, viewModel);

                            /* CREATE BODY ORDER TRANSFER PRODUCT */
                            await _orderTransferDetails.Create(transferOrderDetails);

                            return Json(new { result = true, msg = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                        }
                        else
                        {
                            return Json(new { result = false, msg = "Stock por debajo de la cantidad.", keepOpen = JsonRequestBehavior.DenyGet });
                        }
                }
            }
            catch (Exception ex)
            {
                // The client gets only the exception message; the source and stack trace go to the
                // log file alone.
                _Logger.LogTexto($"LZTransferOrderDetailsController : InsertData => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new
                {
                    result = false,
                    msg = ex.Message,
                    keepOpen = JsonRequestBehavior.DenyGet
                });
            }
        }

        /// <summary>
        /// Opens the add-item dialog. It first clears any part list left in Session, so parts
        /// entered in an earlier dialog are not saved with this product. It then passes the order
        /// ids and the condition choices to the partial view, with Id as the value and Name as the
        /// text.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> AddTransferItem(int transferOrder_Id, int fromTransferOrder_Id)
        {
            Session["ListItemParts"] = null;
            ViewBag.LZTransferOrder_Id = (transferOrder_Id == 0 ? 0 : transferOrder_Id);
            ViewBag.LZFromTransferOrder_Id = (fromTransferOrder_Id == 0 ? 0 : fromTransferOrder_Id);
            ViewBag.OrderType = (int)OrderDetailsType.Transfer;
            ViewBag.productConditions = new SelectList(await _productConditionsFramework.GetList(), "Id", "Name");
            return PartialView("_AddTransferItem");
        }

        /// <summary>
        /// Handles the add-item form. Unlike InsertData, it also writes the form's values onto the
        /// product itself and may replace the product's parts before it creates the line.
        /// </summary>
        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddTransferItem(LZOrderDetails_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Parts collected for this product in earlier requests of the dialog; null
                    // means no list was stored since the GET cleared it.
                    var listProductPartsSession = (List<ItemParts>)Session["ListItemParts"];

                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    /* FIND PRODUCT BY BARCODE */
                    var validateProduct = await _productsFramework.FindSearialInOrderDetails(viewModel.Serial, 5, viewModel.LZFromTransferOrder_Id);

                    /* VALIDATE PRODUCTS EXIST */
                    switch (validateProduct.Item1)
                    {
                        case (int)ReturnTypeWhenSearchingSerialNumber.Error_NotFoundSerial:
                            return Json(new { result = false, msg = validateProduct.Item2 }, JsonRequestBehavior.AllowGet);
                        case (int)ReturnTypeWhenSearchingSerialNumber.FoundInTransferOrder:
                            return Json(new { result = false, msg = validateProduct.Item2 }, JsonRequestBehavior.AllowGet);
                        default:
                            var product = validateProduct.Item3;
                            var validateStock = await _productsFramework.ValidateStockVelvoNo(product.Id, 1);
                            if (validateStock == true)
                            {
                                // Overwrites the loaded product with the form values and fixed
                                // defaults, and saves it before the order line is created.
                                viewModelProductCreate(product, viewModel);

                                await _productsFramework.Edit(product);

                                // Parts are replaced only when a session list exists. Null keeps
                                // the stored parts as they are, while an empty list deletes them
                                // all and adds none. RemoveRange runs before CreateList so that
                                // the old parts are gone before the new ones are added.
                                if (listProductPartsSession != null)
                                {
                                    await _productPartFramework.RemoveRange(product.Id);
                                    var listProductParts = viewModelProducPart(listProductPartsSession, product.Id);
                                    await _productPartFramework.CreateList(listProductParts, product.Id);
                                }

                                var orderTransferDetails = new OrderTransferDetails();

                                /* PROPERTIES */
                                viewModel.Qty = 1;
                                viewModel.Employee_Id = employee.Id;
                                viewModel.Product_Id = product.Id;
                                // The target order id comes from the posted form here: 0 gives
                                // Pending, and any other id gives Accepted.
                                viewModel.OrderDetailsStatus_Id = (viewModel.LZTransferOrder_Id == 0 ? (int)StatusOrderDetails.Pending : (int)StatusOrderDetails.Accepted);
                                viewModel.OrderType_Id = (int)OrderDetailsType.Transfer;
                                viewModel.IsVerified = false;
                                viewModel.Register = DateTime.Now;
                                viewModelLZOrderDetailsCreateUpdate(orderTransferDetails, viewModel);

                                /* CREATE TRANSFER ORDER */
                                await _orderTransferDetails.Create(orderTransferDetails);
                                // The list is cleared only after a successful create. On an early
                                // return or an exception it stays in Session, so a retry in the
                                // same dialog still has the parts.
                                Session["ListItemParts"] = null;

                                return Json(new { result = true, msg = "Producto añadido correctamente.", JsonRequestBehavior.AllowGet });
                            }
                            else
                            {
                                return Json(new { result = false, msg = "Stock por debajo de la cantidad.", keepOpen = JsonRequestBehavior.DenyGet });
                            }
                    }
                }
                else
                {
                    // Returned when model validation fails; in that case nothing is looked up or
                    // written.
                    return Json(new { result = false, msg = "Asegúrese de completar los datos.", keepOpen = JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto($"OrderTransferDetailsController : AddTransferItem => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { result = false, msg = ex.Message, keepOpen = JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Loads the stored line and shows the edit dialog, prefilled from its product. It first
        /// clears the session part list, as the add dialog does. A line with no order gets order id
        /// 0.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> EditTransferItem(int id)
        {
            Session["ListItemParts"] = null;
            var item = await _orderTransferDetails.Details(id);
            ViewBag.OrderType = (int)OrderDetailsType.Transfer;
            ViewBag.orderType_Id = item.OrderType.Id;
            ViewBag.LZTransferOrder_Id = (item.OrderTransfer == null ? 0 : item.OrderTransfer.Id);
            ViewBag.productConditions = new SelectList(await _productConditionsFramework.GetList(), "Id", "Name");
            return PartialView("_EditTransferItem", viewModelOrderDetails(item));
        }

        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditTransferItem(LZOrderDetails_ViewModel viewModel)
        {
            // Saves an edited line. The product is found by the submitted serial through a plain
            // barcode search, with no order lookup and no stock check, and is then updated the
            // same way AddTransferItem updates it.
            try
            {
                if (ModelState.IsValid)
                {
                    var listProductPartsSession = (List<ItemParts>)Session["ListItemParts"];

                    var orderTransferDetails = await _orderTransferDetails.Details(viewModel.LZOrderDetails_Id);

                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    var product = await _productsFramework.SearchByBarcode(viewModel.Serial);

                    viewModelProductCreate(product, viewModel);

                    await _productsFramework.Edit(product);

                    if (listProductPartsSession != null)
                    {
                        await _productPartFramework.RemoveRange(product.Id);
                        var listProductParts = viewModelProducPart(listProductPartsSession, product.Id);
                        await _productPartFramework.CreateList(listProductParts, product.Id);
                    }

                    // Quantity, verification flag, status and type are kept from the stored line.
                    // Only the employee (set to the current user), the product and the form values
                    // change. The order id comes from the form, because the mapper rebuilds
                    // OrderTransfer from viewModel.LZTransferOrder_Id.
                    viewModel.Qty = orderTransferDetails.Qty;
                    viewModel.IsVerified = orderTransferDetails.IsVerified;
                    viewModel.Employee_Id = employee.Id;
                    viewModel.Product_Id = product.Id;
                    viewModel.OrderDetailsStatus_Id = orderTransferDetails.OrderDetailsStatus.Id;
                    viewModel.OrderType_Id = orderTransferDetails.OrderType.Id;
                    // The mapper writes onto the entity loaded above, and EditItem then saves that
                    // same object.
                    viewModelLZOrderDetailsCreateUpdate(orderTransferDetails, viewModel);

                    await _orderTransferDetails.EditItem(orderTransferDetails);
                    Session["ListItemParts"] = null;
                    return Json(new { result = true, msg = "Producto actualizado correctamente." });
                }
                else
                {
                    return Json(new { result = false, msg = "Asegúrese de completar los datos.", keepOpen = JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto($"OrderTransferDetailsController : EditTransferItem => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { result = false, msg = ex.Message, keepOpen = JsonRequestBehavior.DenyGet });
            }
        }

        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> DeleteTransferItem(int id)
        {
            try
            {
                // Deletes the line by its id; any failure is logged and sent back with result
                // false.
                await _orderTransferDetails.DeleteItem(id);
                return Json(new { result = true, msg = "Producto eliminado de la tabla correctamente." });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto($"LZTransferOrderDetails : DeleteTransferItem => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { result = false, msg = ex.Message, keepOpen = JsonRequestBehavior.DenyGet });
            }
        }

        /* VIEW MODELS */
        #region // VIEW MODELS

        private LZOrderDetails_ViewModel viewModelOrderDetails(OrderTransferDetails orderTransferDetails)
        {
            // Fills the edit form from the line's product. A missing prefix gives Id 0 and an
            // empty description, and a missing condition gives Id 0. Notes are read from the
            // product's Notes_VelvoNo, which the save path writes back from the same form field.
            LZOrderDetails_ViewModel viewModel = new LZOrderDetails_ViewModel
            {
                LZOrderDetails_Id = orderTransferDetails.Id,
                Serial = orderTransferDetails.Product.BarCode,
                Prefix_Id = (orderTransferDetails.Product.Prefix == null ? 0 : orderTransferDetails.Product.Prefix.Id),
                PrefixDescrion = (orderTransferDetails.Product.Prefix == null ? "" : orderTransferDetails.Product.Prefix.Description),
                ProductConditions_Id = (orderTransferDetails.Product.ProductConditions == null ? 0 : orderTransferDetails.Product.ProductConditions.Id),
                Meter = orderTransferDetails.Product.Meter,
                Accesories = orderTransferDetails.Product.Accesories,
                Notes = orderTransferDetails.Product.Notes_VelvoNo
            };
            return viewModel;
        }

        private void viewModelProductCreate(Product product, LZOrderDetails_ViewModel viewModel)
        {
            // The serial becomes both BarCode and Item. Stock, balance and price fields are reset
            // to 0 and the text fields are emptied on every save through this method.
            product.BarCode = viewModel.Serial;
            product.Item = viewModel.Serial;
            product.Description = "";

            product.BeginningBalance = 0;
            product.LevelStock = 0;
            product.LowBalance = 0;
            product.Price = 0;
            product.AveragePrice = 0;

            product.Discontinue = false;
            product.Comments = "";
            product.Notes = "";
            product.UsedIn = "";
            product.TargetStockLevel = 0;
            product.Enable = true;
            product.UrlImage = null;
            product.Meter = viewModel.Meter;
            product.Accesories = viewModel.Accesories;
            product.Notes_VelvoNo = viewModel.Notes;
            // Category and manufacturer become new objects that keep only the loaded Id, or 0 when
            // none was loaded. Prefix and condition take the form's choices, and a null choice
            // becomes Id 0.
            product.Category = new Category { Id = (product.Category == null ? 0 : product.Category.Id) };
            product.Manufacturer = new Manufacturer { Id = (product.Manufacturer == null ? 0 : product.Manufacturer.Id) };
            product.Prefix = new Prefix { Id = viewModel.Prefix_Id.GetValueOrDefault() };
            product.ProductConditions = new ProductConditions { Id = viewModel.ProductConditions_Id.GetValueOrDefault() };
        }

        private List<ProductWarehouse> viewModelProductWarehouseMapper(int product_Id)
        {
            var productWarehouses = new List<ProductWarehouse>();
            for (int i = 1; i <= 3; i++)
            {
                productWarehouses.Add(new ProductWarehouse
                {
                    Product = new Product { Id = product_Id },
                    Warehouse = new Warehouse { Id = i },
                    Qty = (i == 2 ? 1 : 0),
                    SubLocation = ""
                });
            }
            return productWarehouses;
        }

        private List<ProductPart> viewModelProducPart(List<ItemParts> viewModel, int product_Id)
        {
            // Builds one ProductPart for each session entry, stamped with the current time and
            // linked to the product by Id only. An empty session list gives an empty result.
            var list = new List<ProductPart>();
            foreach (var item in viewModel)
            {
                list.Add(new ProductPart
                {
                    Name = item.NamePart,
                    Description = item.DescriptionPart,
                    Register = DateTime.Now,
                    Product = new Product
                    {
                        Id = product_Id
                    },
                });
            }
            return list.ToList();
        }

        private void viewModelLZOrderDetailsCreateUpdate(OrderTransferDetails orderTransferDetails, LZOrderDetails_ViewModel viewModel)
        {
            // Each linked record (order, employee, product, status, type) is a new object that
            // holds only its Id; no other field of those records is set here. Notes is the same
            // form value that is also stored on the product.
            orderTransferDetails.Qty = viewModel.Qty;
            orderTransferDetails.Notes = viewModel.Notes;
            orderTransferDetails.IsVerified = viewModel.IsVerified;
            orderTransferDetails.OrderTransfer = new OrderTransfer { Id = viewModel.LZTransferOrder_Id };
            orderTransferDetails.Employee = new Employee { Id = viewModel.Employee_Id };
            orderTransferDetails.Product = new Product { Id = viewModel.Product_Id };
            orderTransferDetails.OrderDetailsStatus = new OrderDetailsStatus { Id = viewModel.OrderDetailsStatus_Id };
            orderTransferDetails.OrderType = new OrderType { Id = viewModel.OrderType_Id };
        }

        #endregion

        /* VARIABLES */
        #region // VARIABLES
        private enum StatusOrderDetails
        {
            /// <summary>
            /// Line statuses; this controller assigns only Pending and Accepted.
            /// </summary>
            Pending = 1,
            Accepted = 2,
            Canceled = 3,
            Removed = 4
        }

        private enum StatusOrder
        {
            Pending = 1,
            Shipped = 2,
            Canceled = 3,
            Expired = 4,
            Confirmed = 5,
            Exception = 6,
            InTransit = 7,
            Delivered = 8
        }

        private enum OrderDetailsType
        {
            /// <summary>
            /// Order kinds; this controller uses only Transfer, both as the line's type and as the
            /// view's OrderType.
            /// </summary>
            OrderIn = 1,
            OrderOut = 2,
            EntryCopier = 3,
            ShippingCopiers = 4,
            Transfer = 5
        }

        private enum ReturnTypeWhenSearchingSerialNumber
        {
            /// <summary>
            /// Outcome codes of the serial lookup. Here only Error_NotFoundSerial and
            /// FoundInTransferOrder stop an insert; every other value lets it go on.
            /// </summary>
            Error_NotFoundSerial = 1,
            Error_SerialAlreadyExist = 2,
            Error_OrderTypeNotValid = 3,
            NotFoundInOrderDetails = 4,
            FoundInEntryOrder = 5,
            FoundInShippingOrder = 6,
            FoundInTransferOrder = 7
        }
        #endregion
    }
}
