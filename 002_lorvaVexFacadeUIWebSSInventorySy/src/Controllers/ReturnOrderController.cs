/*
 * Serves the return-order screens of an ASP.NET MVC inventory site. It feeds a server-side
 * DataTables grid, finds a shipping order by invoice number so its items can be picked, and
 * creates and edits return orders from a ReturnOrder_ViewModel. It also moves orders through
 * confirm, accept, manage, close, cancel and refund actions. The per-order actions first load the
 * order through _returnOrderFramework.Details and give up when it is null. The POST actions answer
 * with a Response JSON holding a success flag and a message, and exceptions are written to
 * ~/Logs/Log.txt.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Web.Mvc;
using DataTables.AspNet.Core;
using GS1Mx.Framework.Generic;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Microsoft.AspNet.Identity;
using System.Linq;
using DataTables.AspNet.Mvc5;
using lorvaVex.Facade.UI.Web.SS.Models.Common;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    public class ReturnOrderController : Controller
    {
        /// <summary>
        /// Shared by every catch block; it holds the physical log path worked out once in the
        /// constructor.
        /// </summary>
        private readonly Logger _Logger;
        private readonly BarcodeOrder _barcodeOrder;
        private readonly SortDataTable _sortDataTable;
        private readonly Employee_Framework _employeeFramework;
        private readonly Products_Framework _productsFramework;
        private readonly Deliver_Framework _deliverFramework;
        private readonly SalesChannel_Framework _salesChannelFramework;
        private readonly OrderOut_Framework _orderOutFramework;
        private readonly ReturnOrder_Framework _returnOrderFramework;
        private readonly ReturnOrderDetails_Framework _returnOrderDetailsFramework;

        /// <summary>
        /// Builds each collaborator directly with new, so every controller instance works with its
        /// own set of framework objects and there is no injection point.
        /// </summary>
        public ReturnOrderController()
        {
            _barcodeOrder = new BarcodeOrder();
            _sortDataTable = new SortDataTable();
            _employeeFramework = new Employee_Framework();
            _orderOutFramework = new OrderOut_Framework();
            _productsFramework = new Products_Framework();
            _salesChannelFramework = new SalesChannel_Framework();
            _returnOrderDetailsFramework = new ReturnOrderDetails_Framework();
            _returnOrderFramework = new ReturnOrder_Framework();
            _deliverFramework = new Deliver_Framework();
            // MapPath turns the app-relative path into a physical file path under the site root,
            // inside the Logs folder.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        #region Métodos

        /// <summary>
        /// Server-side DataTables endpoint. It loads every return order, optionally keeps only
        /// those whose EstimatedDate falls on dateSearch, and then applies the grid's search text.
        /// It then sorts with SortDataByColumn and cuts out the requested page.
        /// </summary>
        public async Task<JsonResult> GetListOrders(IDataTablesRequest request, string dateSearch)
        {
            var data = await _returnOrderFramework.GetListReturnOrdersDataTable();
            var dataList = data.ToList();
            // Starts as the full sequence, so an empty dateSearch leaves the date filter off.
            var dataFilterDates = data;
            if (!string.IsNullOrEmpty(dateSearch))
            {
                // Convert.ToDateTime parses with the current culture. A string it cannot read
                // throws here, and this action has no catch.
                var estimatedDate = Convert.ToDateTime(dateSearch);
                // Only the date parts are compared, so the time of day is ignored. Rows without an
                // EstimatedDate drop out whenever a date is given.
                dataFilterDates = dataFilterDates.Where(x => x.EstimatedDate.HasValue && x.EstimatedDate.Value.Date == estimatedDate.Date);
            }
            // An empty search matches every row, because Contains("") is true. Employee, Refund,
            // SalesChannel and StatusName are compared in lower case. Id, Qty and the Date text in
            // MM/dd/yyyy form are compared as written. For example, search "12" matches
            // ReturnOrder_Id 120, and "ana" matches Employee "Ana".
            var filteredData = dataFilterDates.Where(_item =>
                _item.ReturnOrder_Id.ToString().Contains(request.Search.Value)
                || (_item.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.Refund ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.SalesChannel ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || _item.Date.ToString("MM/dd/yyyy").Contains(request.Search.Value)
                || _item.Qty.ToString().Contains(request.Search.Value)
                || _item.StatusName.ToLower().Contains(request.Search.Value.ToLower()));
            // Sorting runs before Skip/Take, so the page is cut from the ordered result. With
            // Start 20 and Length 10, rows 21–30 are returned.
            var dataPage = (await _sortDataTable.SortDataByColumn(filteredData, request)).Skip(request.Start).Take(request.Length);
            // recordsTotal is the count of all orders and recordsFiltered is the count after the
            // date and search filters, so the grid can show "x of y".
            return new DataTablesJsonResult(DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Finds the shipping order for an invoice and renders its items as a partial view for
        /// picking return items. It also marks the products the session user already has pending
        /// for orderId.
        /// </summary>
        public async Task<ActionResult> SearchShippingOrder(string invoiceNumber, int orderId)
        {
            //obtenemos la orden
            var shippingOrder = await _orderOutFramework.FindInvoiceNumber(invoiceNumber);
            // AllowGet lets the JSON failure be read by the GET request that calls this action.
            if (shippingOrder == null) return Json(new Response<bool, string>(false, "El contenido no está disponible."), JsonRequestBehavior.AllowGet);

            //verificamos el estatus
            if (shippingOrder.OrderStatus.Id != 5) return Json(new Response<bool, string>(false, "La orden de envío no está confirmada."), JsonRequestBehavior.AllowGet);

            // Pending items are scoped to the logged-in user and to orderId. Create uses 0 for
            // items not yet tied to an order.
            var orderDetails = await _returnOrderDetailsFramework.ListItemsPendingOrderReturn(User.Identity.GetUserId(), orderId);
            // The product ids let the partial view show which items are already chosen.
            ViewBag.SelectedItems = orderDetails.Select(x => x.Product_Id);
            ViewBag.ReturnOrder_Id = orderId;

            // viewModelMapOrder decides which shipping-order lines and which total the partial
            // shows.
            return PartialView("_ShowSippingOrder", viewModelMapOrder(shippingOrder));
        }

        #endregion

        // GET/ReturnOrder
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Fills the carrier and sales-channel dropdowns. Values are the Id fields and the shown
        /// texts are CompanyName and Name.
        /// </summary>
        public async Task<ActionResult> Create()
        {
            ViewBag.Deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            ViewBag.SalesChannel = new SelectList(await _salesChannelFramework.ListChannels(), "Id", "Name");
            return View();
        }

        // POST/ReturnOrder/Create
        /// <summary>
        /// Registrar orden de devolución.
        /// </summary>
        /// <param name="viewModel">ReturnOrder_ViewModel</param>
        /// <returns>Json(new Response<bool, string>(true, "Orden guardada correctamente.")) o Json(new Response<bool, string>(false, mensaje), JsonRequestBehavior.DenyGet)</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(ReturnOrder_ViewModel viewModel)
        {
            // Creates a return order. The employee is taken from the session, the status starts as
            // pending, and the date gets a time of day. The order is saved, and then the user's
            // pending items are tied to it.
            try
            {
                // Invalid input goes to the DenyGet failure response below without any lookups.
                if (ModelState.IsValid)
                {
                    var returnOrder = new ReturnOrder();

                    //obtenemos el employee por el ASPNetUSerId de la sesión
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    // If no employee matches the session user, reading employee.Id throws and the
                    // catch block returns that message.
                    viewModel.Employee_Id = employee.Id;
                    viewModel.OrderStatus_Id = 1; //estatus pendiente
                    // The posted Date holds only a day, and the time of day from Register is added
                    // as ticks. Example: midnight on day D plus Register at 14:30 gives D 14:30.
                    // Register must have a value, or .Value throws into the catch.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date).AddTicks(viewModel.Register.Value.TimeOfDay.Ticks);
                    viewModel.EstimatedDate = Convert.ToDateTime(viewModel.EstimatedDate);
                    // Copies the view model into the new entity. Deliver, Employee, OrderStatus
                    // and SalesChannel become objects that carry only an Id.
                    viewModelReturnOrderCreateUpdate(returnOrder, viewModel);
                    // The next line reads returnOrder.Id, so this save has to come first for the
                    // items to get the new order's id.
                    await _returnOrderFramework.Create(returnOrder);
                    // The items the user picked before the order existed are listed under order id
                    // 0 and are then handed to AcceptedItems with the new order's Id.
                    await _returnOrderDetailsFramework.AcceptedItems(await _returnOrderDetailsFramework.ListItemsPendingOrderReturn(User.Identity.GetUserId(), 0), returnOrder.Id);
                    // Clearing ModelState keeps posted values from repopulating a later form
                    // render.
                    ModelState.Clear();
                    return Json(new Response<bool, string>(true, "Orden guardada correctamente."));
                }
                return Json(new Response<bool, string>(false, "Asegúrese de completar los datos."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // The log keeps message, source and stack trace, while the client gets only
                // ex.Message.
                _Logger.LogTexto("ReturnOrderController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string>(false, ex.Message), JsonRequestBehavior.DenyGet);
            }
        }
        // GET/ReturnOrder/Details
        public async Task<ActionResult> Details(int id)
        {
            // An unknown id sends the user back to the list instead of showing an empty page.
            var returnOrder = await _returnOrderFramework.Details(id);
            if (returnOrder == null)
            {
                return RedirectToAction("Index");
            }
            // The view embeds the barcode as a base64 image built from the order's Register value
            // and Id.
            ViewBag.Barcode = _barcodeOrder.GetBarcodeBase64(7, returnOrder.Register, returnOrder.Id);
            return View("Details", viewModelOrderDetail(returnOrder));
        }
        // GET/ReturnOrder/Print
        public async Task<ActionResult> Print(int id)
        {
            // Builds the same data as Details but renders the Print view.
            var returnOrder = await _returnOrderFramework.Details(id);
            if (returnOrder == null)
            {
                return RedirectToAction("Index");
            }
            ViewBag.Barcode = _barcodeOrder.GetBarcodeBase64(7, returnOrder.Register, returnOrder.Id);
            return View("Print", viewModelOrderDetail(returnOrder));
        }
        // GET/ReturnOrder/Edit
        public async Task<ActionResult> Edit(int id)
        {
            // Editing is refused for a missing order and for status Ids 5, 3 and 10; those cases
            // redirect to Index.
            var returnOrder = await _returnOrderFramework.Details(id);
            if (returnOrder == null ||
                (returnOrder.OrderStatus.Id == 5 ||
                 returnOrder.OrderStatus.Id == 3) ||
                 returnOrder.OrderStatus.Id == 10)
            {
                return RedirectToAction("Index");
            }
            // Same dropdown sources as Create. The view model's Deliver_Id and SalesChannel_Id let
            // the view preselect the current choices.
            ViewBag.Deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            ViewBag.SalesChannel = new SelectList(await _salesChannelFramework.ListChannels(), "Id", "Name");
            return View("Edit", viewModelOrderDetail(returnOrder));
        }

        /// <summary>
        /// Editar orden de devolución.
        /// </summary>
        /// <param name="viewModel">ReturnOrder_ViewModel: Id y campos a editar.</param>
        /// <returns>Json(new Response<bool, string>(true, "Orden guardada correctamente.")) o Json(new Response<bool, string>(false, mensaje), JsonRequestBehavior.DenyGet)</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(ReturnOrder_ViewModel viewModel)
        {
            // Updates an order by reloading the stored entity and merging the posted fields into
            // it. Employee, status and Register come from the stored order and cannot be changed
            // through the form.
            try
            {
                if (ModelState.IsValid)
                {
                    // Values the form may not change are read from this stored copy in the lines
                    // below.
                    var returnOrder = await _returnOrderFramework.Details(viewModel.ReturnOrder_Id);
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    // The original employee is kept. The session user is used only when the stored
                    // order has none.
                    viewModel.Employee_Id = returnOrder.Employee != null ? returnOrder.Employee.Id : employee.Id;
                    // When the stored order has no Deliver, Deliver_Id is forced to 0 whatever was
                    // posted. Otherwise the posted value is kept, since both inner branches give
                    // it when they are equal. Example: stored 4 and posted 6 gives 6, while no
                    // stored Deliver and posted 6 gives 0.
                    viewModel.Deliver_Id = returnOrder.Deliver != null ? viewModel.Deliver_Id == returnOrder.Deliver.Id ? returnOrder.Deliver.Id : viewModel.Deliver_Id : 0;
                    // Same rule as Deliver_Id, applied to the sales channel.
                    viewModel.SalesChannel_Id = returnOrder.SalesChannel != null ? viewModel.SalesChannel_Id == returnOrder.SalesChannel.Id ? returnOrder.SalesChannel.Id : viewModel.SalesChannel_Id : 0;
                    viewModel.OrderStatus_Id = returnOrder.OrderStatus.Id;
                    viewModel.Register = returnOrder.Register;
                    // LastUpdate also supplies the time of day used for the Date below.
                    viewModel.LastUpdate = DateTime.Now;
                    viewModel.EstimatedDate = Convert.ToDateTime(viewModel.EstimatedDate);
                    // If only the time would differ, the stored Date is kept unchanged. If the day
                    // changed, the new day gets the current time. Example: stored D1 09:00 and
                    // posted D1 stays D1 09:00, while posted D2 at 16:20 becomes D2 16:20.
                    viewModel.Date = viewModel.Date.Date != returnOrder.Date.Date ? Convert.ToDateTime(viewModel.Date).AddTicks(viewModel.LastUpdate.Value.TimeOfDay.Ticks) : returnOrder.Date;
                    // Overwrites the fields of the entity loaded above, which Edit then persists.
                    viewModelReturnOrderCreateUpdate(returnOrder, viewModel);
                    await _returnOrderFramework.Edit(returnOrder);
                    ModelState.Clear();
                    return Json(new Response<bool, string>(true, "Orden guardada correctamente."));
                }
                return Json(new Response<bool, string>(false, "Asegúrese de completar los datos."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ReturnOrderController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string>(false, ex.Message), JsonRequestBehavior.DenyGet);
            }
        }
        /// <summary>
        /// Confirms a return order unless it is missing or already has status Id 5.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ConfirmOrder(int orderId)
        {
            var returnOrder = await _returnOrderFramework.Details(orderId);
            if (returnOrder == null || returnOrder.OrderStatus.Id == 5)
            {
                return Json(new Response<bool, string, JsonRequestBehavior>(false, "El contenido no está disponible.", JsonRequestBehavior.DenyGet));
            }

            try
            {
                // The state change is done by the framework; this action only guards and reports.
                await _returnOrderFramework.ConfirmOrder(orderId);
                return Json(new Response<bool, string>(true, "Orden confirmada correctamente."));
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("OrdersInController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }
        /// <summary>
        /// Moves an order on, reported to the user as "in transit". It uses the same
        /// missing-or-status-5 guard as ConfirmOrder.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AcceptOrder(int orderId)
        {
            var returnOrder = await _returnOrderFramework.Details(orderId);
            if (returnOrder == null || returnOrder.OrderStatus.Id == 5)
            {
                return Json(new Response<bool, string, JsonRequestBehavior>(false, "El contenido no está disponible.", JsonRequestBehavior.DenyGet));
            }
            try
            {
                await _returnOrderFramework.AcceptOrder(orderId);
                return Json(new Response<bool, string>(true, "Orden en tránsito."));
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("OrdersInController : AcceptAndManageOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }
        /// <summary>
        /// Only checks that the order exists before handing it to ManageOrder; there is no status
        /// check here.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> ManageOrder(int orderId)
        {
            try
            {
                var order = await _returnOrderFramework.Details(orderId);
                if (order != null)
                {
                    await _returnOrderFramework.ManageOrder(orderId);
                    return Json(new Response<bool, string>(true, "Orden lista para trabajar."), JsonRequestBehavior.AllowGet);
                }
                return Json(new Response<bool, string>(false, "El contenido no está disponible."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }
        /// <summary>
        /// Closes an order that has refund data.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CloseOrder(int orderId)
        {
            try
            {
                var order = await _returnOrderFramework.Details(orderId);
                if (order != null)
                {
                    // The order is rejected only when Refund is empty and DateRefound is null
                    // together; either one is enough to go on.
                    if (string.IsNullOrEmpty(order.Refund) && order.DateRefound == null) return Json(new Response<bool, string>(false, "El pedido no contiene el valor de reembolso."), JsonRequestBehavior.DenyGet);

                    // Details with status Id 3 or 4 are left out, the same rule the view mappers
                    // use for shown items.
                    var details = order.ReturnOrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4);
                    if (details == null) return Json(new Response<bool, string>(false, "El pedido no contiene el valor de reembolso."), JsonRequestBehavior.DenyGet);
                    var orderDetails = details.Select(x => x.ReturnOrderReceipts.Where(o => o.ReceiptStatus.Id != 2 && (o.BoxConditions.Id >= 1 && o.BoxConditions.Id <= 4)));
                    await _returnOrderFramework.CloseOrder(orderId);
                    return Json(new Response<bool, string>(true, "Orden cerrada correctamente."), JsonRequestBehavior.AllowGet);
                }
                return Json(new Response<bool, string>(false, "El contenido no está disponible."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }
        /// <summary>
        /// Cancels the order's item rows as a group first and then the order itself.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CancelOrder(int orderId)
        {
            try
            {
                var order = await _returnOrderFramework.Details(orderId);
                if (order != null)
                {
                    //Actualizamos los productos.
                    var details = await _returnOrderDetailsFramework.GetDetailsPurchaseOrder(orderId);
                    // When no details come back, item cancellation is skipped and the order is
                    // still cancelled.
                    if (details != null)
                    {
                        await _returnOrderDetailsFramework.CancelRangeItems(details.ToList());
                    }
                    await _returnOrderFramework.CancelOrder(orderId);
                    return Json(new Response<bool, string>(true, "Pedido cancelado correctamente."), JsonRequestBehavior.AllowGet);
                }
                return Json(new Response<bool, string>(false, "El contenido no está disponible."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : CancelOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }
        /// <summary>
        /// Only checks that the order exists before calling the framework's RefundOrder.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> RefundOrder(int orderId)
        {
            try
            {
                var order = await _returnOrderFramework.Details(orderId);
                if (order != null)
                {
                    await _returnOrderFramework.RefundOrder(orderId);
                    return Json(new Response<bool, string>(true, "Orden en reembolso correctamente."), JsonRequestBehavior.AllowGet);
                }
                return Json(new Response<bool, string>(false, "El contenido no está disponible."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : RefundOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }
        /// <summary>
        /// Records a refund value for an order. Both a found order and a non-empty refund are
        /// required, and otherwise the generic "not available" message is returned.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> SetRefundOrder(int orderId, string refund)
        {
            try
            {
                var order = await _returnOrderFramework.Details(orderId);
                if (order != null && !string.IsNullOrEmpty(refund))
                {
                    // Refund and DateRefound are set on the loaded entity, and the refund text is
                    // also passed to the two-argument RefundOrder overload.
                    order.Refund = refund;
                    order.DateRefound = DateTime.Now;

                    await _returnOrderFramework.RefundOrder(order.Id, refund);
                    return Json(new Response<bool, string>(true, "Reembolso establecido correctamente."), JsonRequestBehavior.AllowGet);
                }
                return Json(new Response<bool, string>(false, "El contenido no está disponible."), JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : RefundOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new Response<bool, string, JsonRequestBehavior>(false, ex.Message, JsonRequestBehavior.DenyGet));
            }
        }

        #region Utils
        /// <summary>
        /// Parsear OrderOut a viewmodel
        /// </summary>
        /// <param name="orderOut"></param>
        private OrderOut_ViewModel viewModelMapOrder(OrderOut orderOut)
        {
            // Total is the sum of SalePrice × AmountSent over all lines. BoxQuantity defaults to
            // 0, and a missing Deliver or OrderStatus shows as "---" or 0. Employee must be
            // present, because its names are read without a check.
            var viewModel = new OrderOut_ViewModel
            {
                OrderOut_Id = orderOut.Id,
                Date = orderOut.Date,
                TrackingNumber = orderOut.TrackingNumber,
                PONumber = orderOut.PONumber,
                InvoiceNumber = orderOut.InvoiceNumber,
                BoxQuantity = orderOut.BoxQuantity ?? 0,
                Notes = orderOut.Notes,
                Register = orderOut.SystemFields.CreationDate,
                LastUpdate = orderOut.SystemFields.ModificationDate,
                DeliverName = orderOut.Deliver == null ? "---" : orderOut.Deliver.CompanyName,
                Employee_Name = orderOut.Employee.Name + " " + orderOut.Employee.LastName,
                OrderStatus_Id = orderOut.OrderStatus == null ? 0 : orderOut.OrderStatus.Id,
                OrderStatus_Name = orderOut.OrderStatus == null ? "---" : orderOut.OrderStatus.Name,
                Total = orderOut.OrderDetails.ToList().Sum(x => x.SalePrice * x.AmountSent),
                ListItems = orderOut.OrderDetails.ToList()
            };
            // Unless the order status is 3, both Total and ListItems leave out lines with status 3
            // or 4. Example: lines (10×2, status 1) and (5×3, status 4) give 35 at first, then 20
            // with one listed item.
            if (orderOut.OrderStatus.Id != 3)
            {
                viewModel.Total = orderOut.OrderDetails.ToList().Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).Sum(x => x.SalePrice * x.AmountSent);
                viewModel.ListItems = viewModel.ListItems.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList();
            }
            return viewModel;
        }
        /// <summary>
        /// Parsear ReturnOrder a viewmodel
        /// </summary>
        /// <param name="returnOrder"></param>
        private ReturnOrder_ViewModel viewModelOrderDetail(ReturnOrder returnOrder)
        {
            // Every optional relation is mapped to 0 for its id and "---" for its name when
            // missing, so the views can show orders without a carrier, employee, status or
            // channel.
            var vm = new ReturnOrder_ViewModel
            {
                ReturnOrder_Id = returnOrder.Id,
                Date = returnOrder.Date,
                EstimatedDate = returnOrder.EstimatedDate,
                TrackingNumber = returnOrder.TrackingNumber,
                DateRefound = returnOrder.DateRefound,
                InvoiceNumber = returnOrder.InvoiceNumber,
                CreditMemo = returnOrder.CreditMemo,
                Refund = returnOrder.Refund,
                Notes = returnOrder.Notes,
                Register = returnOrder.Register,
                LastUpdate = returnOrder.LastUpdate,
                DeliverName = returnOrder.Deliver == null ? "---" : returnOrder.Deliver.CompanyName,
                Deliver_Id = returnOrder.Deliver == null ? 0 : returnOrder.Deliver.Id,
                Employee_Id = returnOrder.Employee == null ? 0 : returnOrder.Employee.Id,
                Employee_Name = returnOrder.Employee == null ? "---" : returnOrder.Employee.Name + " " + returnOrder.Employee.LastName,
                OrderStatus_Id = returnOrder.OrderStatus == null ? 0 : returnOrder.OrderStatus.Id,
                OrderStatusName = returnOrder.OrderStatus == null ? "---" : returnOrder.OrderStatus.Name,
                Customer = returnOrder.Customer,
                SalesChannel_Id = returnOrder.SalesChannel == null ? 0 : returnOrder.SalesChannel.Id,
                SalesChannelName = returnOrder.SalesChannel == null ? "---" : returnOrder.SalesChannel.Name,
                ListItems = returnOrder.ReturnOrderDetails
            };
            // As in viewModelMapOrder, status 3 shows every detail, and any other status hides
            // details with status 3 or 4.
            if (returnOrder.OrderStatus.Id != 3)
            {
                vm.ListItems = returnOrder.ReturnOrderDetails.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList();
            }
            return vm;
        }
        /// <summary>
        /// Passing values from the ReturnOrder_ViewModel to the ReturnOrder object
        /// </summary>
        /// <param name="returnOrder"></param>
        /// <param name="viewModel"></param>
        private void viewModelReturnOrderCreateUpdate(ReturnOrder returnOrder, ReturnOrder_ViewModel viewModel)
        {
            // Shared by Create and Edit. It copies every editable field, so callers must prepare
            // Date, Register, LastUpdate and the ids first.
            returnOrder.Date = viewModel.Date;
            returnOrder.EstimatedDate = viewModel.EstimatedDate;
            returnOrder.TrackingNumber = viewModel.TrackingNumber;
            returnOrder.InvoiceNumber = viewModel.InvoiceNumber;
            returnOrder.CreditMemo = viewModel.CreditMemo;
            returnOrder.Refund = viewModel.Refund;
            returnOrder.Notes = viewModel.Notes;
            // Register and LastUpdate are taken straight from the view model. Edit fills both
            // before calling; Create leaves them as posted.
            returnOrder.Register = viewModel.Register;
            returnOrder.LastUpdate = viewModel.LastUpdate;
            // The related objects carry only an Id, so an id of 0 from the view model ends up here
            // as an object with Id 0.
            returnOrder.Deliver = new Deliver { Id = viewModel.Deliver_Id };
            returnOrder.Employee = new Employee { Id = viewModel.Employee_Id };
            returnOrder.OrderStatus = new OrderStatus { Id = viewModel.OrderStatus_Id };
            returnOrder.SalesChannel = new SalesChannel { Id = viewModel.SalesChannel_Id };
            returnOrder.Customer = viewModel.Customer;
        }

        #endregion
    }
}
