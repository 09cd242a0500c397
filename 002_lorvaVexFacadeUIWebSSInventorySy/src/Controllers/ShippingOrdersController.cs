/*
 * Serves the screens and JSON endpoints for outgoing orders and expense entries ("egresos") in an
 * MVC 5 app. List actions feed DataTables grids: they load rows, filter them by the search box,
 * optionally sort, page with Start/Length and wrap the result in a DataTables response. Create and
 * edit posts copy the posted view model onto an OrderOut through viewModelOrderOutCreateUpdate,
 * save it, then adjust stock and re-verify products. Confirm and cancel change stock per line
 * before changing order state. viewModelOrderDetails turns a stored order into the view model with
 * line, discount and payment totals.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Models.Identity;
using lorvaVex.Models.Identity.DBContext;
using lorvaVex.Models.Identity.Identity;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Applied at class level, so actions without their own ActionAuthorize still pass through this
    /// filter.
    /// </summary>
    [ActionAuthorize]
    public class ShippingOrdersController : Controller
    {
        /// <summary>
        /// Each framework object is built in the constructor, so every controller instance gets its
        /// own set, and all actions of a request share them.
        /// </summary>
        private readonly SalesChannel_Framework _saleschannel;
        private readonly ShippingOrdersReceipt_Framework _receipt_framework;
        private readonly PaymentTypes_Framework _paymenttypes;
        private readonly Cliente_Framework _clienteFramework;
        private readonly Deliver_Framework _deliverFramework;
        private readonly Employee_Framework _employeeFramework;
        private readonly OrderOut_Framework _orderOutFramework;
        private readonly OrderDetails_Framework _orderDetailsFramework;
        private readonly AdjustmentTypes_Framework _adjutmentTypesFramework;
        private readonly InventoryManagement_Framework _inventoryManagement;
        private readonly Seller_Framework _seller_Framewor;
        
        /// <summary>
        /// Used only by GetListOrders to apply the column ordering requested by the grid.
        /// </summary>
        private readonly SortDataTable _sortDataTable;

        /// <summary>
        /// Every catch block below writes the message, source and stack trace here before returning
        /// an error response.
        /// </summary>
        private readonly Logger _Logger;

        public ShippingOrdersController()
        {
            _saleschannel = new SalesChannel_Framework();
            _receipt_framework = new ShippingOrdersReceipt_Framework();
            _paymenttypes = new PaymentTypes_Framework();
            _clienteFramework = new Cliente_Framework();
            _deliverFramework = new Deliver_Framework();
            _employeeFramework = new Employee_Framework();
            _orderOutFramework = new OrderOut_Framework();
            _orderDetailsFramework = new OrderDetails_Framework();
            _adjutmentTypesFramework = new AdjustmentTypes_Framework();
            _inventoryManagement = new InventoryManagement_Framework();
            _sortDataTable = new SortDataTable();
            _seller_Framewor = new Seller_Framework();
            
            // The log file path is resolved against the web application's root, so it points into
            // the site's Logs folder.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        /// <summary>
        /// Builds its own Identity context and user manager so that it can read the current user's
        /// roles, which decide whether rows are restricted.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> GetListOrders(IDataTablesRequest request)
        {
            var db = new IdentityAppDbContext();
            var store = new UserStore<ApplicationUser>(db);
            ApplicationUserManager manager = new ApplicationUserManager(store);

            // The employee record is looked up for every caller, but it is only read when the
            // caller has the "Vendedor" role.
            var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
            var userRoles = await manager.GetRolesAsync(User.Identity.GetUserId());

            var data = await _orderOutFramework.GetListOrdersDataTable();

            // Users in the "Vendedor" role see only orders whose Employee_Id matches their own
            // employee record; other roles see every order.
            if(userRoles.Contains("Vendedor"))
            {
                data = data.Where(x => x.Employee_Id == employee.Id);
            }

            // Rows are numbered 1, 2, 3… in the order the framework returned them, before
            // searching and sorting. A row therefore keeps the same Id_od whichever search or sort
            // is applied later.
            List<OrderOut_ViewModel> actualza=new List<OrderOut_ViewModel>();
            int count = 1;
            foreach (var item in data.ToList()) {
                item.Id_od = count++;
                actualza.Add(item);
            }
            
            // A row matches if the search text appears in any listed field. Text fields are
            // compared in lower case, and null names count as empty. Dates are matched against
            // their MM/dd/yyyy form, and quantity and total against their default ToString output.
            // Example: searching "03/1" matches any order created or dated in March on days 10 to
            // 19.
            var filteredData = actualza
                .Where(_item => _item.OrderOut_Id.ToString().ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.Employee_Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.InvoiceNumber ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.DeliverName ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        (_item.AdjustmentName ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                        _item.SystemFields_CreationDate.ToString("MM/dd/yyyy").Contains(request.Search.Value) ||
                        _item.Date.ToString("MM/dd/yyyy").Contains(request.Search.Value) ||
                        _item.Qty.ToString().Contains(request.Search.Value) ||
                        _item.Total.ToString().Contains(request.Search.Value) ||
                        _item.OrderStatus_Name.ToLower().Contains(request.Search.Value.ToLower()));

            // Sorting runs on the filtered rows, and paging happens after sorting, so each page is
            // a slice of the already ordered result.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The total count is the row count after the role restriction but before the search;
            // the filtered count is the number of rows matching the search.
            var response = DataTablesResponse.Create(request, actualza.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Sales report for the grid. The framework receives client, seller and date range, then
        /// only rows with OrderStatus_Id 6 are kept. Client and seller default to 0 when not
        /// posted.
        /// </summary>
        public async Task<JsonResult> ReporteVentasList(IDataTablesRequest request, string startDate, string endDate, int? cliente_Id = 0,int? seller_Id = 0)
        {
            var data = await _orderDetailsFramework.ListVentasTable(cliente_Id, seller_Id, startDate, endDate);
            var dataFilterDates = data.Where(x => x.OrderStatus_Id == 6).ToList();

            // The date range applies only when both strings are non-empty. Both ends are compared
            // by calendar day and are inclusive, so an end date equal to a sale's day keeps that
            // sale whatever its time.
            if (startDate != "" && endDate != "")
            {
                // Convert.ToDateTime parses with the server's current culture, so the posted
                // strings must be in that culture's format.
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);
                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date).ToList();
            }

            var dataFilterDatess = dataFilterDates.AsEnumerable();

            // Search here only looks at the order id as text, and no column sorting is applied
            // before paging.
            var filteredData = dataFilterDatess
                .Where(_item => _item.OrderOut_Id.ToString().Contains(request.Search.Value));

            var dataPage = filteredData.Skip(request.Start).Take(request.Length);

            // The total reported to the grid is the framework's row count before the status and
            // date filters.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);

        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Fills the drop-downs for the new-order form. Each value list uses Id as the value and a
        /// display column as text.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> Create()
        {
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            ViewBag.adjustments = new SelectList(await _adjutmentTypesFramework.GetList(), "Id", "Name");
            ViewBag.saleschannel = new SelectList(await _saleschannel.GetList(), "Id", "Name");
            // Client labels join the first name and the client's discount percent. Example: a
            // client "Ana" with a 10 discount shows "Ana   -   10%   Descuento", and a client
            // without a discount shows 0.
            ViewBag.cliente = new SelectList((await _clienteFramework.GetList()).Select(x => new
            {
                Id = x.Id,
                Nombre = (x.FirstName + "   -   " +(x.CustomerDisc == null ? 0 : x.CustomerDisc.Discount) + "%   Descuento")
            }), "Id", "Nombre");

            ViewBag.sellers = new SelectList(await _seller_Framewor.ListSeller(), "Id", "FullName");

            return View();
        }

        [ActionAuthorize]
        public ActionResult IndexEgresos()
        {
            return View("Egresos");
        }

        /// <summary>
        /// Returns only the partial form; nothing is loaded for a new expense entry.
        /// </summary>
        public async Task<ActionResult> CreateEgreso()
        {
            return PartialView("_Create");
        }

        /// <summary>
        /// Loads the stored order and exposes only the id, expense amount, concept and notes to the
        /// edit partial.
        /// </summary>
        public async Task<ActionResult> EditEgreso(int id)
        {
            OrderOut orderOut = await _orderOutFramework.Details(id);
            OrderOut_ViewModel viewModel = new OrderOut_ViewModel()
            {
                OrderOut_Id = orderOut.Id,
                Egreso = orderOut.Egresos,
                Concepto = orderOut.Concepto,
                Notes = orderOut.Notes,
            };
            return PartialView("_Edit", viewModel);
        }

        /// <summary>
        /// Saves an expense edit. Only Egresos, Notes and Concepto are copied onto the loaded
        /// order, and EditOnly persists it. Other fields of the stored order are left as they were.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> EditEgreso(OrderOut_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var orderOut = await _orderOutFramework.Details(viewModel.OrderOut_Id);
                    viewModel.Employee_Id = orderOut.Employee.Id;
                    viewModel.OrderStatus_Id = orderOut.OrderStatus.Id;
                    orderOut.Egresos = viewModel.Egreso;
                    orderOut.Notes = viewModel.Notes;
                    orderOut.Concepto = viewModel.Concepto;
                    await _orderOutFramework.EditOnly(orderOut);
                    ModelState.Clear();
                    // Posts answer with JSON carrying success and mensaje, so the calling page
                    // decides what to show.
                    return Json(new { success = true, mensaje = "Egreso guardado correctamente." });
                }
                return Json(new { success = false, mensaje = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
            }
            catch (Exception er)
            {
                _Logger.LogTexto("ShippingOrdersController : Edit => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return Json(new { success = false, mensaje = er.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// Creates an expense entry. It is stored as an OrderOut with status 6, owned by the
        /// signed-in user's employee record and dated now.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CreateEgreso(OrderOut_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var orderOut = new OrderOut();
                    viewModel.OrderStatus_Id = 6;
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    viewModel.Employee_Id = employee.Id;
                    viewModel.Date = DateTime.Now;
                    // Formatting to "MM/dd/yyyy HH:mm:ss" and parsing back with the invariant
                    // culture keeps the current date and time but drops fractions of a second.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    // The mapping does not copy Egresos or Concepto, so they are set afterwards on
                    // the entity.
                    viewModelOrderOutCreateUpdate(orderOut, viewModel);
                    orderOut.Egresos = viewModel.Egreso;
                    orderOut.Concepto = viewModel.Concepto;
                    await _orderOutFramework.Create(orderOut);
                    ModelState.Clear();
                    return Json(new { success = true, mensaje = "Egreso Guardado." });
                }
                return Json(new { success = false, mensaje = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
            }
            catch (Exception er)
            {
                _Logger.LogTexto("ShippingOrdersController : Create => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return Json(new { success = false, mensaje = er.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// Creates a shipping order. The order is saved first, then the user's pending lines are
        /// attached to it, and only then is stock taken out. Stock removal reads the lines by the
        /// new order's id, so the steps must stay in this order.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(OrderOut_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var orderOut = new OrderOut();
                    // New shipping orders start with status 1, the status that Details later
                    // treats as still open for discount refresh.
                    viewModel.OrderStatus_Id = 1;
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    viewModel.Employee_Id = employee.Id;
                    // Keeps the calendar day the user chose but replaces its time with the current
                    // clock time. Example: a posted day at 00:00 saved at 14:05:09 becomes that
                    // day at 14:05:09.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    // When the order is not flagged as an adjustment, the adjustment id is forced
                    // to 0 whatever was posted.
                    viewModel.Adjustment_Id = viewModel.IsAnAdjustment == true ? viewModel.Adjustment_Id : 0;
                    viewModelOrderOutCreateUpdate(orderOut, viewModel);

                    // The client's discount is read from the stored client, not from the form, so
                    // the order records the discount percent current at save time.
                    var Cliente = await _orderOutFramework.DetailsCliente(viewModel.Cliente_Id);

                    if(Cliente != null && Cliente.CustomerDisc != null)
                    {
                        orderOut.Descuento_cliente = Cliente.CustomerDisc.Discount;
                    } else
                    {
                        orderOut.Descuento_cliente = 0;
                    }

                    // This final assignment decides the stored value. It is 0 when the
                    // IsDiscountCliente flag is false; otherwise it is the client's discount, or 0
                    // when there is no client or no discount.
                    orderOut.Descuento_cliente = viewModel.IsDiscountCliente==false? 0: orderOut.Descuento_cliente = Cliente!=null? Cliente.CustomerDisc!=null? Cliente.CustomerDisc.Discount: 0 : 0;

                    await _orderOutFramework.Create(orderOut);

                    // Picks up the lines the current user left pending (the 0 argument selects
                    // them) and hands them to the new order id with the value 2.
                    var listItems = await _orderDetailsFramework.ListItemsPendingOrderOut(User.Identity.GetUserId(), 0);
                    await _orderDetailsFramework.AcceptedItems(listItems, orderOut.Id, 2);

                    // The lines are reloaded by order id so that stock removal works on the lines
                    // as now stored for this order.
                    List<OrderDetails>  details = await _orderDetailsFramework.GetDetailsOrderOut(orderOut.Id);
                    await _inventoryManagement.RemoveListQtyToStock(details);

                    // Verification runs after the stock change so it sees the updated quantities.
                    await _inventoryManagement.VerifyProductList(details);

                    ModelState.Clear();
                    return Json(new { success = true, mensaje = "Orden guardada correctamente." });
                }
                return Json(new { success = false, mensaje = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
            }
            catch (Exception er)
            {
                _Logger.LogTexto("ShippingOrdersController : Create => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return Json(new { success = false, mensaje = er.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// Shows the receipts printout for an order. A missing order or any exception sends the
        /// user back to the index instead of showing an error page.
        /// </summary>
        public async Task<ActionResult> PrintReceipts(int id)
        {
            try
            {
                var purchaseOrder = await _orderOutFramework.Details(id);
                if (purchaseOrder == null) return RedirectToAction("Index");
                var data = await _receipt_framework.GetListReceipts(id);
                var viewModel = viewModelOrderDetails(purchaseOrder);
                viewModel.ListReceipts = data;
                return View("PrintReceipts", viewModel);
            }
            catch (Exception er)
            {
                _Logger.LogTexto("PurchaseOrderController : PrintReceipts => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// For status 1 orders, the discount is recomputed from the client's current discount and
        /// saved before the page is built. Orders in other states show the discount already stored.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> Details(int id)
        {
            OrderOut orderOut = await _orderOutFramework.Details(id);

            if (orderOut == null)
            {
                return RedirectToAction("Index");
            }

            // The discount label falls back to the literal text "Sin descunto" when the client has
            // no discount.
            ViewBag.NombreDesc = orderOut.Cliente.CustomerDisc == null ? "Sin descunto" : orderOut.Cliente.CustomerDisc.Name;

            if (orderOut.OrderStatus.Id==1) {
                var Cliente = await _orderOutFramework.DetailsCliente(orderOut.Cliente.Id);
                if(Cliente.CustomerDisc!=null)
                {
                    if (orderOut.IsDiscountCliente == true) {
                        orderOut.Descuento_cliente = Cliente.CustomerDisc.Discount;
                    }
                    else {
                        orderOut.Descuento_cliente = 0;
                    }
                    
                } else
                {
                    orderOut.Descuento_cliente = 0;
                }
                // Leaves the value from the branches above unless the client has no discount, in
                // which case it is 0 again.
                orderOut.Descuento_cliente = orderOut.Descuento_cliente = Cliente.CustomerDisc==null? 0 : orderOut.Descuento_cliente;

                // Editdesc persists the refreshed discount, so opening Details on a status 1 order
                // writes to the database.
                await _orderOutFramework.Editdesc(orderOut);
            }

            return View("Details", viewModelOrderDetails(orderOut));
        }

        [ActionAuthorize]
        public async Task<ActionResult> Print(int id)
        {
            OrderOut orderOut = await _orderOutFramework.Details(id);

            if (orderOut == null)
            {
                return RedirectToAction("Index");
            }

            // Unlike Details, the label is null here when the client has no discount.
            ViewBag.NombreDesc = orderOut.Cliente.CustomerDisc?.Name;

            return View("Print", viewModelOrderDetails(orderOut));
        }

        /// <summary>
        /// Orders with status 5 or 3 cannot be edited and redirect to the index, as does a missing
        /// order. The drop-downs match those built by Create.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> Edit(int id)
        {
            OrderOut orderOut = await _orderOutFramework.Details(id);

            if (orderOut == null || orderOut.OrderStatus.Id==5 || orderOut.OrderStatus.Id == 3)
            {
                return RedirectToAction("Index");
            }
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            ViewBag.saleschannel = new SelectList(await _saleschannel.GetList(), "Id", "Name");
            ViewBag.adjustments = new SelectList(await _adjutmentTypesFramework.GetList(), "Id", "Name");
            ViewBag.cliente = new SelectList((await _clienteFramework.GetList()).Select(x => new
            {
                Id = x.Id,
                Nombre = (x.FirstName + "   -   " + (x.CustomerDisc == null ? 0 : x.CustomerDisc.Discount) +"%   Descuento")
            }), "Id", "Nombre");
            ViewBag.sellers = new SelectList(await _seller_Framewor.ListSeller(), "Id", "FullName");

            return View("Edit", viewModelOrderDetails(orderOut));

        }

        /// <summary>
        /// Saves an edited shipping order. Employee and status are taken from the stored order, so
        /// a post cannot change them. The discount is recomputed as in Create.
        /// </summary>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(OrderOut_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var orderOut = await _orderOutFramework.Details(viewModel.OrderOut_Id);
                    viewModel.Employee_Id = orderOut.Employee.Id;
                    viewModel.OrderStatus_Id = orderOut.OrderStatus.Id;
                    // Same date handling as Create: the posted day is kept and the time becomes
                    // the current clock time.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    viewModel.Adjustment_Id = viewModel.IsAnAdjustment == false ? 0 : viewModel.Adjustment_Id;
                    viewModelOrderOutCreateUpdate(orderOut, viewModel);

                    var Cliente = await _orderOutFramework.DetailsCliente(viewModel.Cliente_Id);

                    if (Cliente.CustomerDisc != null)
                    {
                        orderOut.Descuento_cliente = Cliente.CustomerDisc.Discount;
                    }
                    else
                    {
                        orderOut.Descuento_cliente = 0;
                    }

                    // When IsDiscountCliente is false the discount is 0; otherwise it is the
                    // client's current discount, or 0 when the client has none.
                    orderOut.Descuento_cliente = viewModel.IsDiscountCliente == false ? 0 : orderOut.Descuento_cliente = Cliente.CustomerDisc == null ? 0 : Cliente.CustomerDisc.Discount;

                    await _orderOutFramework.Edit(orderOut);
                    // Stock is taken out for every line currently on the order after the edit is
                    // saved, followed by product verification.
                    List<OrderDetails> details = orderOut.OrderDetails.ToList();
                    await _inventoryManagement.RemoveListQtyToStock(details);
                    await _inventoryManagement.VerifyProductList(details);

                    ModelState.Clear();
                    return Json(new { success = true, mensaje = "Orden guardada correctamente." });
                }
                return Json(new { success = false, mensaje = "Asegúrese de completar los datos.", JsonRequestBehavior.AllowGet });
            }
            catch (Exception er)
            {
                _Logger.LogTexto("ShippingOrdersController : Edit => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return Json(new { success = false, mensaje = er.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// Confirms an order. Lines whose status is 3 or 4 are skipped, and of the rest only lines
        /// not yet verified have stock removed and are re-verified. Verified lines are left alone,
        /// so their stock is not taken twice.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> ConfirmOrder(int orderId)
        {
            OrderOut orderOut = await _orderOutFramework.Details(orderId);

            if (orderOut == null)
            {
                return Json(new { success = false, mensaje = "El contenido no está disponible.", JsonRequestBehavior.AllowGet });
            }
            try
            {
                foreach (var item in orderOut.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4))
                {
                    if (item.IsVerified == false)
                    {
                        await _inventoryManagement.RemoveQtyToStock(item);
                        await _inventoryManagement.VerifyProductList(new List<OrderDetails>() { item });
                    }
                }

                // The order itself is confirmed only after every line's stock change has
                // succeeded; an exception in the loop skips confirmation and returns the message.
                await _orderOutFramework.ConfirmOrder(orderId);
                return Json(new { success = true, mensaje = "Orden confirmada correctamente." });
            }
            catch (Exception er)
            {
                _Logger.LogTexto("ShippingOrdersController : ConfirmOrder => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return Json(new { success = false, mensaje = er.Message, JsonRequestBehavior.AllowGet });
            }
        }

        /// <summary>
        /// Cancels an order. Stock is returned for lines not in status 3 or 4 first, then every
        /// line is cancelled, then the order. Returning stock first matters because the filter
        /// reads each line's current status.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> CancelOrder(int orderId)
        {
            OrderOut orderOut = await _orderOutFramework.Details(orderId);

            if (orderOut == null)
            {
                return Json(new { success = false, mensaje = "El contenido no está disponible.", JsonRequestBehavior.AllowGet });
            }
            try
            {
                foreach (var item in orderOut.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4))
                {
                    await _inventoryManagement.AddQtyToStock(item);
                    await _inventoryManagement.VerifyProductList(new List<OrderDetails>() { item });
                }

                // Every line is cancelled here, including lines in status 3 or 4 whose stock was
                // not touched above.
                foreach (var item in orderOut.OrderDetails.ToList())
                {
                        await _orderDetailsFramework.CancelItem(item.Id);
                }

                await _orderOutFramework.CancelOrder(orderId);

                return Json(new { success = true, mensaje = "Pedido cancelado correctamente." });
            }
            catch (Exception er)
            {
                _Logger.LogTexto("ShippingOrdersController : CancelOrder => " + er.Message + " : " + er.Source + " : " + er.StackTrace);
                return Json(new { success = false, mensaje = er.Message, JsonRequestBehavior.AllowGet });
            }
        }

        #region GenericMethods

        /// <summary>
        /// Builds the display model for an order. Related entities that may be missing fall back to
        /// 0, "---", " " or "N/A". Employee, client and order status are read directly.
        /// </summary>
        private OrderOut_ViewModel viewModelOrderDetails(OrderOut orderOut)
        {
            var viewModel = new OrderOut_ViewModel()
            {
                OrderOut_Id = orderOut.Id,
                Date = orderOut.Date,
                TrackingNumber = orderOut.TrackingNumber,
                PONumber = orderOut.PONumber,
                InvoiceNumber = orderOut.InvoiceNumber,
                BoxQuantity = orderOut.BoxQuantity == null? 0 : orderOut.BoxQuantity,
                Notes = orderOut.Notes,
                Register = orderOut.SystemFields.CreationDate,
                LastUpdate = orderOut.SystemFields.ModificationDate,
                IsAnAdjustment = orderOut.IsAnAdjustment,
                Deliver_Id = orderOut.Deliver == null ? 0 : orderOut.Deliver.Id,
                DeliverName = orderOut.Deliver == null ? "---" : orderOut.Deliver.CompanyName,
                Employee_Name = orderOut.Employee.Name + " " + orderOut.Employee.LastName,
                OrderStatus_Id = orderOut.OrderStatus == null ? 0 : orderOut.OrderStatus.Id,
                OrderStatus_Name = orderOut.OrderStatus == null ? "---" : orderOut.OrderStatus.Name,
                AdjustmentName = orderOut.AdjustmentTypes == null ? " " : orderOut.AdjustmentTypes.Name,
                Adjustment_Id = orderOut.AdjustmentTypes == null ? 0 : orderOut.AdjustmentTypes.Id,
                Cliente_Id = orderOut.Cliente == null ? 0 : orderOut.Cliente.Id,
                Sales_Channel_Id = orderOut.SalesChannel == null ? 0 : orderOut.SalesChannel.Id,
                Total = orderOut.OrderDetails.ToList().Sum(x => x.SalePrice * x.AmountSent),
                ListItems = orderOut.OrderDetails.ToList(),
                Cliente_Name = orderOut.Cliente.FirstName + " " + orderOut.Cliente.LastName,
                Cliente_Desc = orderOut.Descuento_cliente, 
                Seller_Id = orderOut.Seller==null? 0 : orderOut.Seller.Id,
                IsDiscountCliente = orderOut.IsDiscountCliente,
                Seller_Name = orderOut.Seller == null ? "N/A" : orderOut.Seller.FullName
                
            };
            // For orders not in status 3, lines in status 3 or 4 are dropped from the list and
            // from the totals. Each line's own percent (Descuento_Id) is applied before the client
            // percent.
            if (orderOut.OrderStatus.Id != 3)
            {
                var FilterCancel = orderOut.OrderDetails.ToList().Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList();

                double? total = 0;
                foreach (var item in FilterCancel)
                {
                    // Example: price 50 × 2 sent = 100; with Descuento_Id 10 the line discount is
                    // 10 × 100 / 100 = 10, so the line adds 90.
                    var items = item.SalePrice*item.AmountSent;
                    var iidesc = item.Descuento_Id * items;
                    var iidesc2 = iidesc / 100;
                    var iidesc3 = items - iidesc2;


                    total += iidesc3;
                }
                // The client percent applies to the sum of discounted lines. Example: total 90 and
                // Descuento_cliente 5 gives 4.5 off, so TotalClienteDesc is 85.5.
                var desc = total * orderOut.Descuento_cliente;
                var desc2 = 100;
                var desc3 = desc / desc2;

                viewModel.TotalClienteDesc = total - desc3;

                viewModel.Total = total;
                // The item list shown matches the lines counted in the totals.
                viewModel.ListItems = viewModel.ListItems.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList();
            }

            // Only payments whose receipt status is 1 count as paid. Example: 85.5 due and 40 paid
            // leaves TotalRes 45.5.
            double totalpagos = (double)orderOut.OrderOutPayment.Where(x => x.ReceiptStatus.Id == 1).Sum(x => x.Qty);
            // TotalClienteDesc is only assigned in the branch above, so for status 3 orders this
            // uses whatever value the new view model already held.
            viewModel.TotalRes = viewModel.TotalClienteDesc - totalpagos;

            return viewModel;
        }

        /// <summary>
        /// Copies form values onto the entity. Related entities become new objects carrying only
        /// the Id, and nullable ids that are null become 0. Egresos, Concepto and Descuento_cliente
        /// are not copied, so callers set them themselves.
        /// </summary>
        private void viewModelOrderOutCreateUpdate(OrderOut orderOut, OrderOut_ViewModel viewModel)
        {
            orderOut.Date = viewModel.Date;
            orderOut.TrackingNumber = viewModel.TrackingNumber;
            orderOut.PONumber = viewModel.PONumber;
            orderOut.InvoiceNumber = viewModel.InvoiceNumber;
            orderOut.BoxQuantity = viewModel.BoxQuantity;
            orderOut.Notes = viewModel.Notes;
            orderOut.IsAnAdjustment = viewModel.IsAnAdjustment;
            orderOut.Deliver = new Deliver() { Id = viewModel.Deliver_Id.GetValueOrDefault() };
            orderOut.Employee = new Employee() { Id = viewModel.Employee_Id };
            orderOut.OrderStatus = new OrderStatus() { Id = viewModel.OrderStatus_Id };
            orderOut.AdjustmentTypes = new AdjustmentTypes() { Id = viewModel.Adjustment_Id.GetValueOrDefault() };
            orderOut.Cliente = new Cliente() { Id = viewModel.Cliente_Id };
            orderOut.Seller = new Seller() { Id = viewModel.Seller_Id };
            // The stored Total comes from the view model's remaining balance, or 0 when it is
            // null.
            orderOut.Total = viewModel.TotalRes.GetValueOrDefault();

            orderOut.SalesChannel = new SalesChannel() { Id = viewModel.Sales_Channel_Id.GetValueOrDefault() };
            orderOut.IsDiscountCliente = viewModel.IsDiscountCliente;
        }
        #endregion

    }
}
