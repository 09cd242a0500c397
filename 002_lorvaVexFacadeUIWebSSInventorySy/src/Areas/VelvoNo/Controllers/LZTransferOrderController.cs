/*
 * Serves the warehouse transfer-order screens in this area: a searchable, paged grid, create and
 * edit forms, detail and print views, and confirm and cancel actions. The framework objects built
 * in the constructor load and save `OrderTransfer` entities. `viewModelTransferOrderDetails` turns
 * a loaded entity into the view model the pages show. `viewModelLZTransferOrderCreateUpdate`
 * copies a posted view model back onto an entity, with related records given only by Id. Saving a
 * new order pulls in the current user's pending items, and confirming takes its items out of stock
 * before the order is marked confirmed.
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
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZTransferOrderController : Controller
    {
        /// <summary>
        /// The constructor builds these, so each controller instance has its own logger, sorter and
        /// framework objects, and no state is shared between requests.
        /// </summary>
        private Logger _Logger;
        private SortDataTable _sortDataTable;
        private Employee_Framework _employeeFramework;
        private OrderTransfer_Framework _orderTransferFramework;
        private InventoryManagement_Framework _inventoryManagement;
        private OrderTransferDetails_Framework _orderTransferDetailsFramework;
        private Warehouse_Framework _warehouseFramework;

        /// <summary>
        /// Values match the ids in `OrderStatus.Id`, and order matters only through those numbers;
        /// this controller uses only Pending, Canceled and Confirmed.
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
        /// Canceled and Removed are the two detail states that are filtered out of confirmation and
        /// of the shown item lists.
        /// </summary>
        private enum StatusOrderDetails
        {
            Pending = 1,
            Accepted = 2,
            Canceled = 3,
            Removed = 4
        }

        /// <summary>
        /// Only Transfer is used here, as the type given to items accepted into a new order.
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
        /// Only VelvoNo is used, as the warehouse preselected as the origin on the create form.
        /// </summary>
        private enum WarehouseName
        {
            Wauconda = 1,
            VelvoNo = 2,
            Otro = 3
        }

        public LZTransferOrderController()
        {
            // The log path is relative to the application root and is resolved to a physical file
            // through `HostingEnvironment.MapPath`.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _sortDataTable = new SortDataTable();
            _employeeFramework = new Employee_Framework();
            _warehouseFramework = new Warehouse_Framework();
            _inventoryManagement = new InventoryManagement_Framework();
            _orderTransferFramework = new OrderTransfer_Framework();
            _orderTransferDetailsFramework = new OrderTransferDetails_Framework();
        }

        [ActionAuthorize]
        public async Task<JsonResult> GetListTransferOrders(IDataTablesRequest request)
        {
            // Every transfer is loaded first; search, sorting and paging all happen in memory
            // afterward.
            IEnumerable<DataTableOrderTransfer_ViewModel> data = await this._orderTransferFramework.GetListTransfersDataTable();
            // Id and formatted date are compared as-is, and the other text fields in lower case,
            // with nulls treated as empty; for example "12" matches order 112. An empty search
            // value matches every row, because `Contains("")` is true.
            IEnumerable<DataTableOrderTransfer_ViewModel> filteredData = data.Where(_item =>
                _item.OrderTransfer_Id.ToString().Contains(request.Search.Value) ||
                (_item.Date.ToString("MM/dd/yyyy") ?? "").Contains(request.Search.Value) ||
                (_item.TrackingNumber ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Responsible ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.FromWarehouse ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.ToWarehouse ?? "").ToLower().Contains(request.Search.Value.ToLower())
            );
            // Sorting uses the column and direction sent in the grid request.
            IEnumerable<DataTableOrderTransfer_ViewModel> dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Start is a zero-based row offset: Start 20 with Length 10 returns rows 21 to 30 of
            // the sorted result.
            IEnumerable<DataTableOrderTransfer_ViewModel> dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The grid needs two totals: the count of all records and the count after filtering.
            // `filteredData` is a deferred query, so `Count()` runs the filter again.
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
            // Both warehouse lists come from separate calls; the origin list preselects the
            // VelvoNo id (2).
            ViewBag.employees = new SelectList(await this._employeeFramework.GetList(), "Id", "FullName");
            ViewBag.fromWarehouse = new SelectList(await _warehouseFramework.ListWarehouses(), "Id", "Name", (int)WarehouseName.VelvoNo);
            ViewBag.toWarehouse = new SelectList(await _warehouseFramework.ListWarehouses(), "Id", "Name");
            return View();
        }

        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(OrderTransfer_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    OrderTransfer orderTransfer = new OrderTransfer();
                    // Status and Register are set on the server, so posted values for them are
                    // ignored and a new order always starts as Pending.
                    viewModel.OrderStatus_Id = (int)StatusOrder.Pending;
                    viewModel.Register = DateTime.Now;
                    DateTime dateTime = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + viewModel.Register.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    // Copies the posted fields onto the new entity; employee, status and
                    // warehouses become objects holding only an Id.
                    viewModelLZTransferOrderCreateUpdate(orderTransfer, viewModel);

                    // `orderTransfer.Id` is read below to link the items, so the order has to be
                    // created before that.
                    await _orderTransferFramework.Create(orderTransfer);

                    // Gets the current user's pending transfer items and attaches them to the new
                    // order as Transfer-type lines.
                    IEnumerable<DetailsCopier_ViewModel> listItems = await _orderTransferDetailsFramework.ListPendingTransferItems(User.Identity.GetUserId(), 0);
                    await _orderTransferDetailsFramework.AcceptedItems(listItems, orderTransfer.Id, (int)OrderDetailsType.Transfer);

                    ModelState.Clear();
                    return Json(new { success = true, message = "Orden guardada correctamente." });
                }

                return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet }); ;
            }
            catch (Exception e)
            {
                // The exception text goes to the log file and is also sent back to the client in
                // the JSON message.
                _Logger.LogTexto("LZShippingOrderController : Create => " + e.Message + " : " + e.Source + " : " + e.StackTrace);
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.AllowGet });
            }
        }

        [ActionAuthorize]
        public async Task<ActionResult> Details(int id)
        {
            OrderTransfer OrderTransfer = await _orderTransferFramework.Details(id);

            // An unknown id sends the user back to the list instead of showing an error page.
            if (OrderTransfer == null)
            {
                return RedirectToAction(actionName: "Index");
            }

            var viewModel = viewModelTransferOrderDetails(OrderTransfer);

            return View(viewName: "Details", model: viewModel);
        }

        [ActionAuthorize]
        public async Task<ActionResult> Print(int id)
        {
            // Uses the same mapping as Details and differs only in the view it renders.
            OrderTransfer OrderTransfer = await _orderTransferFramework.Details(id);

            if (OrderTransfer == null)
            {
                return RedirectToAction(actionName: "Index");
            }
            var viewModel = viewModelTransferOrderDetails(OrderTransfer);

            return View(viewName: "Print", model: viewModel);
        }

        [ActionAuthorize]
        public async Task<ActionResult> Edit(int id)
        {
            OrderTransfer OrderTransfer = await _orderTransferFramework.Details(id);

            // Confirmed orders cannot be edited. Because of the short-circuit `||`, `OrderStatus`
            // is read only when an order was found.
            if (OrderTransfer == null || OrderTransfer.OrderStatus.Id == (int)StatusOrder.Confirmed)
            {
                return RedirectToAction(actionName: "Index");
            }

            ViewBag.employees = new SelectList(await this._employeeFramework.GetList(), "Id", "FullName");
            // Unlike Create, no origin is preselected here; the view model supplies the current
            // choice.
            ViewBag.fromWarehouse = new SelectList(await this._warehouseFramework.ListWarehouses(), "Id", "Name");
            ViewBag.toWarehouse = new SelectList(await this._warehouseFramework.ListWarehouses(), "Id", "Name");

            OrderTransfer_ViewModel viewModel = viewModelTransferOrderDetails(OrderTransfer);

            return View("Edit", viewModel);
        }

        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(OrderTransfer_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The stored order is loaded again, so status, origin warehouse and Register
                    // come from the database rather than the form. A missing id throws when
                    // `order` is read below, and the catch turns that into a failure response.
                    var order = await _orderTransferFramework.Details(viewModel.OrderTransfer_Id);

                    viewModel.Employee_Id = viewModel.Employee_Id;
                    viewModel.OrderStatus_Id = order.OrderStatus.Id;
                    viewModel.FromWareHouse_Id = order.FromWarehouse.Id;
                    // Keeps the posted calendar date but takes the time of day from the original
                    // Register; a Register at 14:05:09 gives the new Date that same time.
                    // Formatting and parsing both use the invariant culture, so the round trip
                    // does not depend on the server locale.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + order.Register.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    viewModel.Register = order.Register;
                    viewModel.LastUpdate = DateTime.Now;

                    // Overwrites every mapped field on the loaded entity, including
                    // `DateDelivered` and `ToWarehouse`, with the prepared view-model values.
                    viewModelLZTransferOrderCreateUpdate(order, viewModel);

                    await this._orderTransferFramework.Edit(order);

                    ModelState.Clear();
                    return Json(new { success = true, message = "Orden guardada correctamente." });
                }
                else
                {
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
                }
            }
            catch (Exception e)
            {
                _Logger.LogTexto("LZShippingOrderController : Edit => " + e.Message + " : " + e.Source + " : " + e.StackTrace);
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.AllowGet });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> ConfirmOrder(int orderId)
        {
            try
            {
                OrderTransfer orderTransfer = await this._orderTransferFramework.Details(orderId);
                if (orderTransfer != null)
                {
                    // Canceled and Removed lines are left out. This is a deferred query, so every
                    // later enumeration filters `OrderTransferDetails` again.
                    IEnumerable<OrderTransferDetails> orderDetailsTransfer = orderTransfer.OrderTransferDetails
                        .Where(x => x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Canceled && x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Removed);

                    // Stock is taken out for the remaining lines before any verification and
                    // before the order is marked confirmed.
                    await this._inventoryManagement.RemoveQtyToStock_LZ(orderDetailsTransfer);
                    // The whole filtered list is passed to the verify call, so it runs once for
                    // each unverified line, and never if all lines are verified.
                    foreach (var item in orderDetailsTransfer)
                    {
                        if (!item.IsVerified)
                        {
                            await this._inventoryManagement.VerifyProductVelvoNoList(orderDetailsTransfer);
                        }
                    }

                    // The status changes only after the stock steps finish; an exception before
                    // this point leaves the order unconfirmed.
                    await this._orderTransferFramework.ConfirmOrder(orderTransfer.Id);

                    return Json(new { success = true, message = "Orden confirmada correctamente." });
                }

                return Json(new { success = false, message = "El contenido no está disponible." });
            }
            catch (Exception e)
            {
                _Logger.LogTexto("LZShippingOrderController : ConfirmOrder => " + e.Message + " : " + e.Source + " : " + e.StackTrace);
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.AllowGet });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> CancelOrder(int orderId)
        {
            try
            {
                OrderTransfer orderTransfer = await this._orderTransferFramework.Details(orderId);
                if (orderTransfer != null)
                {
                    // Every detail line is cancelled one by one, removed lines included, and only
                    // then the order itself.
                    var details = orderTransfer.OrderTransferDetails.ToList();

                    foreach (var item in details)
                    {
                        await this._orderTransferDetailsFramework.CancelItem(item.Id);
                    }

                    await this._orderTransferFramework.CancelOrder(orderTransfer.Id);

                    return Json(new { success = true, message = "Pedido cancelado correctamente." });
                }

                return Json(new { success = false, message = "El contenido no está disponible." });
            }
            catch (Exception e)
            {
                _Logger.LogTexto("LZShippingOrderController : CancelOrder => " + e.Message + " : " + e.Source + " : " + e.StackTrace);
                return Json(new { success = false, message = e.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// `Employee` and `OrderStatus` are read without null checks, so they must be loaded with
        /// the order. Missing warehouses map to Id 0 and the name "---".
        /// </summary>
        private OrderTransfer_ViewModel viewModelTransferOrderDetails(OrderTransfer orderTransfer)
        {
            var viewModel = new OrderTransfer_ViewModel
            {
                OrderTransfer_Id = orderTransfer.Id,

                Date = orderTransfer.Date,
                TrackingNumber = orderTransfer.TrackingNumber,
                Register = orderTransfer.Register,
                LastUpdate = orderTransfer.LastUpdate,
                DateDelivered = orderTransfer.DateDelivered,
                Notes = orderTransfer.Notes,

                Employee_Id = orderTransfer.Employee.Id,
                Employee_Name = orderTransfer.Employee.FullName,

                OrderStatus_Id = orderTransfer.OrderStatus.Id,

                FromWareHouse_Id = orderTransfer.FromWarehouse == null ? 0 : orderTransfer.FromWarehouse.Id,
                ToWareHouse_Id = orderTransfer.ToWarehouse == null ? 0 : orderTransfer.ToWarehouse.Id,
                FromWareHouse_Name = orderTransfer.FromWarehouse == null ? "---" : orderTransfer.FromWarehouse.Name,
                ToWareHouse_Name = orderTransfer.ToWarehouse == null ? "---" : orderTransfer.ToWarehouse.Name,

                ListItems = orderTransfer.OrderTransferDetails.Where(
                        x => x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Removed &&
                        x.OrderDetailsStatus.Id != (int)StatusOrderDetails.Canceled
                    ).ToList()
            };

            // A canceled order shows its canceled lines instead, since the default filter above
            // would otherwise hide them.
            if (orderTransfer.OrderStatus.Id == (int)StatusOrder.Canceled)
            {
                viewModel.ListItems = orderTransfer.OrderTransferDetails.Where(
                        x => x.OrderDetailsStatus.Id == (int)StatusOrderDetails.Canceled
                    ).ToList();
            }

            return viewModel;
        }

        /// <summary>
        /// The entity's own Id is not touched: Create fills a new entity, while Edit updates the
        /// one loaded from the store.
        /// </summary>
        private void viewModelLZTransferOrderCreateUpdate(OrderTransfer orderTransfer, OrderTransfer_ViewModel viewModel)
        {
            orderTransfer.Date = viewModel.Date;
            orderTransfer.TrackingNumber = viewModel.TrackingNumber;

            orderTransfer.Employee = new Employee { Id = viewModel.Employee_Id };
            orderTransfer.Notes = viewModel.Notes;

            orderTransfer.Register = viewModel.Register;
            orderTransfer.LastUpdate = viewModel.LastUpdate;
            orderTransfer.DateDelivered = viewModel.DateDelivered;

            orderTransfer.OrderStatus = new OrderStatus { Id = viewModel.OrderStatus_Id };
            orderTransfer.FromWarehouse = new Warehouse { Id = viewModel.FromWareHouse_Id };
            orderTransfer.ToWarehouse = new Warehouse { Id = viewModel.ToWareHouse_Id };
        }
    }
}
