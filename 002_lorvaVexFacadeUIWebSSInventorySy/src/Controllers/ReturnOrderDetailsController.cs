/*
 * Serves the JSON endpoints and partial views for the detail lines of a return order, and for the
 * receipts recorded against each line. The two DataTables actions share one pipeline: load rows,
 * filter them by the search text, sort them with SortDataTable, then slice out a page.
 * InsertProductList builds detail lines from a confirmed shipping order. AddReceipt records a
 * received quantity and then raises the line's received amount, and CancelReceipt reverses both
 * steps. Every action reaches storage through framework objects that each controller instance
 * creates for itself, and some failures are written to one log file.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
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
    public class ReturnOrderDetailsController : Controller
    {
        /// <summary>
        /// Written to only from the catch blocks of DeleteItemTable, AddReceipt and CancelReceipt.
        /// </summary>
        private readonly Logger _Logger;
        /// <summary>
        /// Orders already-filtered rows by the column and direction carried in the DataTables
        /// request.
        /// </summary>
        private readonly SortDataTable _sortDataTable;
        private readonly Employee_Framework _employeeFramework;
        private readonly Products_Framework _productsFramework;
        private readonly OrderOut_Framework _shippingOrderFramework;
        private readonly ReturnOrder_Framework _returnOrderFramework;
        private readonly ReturnOrderReceipts_Framework _receiptsFramework;
        private readonly BoxConditions_Framework _boxConditionsFramework;
        private readonly ReturnOrderDetails_Framework _returnOrderDetailsFramework;

        /// <summary>
        /// Each controller instance builds its own framework objects, so no state is shared between
        /// requests through these fields.
        /// </summary>
        public ReturnOrderDetailsController()
        {
            _sortDataTable = new SortDataTable();
            _employeeFramework = new Employee_Framework();
            _productsFramework = new Products_Framework();
            _boxConditionsFramework = new BoxConditions_Framework();
            _shippingOrderFramework = new OrderOut_Framework();
            _receiptsFramework = new ReturnOrderReceipts_Framework();
            _returnOrderDetailsFramework = new ReturnOrderDetails_Framework();
            _returnOrderFramework = new ReturnOrder_Framework();
            // LOGGER
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        /// <summary>
        /// Search is a case-insensitive substring match across Barcode, Item, Description and
        /// Notes. A null field is treated as an empty string, so it matches only when the search
        /// text is empty. An empty search keeps every row, because every string contains the empty
        /// string. For example, "ab" matches a Barcode of "XAB1".
        /// </summary>
        public async Task<JsonResult> ListItemsPendientes(IDataTablesRequest request, int? orderIn_Id)
        {
            // OBTENER DATOS DE LA TABLA
            var data = await _returnOrderDetailsFramework.ListItemsPendingOrderReturn(User.Identity.GetUserId(), orderIn_Id);

            // FILTRADO (FILTER BY) NO EXISTENCIA DE NULLS
            var filteredData = data.Where(_item =>
                (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            // ORDER BY
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);

            // PAGINATION
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The total count is taken before filtering and the filtered count after it, so the
            // grid can show "filtered from" figures. With 50 rows, 12 matches, Start 10 and Length
            // 10, the page holds matches 11 and 12 and the counts sent are 50 and 12.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows the same filter, sort and page steps as ListItemsPendientes. QtyReceived is
        /// matched through its string form, so a search of "5" also matches 15 or 50.
        /// </summary>
        public async Task<JsonResult> GetListReceipts(IDataTablesRequest request, int detailsId)
        {
            // OBTENER DATOS DE LA TABLA
            var data = await _receiptsFramework.GetListReceipts(detailsId);

            // FILTRADO (FILTER BY)
            var filteredData = data.Where(x =>
                (x.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (x.Receipt ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                x.QtyReceived.ToString().Contains(request.Search.Value.ToLower()) ||
                (x.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (x.Conditions ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (x.Status ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            // ORDER BY
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);

            // PAGINATION
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The checks run in a fixed order: the shipping order must exist, its status Id must be 5,
        /// and every product id must be valid. Only then is one detail line built per product id
        /// and all of them inserted in one range call.
        /// </summary>
        public async Task<JsonResult> InsertProductList(List<int> productList, int orderId, int shippingOrderId)
        {
            try
            {
                if (await _shippingOrderFramework.Details(shippingOrderId) == null)
                    return Json(new { success = false, error = "Orden de envío no encontrada." }, JsonRequestBehavior.AllowGet);

                // This fetches the order again; the null check above guarantees OrderStatus is
                // read from an existing order.
                if ((await _shippingOrderFramework.Details(shippingOrderId)).OrderStatus.Id != 5)
                    return Json(new { success = false, error = "Pedido de envío no confirmado." }, JsonRequestBehavior.AllowGet);

                if (!await _productsFramework.ValidateProductsByListId(productList))
                    return Json(new { success = false, error = "Uno o más productos en la lista no son válidos." }, JsonRequestBehavior.AllowGet);


                // The employee found for the signed-in Identity user is stamped on every new line.
                var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                var shippingOrder = await _shippingOrderFramework.Details(shippingOrderId);

                // RequestedAmount is the AmountSent of the first shipping line for that product
                // whose status Id is neither 3 nor 4, and a null AmountSent becomes 0. An orderId
                // of 0 gives status 1 and any other orderId gives status 2. ReturnOrder.Id always
                // ends up equal to orderId, and BoxConditions starts at Id 0.
                List<ReturnOrderDetails> orderDetails = productList.Select(item => new ReturnOrderDetails()
                {
                    RequestedAmount = shippingOrder.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4).Where(x => x.Product.Id == item).FirstOrDefault().AmountSent.GetValueOrDefault(),
                    InvoiceNumber = shippingOrder.InvoiceNumber,
                    IsAnExternalProduct = false,
                    IsVerified = false,
                    Employee = new Employee { Id = employee.Id },
                    BoxConditions = new BoxConditions { Id = 0 },
                    Product = new Product { Id = item },
                    ReturnOrder = new ReturnOrder { Id = orderId == 0 ? 0 : orderId },
                    OrderDetailsStatus = new OrderDetailsStatus { Id = orderId == 0 ? 1 : 2 },
                }).ToList();

                // INSERTAR ELEMENTOS SELECCIONADOS
                await _returnOrderDetailsFramework.AddRangeItems(orderDetails);

                return Json(new { success = true, message = "Artículos añadidos correctamente." }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Any exception from the lookups or the insert ends here with a generic message
                // and success set to false.
                return Json(new { success = false, error = "Hubo un problema al agregar los elementos seleccionados." }, JsonRequestBehavior.AllowGet);
            }
        }

        // GET: ReturnOrderDetails
        public ActionResult Index()
        {
            return View();
        }

        // Vista editar elemento en tabla
        public async Task<ActionResult> EditItem(int id)
        {
            // Loads the line and fills the box-conditions dropdown, which posts Id and shows Name,
            // for the edit partial.
            var orderDetails = await _returnOrderDetailsFramework.Details(id);

            ViewBag.boxConditions = new SelectList(await _boxConditionsFramework.GetList(), "Id", "Name");
            return PartialView("_EditItem", viewModelReturnOrderDetails(orderDetails));
        }

        // Método para eliminar un elemento de la tabla
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> DeleteItemTable(int id)
        {
            // The line is loaded first so that a missing id returns a failure message instead of
            // reaching DeleteItem.
            try
            {
                var details = await _returnOrderDetailsFramework.Details(id);
                if (details != null)
                {
                    await _returnOrderDetailsFramework.DeleteItem(id);
                    return Json(new { success = true, message = "Producto eliminado de la tabla correctamente." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { success = false, message = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // The message, source and stack trace are joined into one text entry in Log.txt.
                _Logger.LogTexto("ReturnOrderDetailsController : DeleteItemTable => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, error = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        // También acciones GET.
        [HttpGet]
        public async Task<JsonResult> GetUpdateProduct(int detailsId)
        {
            // Returns only the requested and received amounts, so the client can refresh a row's
            // figures without reloading the grid.
            var details = await _returnOrderDetailsFramework.Details(detailsId);

            if (details != null)
                return Json(new { success = true, amount = new { requested = details.RequestedAmount, received = details.ReceivedAmount } }, JsonRequestBehavior.AllowGet);

            return Json(new { success = false, error = "Asegúrese de completar los datos." }, JsonRequestBehavior.AllowGet);
        }

        // Método usado para agregar un recibo del producto a una orden de devolución.
        public async Task<ActionResult> AddReceipt(int detailsId)
        {
            // A missing line returns JSON rather than the partial view. Otherwise the line id
            // travels to the form through ViewBag.Details_Id, along with the box-conditions list.
            var details = await _returnOrderDetailsFramework.Details(detailsId);
            if (details == null)
                return Json(new { success = false, message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);

            ViewBag.Details_Id = detailsId;
            ViewBag.boxConditions = new SelectList(await _boxConditionsFramework.GetList(), "Id", "Name");
            return PartialView("_AddReceipt");
        }

        // Método usado para agregar un recibo del producto a una orden de devolución.
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddReceipt(ReturnOrderReceipts_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var purchaseOrderDetails = await _returnOrderDetailsFramework.Details(viewModel.ReturnOrderDetails_Id);

                    // VALIDAR QUE SE ME CANTIDAD A RECIBIR NO SEA MAYOR AL SOLICITADO
                    if (viewModel.QtyReceived > purchaseOrderDetails.RequestedAmount)
                        return Json(new { success = false, error = "La cantidad introducida es mayor que la cantidad solicitada." }, JsonRequestBehavior.DenyGet);

                    // OBTENER TODOS LOS RECIBOS DE SERVICIO APLICADOS
                    var receipts = await _receiptsFramework.GetListReceipts(viewModel.ReturnOrderDetails_Id);

                    // SUMAR TOTAL DE ELEMENTOS YA RECIBIDOS
                    var totalReceipt = receipts.Where(x => x.Status == "Accepted").Sum(x => x.QtyReceived);

                    // Receipts with any status other than "Accepted" are left out of the sum. With
                    // a requested amount of 10 and accepted receipts of 4 and 3, a new quantity of
                    // 4 gives 11 and is rejected, while 3 gives 10 and is allowed.
                    if (totalReceipt + viewModel.QtyReceived > purchaseOrderDetails.RequestedAmount)
                        return Json(new { success = false, error = "La cantidad introducida es mayor que la cantidad solicitada." }, JsonRequestBehavior.DenyGet);

                    var returnOrderReceipts = new ReturnOrderReceipts();

                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    // A new receipt always starts with ReceiptStatus Id 1.
                    viewModel.ReceiptStatus_Id = 1;
                    viewModel.Employee_Id = employee.Id;
                    // TotalReceived is the running total including this receipt. Both branches
                    // give the same number (0 + q = q), so 7 accepted plus 3 new stores 10.
                    viewModel.TotalReceived = totalReceipt == 0 ? viewModel.QtyReceived : totalReceipt + viewModel.QtyReceived;
                    viewModel.Date = DateTime.Now;

                    // MODELO DE VISTA PARA LA CREACIÓN DE UN RECIBO
                    viewModelReturnOrderReceiptCreateEdit(returnOrderReceipts, viewModel);

                    // AGREGAR REGISTRO DE RECIBO
                    await _receiptsFramework.Create(returnOrderReceipts);
                    // ACTUALIZAR CANTIDAD RECIBIDA DEL ELEMENTO
                    await _returnOrderDetailsFramework.AddQtyToItemDetails(viewModel.ReturnOrderDetails_Id, viewModel.QtyReceived);

                    // Reached only after the receipt is created and the line's received amount has
                    // been raised by QtyReceived, in that order.
                    return Json(new { success = true, message = "Su recibo ha sido aplicado correctamente." }, JsonRequestBehavior.AllowGet);
                }

                // MODELSTATE NO SON VALIDOS
                return Json(new { success = false, error = "Asegúrese de completar los datos." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // As in DeleteItemTable, the exception text is logged and its message is also
                // returned to the client.
                _Logger.LogTexto("ReturnOrderDetailsController : AddReceipt => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, error = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        // Administrar los recibos de un producto en específico
        public async Task<ActionResult> ManageReceipts(int detailsId)
        {
            // Maps the line into the same view model the edit partial uses, and feeds it to the
            // receipts-management partial.
            var details = await _returnOrderDetailsFramework.Details(detailsId);
            if (details == null)
                return null;

            return PartialView("_ManageReceipts", viewModelReturnOrderDetails(details));
        }

        // Cancelar un recibo de un producto
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CancelReceipt(int paymentId)
        {
            // paymentId is used as the receipt id. The receipt is loaded before the try block, so
            // a missing id returns a message without any cancel attempt.
            var details = await _receiptsFramework.Details(paymentId);
            if (details == null)
                return Json(new { success = false, message = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);

            try
            {
                //Metodo para cancelar un recibo de servicio
                var isCanceled = await _receiptsFramework.CancelReceipt(details.Id);
                // The received amount is reduced only when CancelReceipt reports true. A false
                // result leaves the amounts untouched and returns a failure message.
                if (isCanceled)
                {
                    //Actualizar una cantidad recibida cuando se cancela un recibo de servicio
                    await _returnOrderDetailsFramework.RemoveQtyToItemDetails(details.ReturnOrderDetails.Id, details.QtyReceived);
                    // The new received figure is computed from the receipt's detail line as it was
                    // loaded, not read back after the update. A line showing 10 received, with a
                    // cancelled receipt of 4, reports 6.
                    return Json(new
                    {
                        success = true,
                        message = "El recibo ha sido cancelado correctamente.",
                        amount = new
                        {
                            requested = details.ReturnOrderDetails.RequestedAmount,
                            received = details.ReturnOrderDetails.ReceivedAmount - details.QtyReceived
                        }
                    }, JsonRequestBehavior.AllowGet);
                }

                return Json(new { success = false, error = "Hubo un problema al procesar la solicitud. Inténtalo de nuevo." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // The log entry names ReturnOrderReceiptController even though it comes from this
                // class.
                _Logger.LogTexto("ReturnOrderReceiptController : CancelReceipt => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, error = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        // Method : ViewModel
        private void viewModelReturnOrderReceiptCreateEdit(ReturnOrderReceipts returnOrderReceipts, ReturnOrderReceipts_ViewModel viewModel)
        {
            // Copies scalar fields directly. Employee, status, detail line and box condition are
            // set as new objects that carry only an Id, so the receipt points at existing rows by
            // key.
            returnOrderReceipts.Date = viewModel.Date;
            returnOrderReceipts.QtyReceived = viewModel.QtyReceived;
            returnOrderReceipts.Receipt = viewModel.Receipt;
            returnOrderReceipts.TotalReceived = viewModel.TotalReceived;
            returnOrderReceipts.Notes = viewModel.Notes;
            returnOrderReceipts.Employee = new Employee { Id = viewModel.Employee_Id };
            returnOrderReceipts.ReceiptStatus = new ReceiptStatus { Id = viewModel.ReceiptStatus_Id };
            returnOrderReceipts.ReturnOrderDetails = new ReturnOrderDetails { Id = viewModel.ReturnOrderDetails_Id };
            returnOrderReceipts.BoxConditions = new BoxConditions { Id = viewModel.BoxConditions_Id };
        }
        /// <summary>
        /// Flattens a detail entity for the edit and manage partials. Product_Id and
        /// BoxConditions_Id fall back to 0 when the matching reference is null.
        /// </summary>
        private ReturnOrderDetails_ViewModel viewModelReturnOrderDetails(ReturnOrderDetails orderDetails)
        {
            var viewModel = new ReturnOrderDetails_ViewModel
            {
                ReturOderDetails_Id = orderDetails.Id,
                Product_Id = orderDetails.Product == null ? 0 : orderDetails.Product.Id,
                Item = orderDetails.Product.Item,
                Description = orderDetails.Product.Description,
                RequestedAmount = orderDetails.RequestedAmount,
                ReceivedAmount = orderDetails.ReceivedAmount,
                Notes = orderDetails.Notes,
                IsVerified = orderDetails.IsVerified,
                BoxConditions_Id = orderDetails.BoxConditions == null ? 0 : orderDetails.BoxConditions.Id,
            };

            return viewModel;
        }
    }
}
