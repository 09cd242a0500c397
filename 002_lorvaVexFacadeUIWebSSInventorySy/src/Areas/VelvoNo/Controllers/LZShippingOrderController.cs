/*
 * Serves the VelvoNo shipping order screens: a DataTables JSON feed with search, sort and paging,
 * create and edit forms, detail and print views, and JSON actions that confirm or cancel an order.
 * Each action loads or saves through the shipping order framework. Views get a view model built by
 * viewModelShippingOrderDetails, and posted forms are copied back onto the entity by
 * viewModelLZShippingOrderCreateUpdate. Creating an order attaches item lines fetched for the
 * current user, confirming deducts stock for the order's active lines, and canceling cancels those
 * lines before the order. Errors in the posted actions are logged to a text file and returned as a
 * JSON failure message.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Models.Identity;
using Microsoft.AspNet.Identity;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZShippingOrderController : Controller
    {
        private Logger _Logger;
        private SortDataTable _sortDataTable;
        private Deliver_Framework _deliverFramework;
        private Employee_Framework _employeeFramework;
        private LZOrderDetails_Framework _orderDetails;
        private LZShippingOrder_Framework _shippingOrderFramework;
        private InventoryManagement_Framework _inventoryManagement;

        /// <summary>
        /// Each controller instance creates its own framework objects, and the log file path is
        /// resolved to the Logs folder under the site root.
        /// </summary>
        public LZShippingOrderController()
        {
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _sortDataTable = new SortDataTable();
            _deliverFramework = new Deliver_Framework();
            _employeeFramework = new Employee_Framework();
            _orderDetails = new LZOrderDetails_Framework();
            _shippingOrderFramework = new LZShippingOrder_Framework();
            _inventoryManagement = new InventoryManagement_Framework();
        }

        [ActionAuthorize]
        public async Task<JsonResult> GetListShippingOrders(IDataTablesRequest request)
        {
            var data = await _shippingOrderFramework.GetListOrdersDataTable();
            // Global search: a row matches if the search text occurs in its Id, in its date
            // written as MM/dd/yyyy, or, ignoring case, in its reference, employee, deliverer or
            // status. Null text fields count as empty. For example, a search of 12 matches order
            // 112 and any date containing 12.
            var filteredData = data.Where(_item =>
                _item.ShippingOrder_Id.ToString().Contains(request.Search.Value)
                || (_item.Date.ToString("MM/dd/yyyy") ?? "").Contains(request.Search.Value)
                || (_item.Reference ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.Deliver ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.Status ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            // Sorting runs on the filtered rows. Start and Length from the request then pick the
            // page, so Start 20 with Length 10 gives rows 21 to 30.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The response reports both the unfiltered total and the filtered count, so the grid
            // can show how many rows the search left out.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        [ActionAuthorize]
        public async Task<ActionResult> Create()
        {
            // Drop-down sources: employees show FullName and deliverers show CompanyName, and each
            // posts back its Id.
            ViewBag.employees = new SelectList(await _employeeFramework.GetList(), "Id", "FullName");
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            return View();
        }

        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(LZShippingOrder_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    LZShippingOrder shippingOrder = new LZShippingOrder();
                    // New orders always start as Pending (1) and take the current time as
                    // Register.
                    viewModel.OrderStatus_Id = (int)StatusOrder.Pending;
                    viewModel.Register = DateTime.Now;
                    // The stored Date keeps the day picked on the form but takes its time of day
                    // from Register. For example, a chosen day with Register at 14:05:09 becomes
                    // that day at 14:05:09. Formatting and parsing both use the invariant culture,
                    // so the MM/dd/yyyy text reads back the same way.
                    viewModel.Date = Convert.ToDateTime($"{viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)} {viewModel.Register.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture)}", CultureInfo.InvariantCulture);
                    viewModelLZShippingOrderCreateUpdate(shippingOrder, viewModel);
                    await _shippingOrderFramework.Create(shippingOrder);
                    // Item lines are attached only after the order is saved, passing its Id and
                    // the ShippingCopiers type (4) to AcceptedItems.
                    var listItems = _orderDetails.ListItemsPendingShippingCopier(User.Identity.GetUserId(), 0);
                    await _orderDetails.AcceptedItems(listItems, shippingOrder.Id, (int)OrderDetailsType.ShippingCopiers);
                    ModelState.Clear();
                    return Json(new { success = true, message = "Orden guardada correctamente." });
                }
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
            }
            catch (Exception ex)
            {
                // Failures are logged with message, source and stack trace, and the exception
                // message itself goes back to the client.
                _Logger.LogTexto($"LZShippingOrderController : Create => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }

        [ActionAuthorize]
        public async Task<ActionResult> Details(int id)
        {
            // An unknown id sends the user back to the list instead of rendering an empty view.
            var shippingOrder = await _shippingOrderFramework.Details(id);
            if (shippingOrder == null)
            {
                return RedirectToAction("Index");
            }
            return View("Details", viewModelShippingOrderDetails(shippingOrder));
        }

        [ActionAuthorize]
        public async Task<ActionResult> Print(int id)
        {
            var shippingOrder = await _shippingOrderFramework.Details(id);
            if (shippingOrder == null)
            {
                return RedirectToAction("Index");
            }
            // Print uses the same view model as Details and differs only in the view it renders.
            return View("Print", viewModelShippingOrderDetails(shippingOrder));
        }

        [ActionAuthorize]
        public async Task<ActionResult> Edit(int id)
        {
            var shippingOrder = await _shippingOrderFramework.Details(id);
            // Confirmed orders can no longer be edited, so both missing and confirmed orders go
            // back to the list.
            if (shippingOrder == null || shippingOrder.OrderStatus.Id == (int)StatusOrder.Confirmed)
            {
                return RedirectToAction("Index");
            }
            ViewBag.employees = new SelectList(await _employeeFramework.GetList(), "Id", "FullName");
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            return View("Edit", viewModelShippingOrderDetails(shippingOrder));
        }

        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(LZShippingOrder_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The saved order is reloaded so that status and Register come from it rather
                    // than from the posted form. Only the form's date, reference, employee, notes
                    // and deliverer are taken over.
                    var shippingOrder = await _shippingOrderFramework.Details(viewModel.LZShippingOrder_Id);
                    viewModel.Employee_Id = viewModel.Employee_Id;
                    viewModel.OrderStatus_Id = shippingOrder.OrderStatus.Id;
                    // As in Create, the day comes from the form and the time of day from the
                    // original Register, so an edit keeps the order's original time of day.
                    viewModel.Date = Convert.ToDateTime($"{viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)} {shippingOrder.Register.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture)}", CultureInfo.InvariantCulture);
                    viewModel.Register = shippingOrder.Register;
                    viewModel.LastUpdate = DateTime.Now;
                    viewModelLZShippingOrderCreateUpdate(shippingOrder, viewModel);
                    await _shippingOrderFramework.Edit(shippingOrder);
                    ModelState.Clear();
                    return Json(new { success = true, message = "Orden guardada correctamente." });
                }
                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto($"LZShippingOrderController : Edit => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> ConfirmOrder(int orderId)
        {
            try
            {
                var shippingOrder = await _shippingOrderFramework.Details(orderId);
                // Only an existing order that is not yet Confirmed (5) is processed. A second
                // confirm therefore returns the failure message and does not deduct stock twice.
                if (shippingOrder != null && shippingOrder.OrderStatus.Id != (int)StatusOrder.Confirmed)
                {
                    // Active lines are those neither Canceled (3) nor Removed (4), and only they
                    // reduce stock.
                    var details = shippingOrder.LZOrderDetails.Where(x => x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Canceled && x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Removed);
                    foreach (var item in details)
                    {
                        await _inventoryManagement.RemoveQtyToStockVelvoNo(item);
                    }
                    // Stock is reduced line by line first, then the same lines go to
                    // VerifyProductsFromOrders. The order is marked confirmed only after both
                    // steps, so an exception in between leaves it unconfirmed.
                    await _inventoryManagement.VerifyProductsFromOrders(details);
                    await _shippingOrderFramework.ConfirmOrder(shippingOrder.Id);
                    return Json(new { success = true, message = "Orden confirmada correctamente." });
                }
                return Json(new { success = false, message = "El contenido no está disponible." });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto($"LZShippingOrderController : ConfirmOrder => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> CancelOrder(int orderId)
        {
            try
            {
                var shippingOrder = await _shippingOrderFramework.Details(orderId);
                // Unlike ConfirmOrder, this makes no status check, so an order in any status can
                // be canceled.
                if (shippingOrder != null)
                {
                    // ToList takes the active lines up front, so the loop works on a fixed set
                    // while each line is canceled.
                    var details = shippingOrder.LZOrderDetails.Where(x => x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Canceled && x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Removed).ToList();
                    foreach (var item in details)
                    {
                        await _orderDetails.CancelItem(item.Id);
                    }
                    // The order itself is canceled only after all of its active lines.
                    await _shippingOrderFramework.CancelOrder(shippingOrder.Id);
                    return Json(new { success = true, message = "Pedido cancelado correctamente." });
                }
                return Json(new { success = false, message = "El contenido no está disponible." });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto($"LZShippingOrderController : CancelOrder => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// Builds the view model for the Details, Print and Edit views, flattening employee,
        /// deliverer and status to ids and names. It needs Employee, Deliver and OrderStatus to be
        /// loaded on the order.
        /// </summary>
        private LZShippingOrder_ViewModel viewModelShippingOrderDetails(LZShippingOrder shippingOrder)
        {
            var data = new LZShippingOrder_ViewModel
            {
                LZShippingOrder_Id = shippingOrder.Id,
                Date = shippingOrder.Date,
                Reference = shippingOrder.Reference,
                Register = shippingOrder.Register,
                LastUpdate = shippingOrder.LastUpdate,
                Notes = shippingOrder.Notes,
                Employee_Id = shippingOrder.Employee.Id,
                Employee_Name = shippingOrder.Employee.FullName,
                OrderStatus_Id = shippingOrder.OrderStatus.Id,
                Deliver_Id = shippingOrder.Deliver.Id,
                Deliver_Name = shippingOrder.Deliver.CompanyName,
                ListItems = shippingOrder.LZOrderDetails.Where(x => x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Removed && x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Canceled).ToList()
            };
            // Normally only active lines are listed. An order whose status id is 3 (Canceled in
            // both enums) lists its canceled lines instead.
            if (shippingOrder.OrderStatus.Id == (int)StatusOrderDetails.Canceled)
            {
                data.ListItems = shippingOrder.LZOrderDetails.Where(x => x.OrderDetailsStatus.Id == (int)StatusOrderDetails.Canceled).ToList();
            }
            return data;
        }

        /// <summary>
        /// Copies form values onto the entity. Employee, status and deliverer are set as new
        /// objects that carry only an Id, so any other fields they had on the loaded order are
        /// replaced.
        /// </summary>
        private void viewModelLZShippingOrderCreateUpdate(LZShippingOrder shippingOrder, LZShippingOrder_ViewModel viewModel)
        {
            shippingOrder.Date = viewModel.Date;
            shippingOrder.Reference = viewModel.Reference;
            shippingOrder.Employee = new Employee
            {
                Id = viewModel.Employee_Id
            };
            shippingOrder.Notes = viewModel.Notes;
            shippingOrder.Register = viewModel.Register;
            shippingOrder.LastUpdate = viewModel.LastUpdate;
            shippingOrder.OrderStatus = new OrderStatus
            {
                Id = viewModel.OrderStatus_Id
            };
            shippingOrder.Deliver = new Deliver
            {
                Id = viewModel.Deliver_Id
            };
        }

        /// <summary>
        /// Values are cast to int and passed as detail type ids. Only ShippingCopiers is used here.
        /// </summary>
        private enum OrderDetailsType
        {
            OrderIn = 1,
            OrderOut = 2,
            EntryCopier = 3,
            ShippingCopiers = 4,
            Transfer = 5
        }

        /// <summary>
        /// Order status ids compared with OrderStatus.Id. This controller uses Pending and
        /// Confirmed.
        /// </summary>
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

        /// <summary>
        /// Detail line status ids compared with OrderDetailsStatus.Id, used to separate active
        /// lines from Canceled and Removed ones.
        /// </summary>
        private enum StatusOrderDetails
        {
            Pending = 1,
            Accepted = 2,
            Canceled = 3,
            Removed = 4
        }
    }
}
