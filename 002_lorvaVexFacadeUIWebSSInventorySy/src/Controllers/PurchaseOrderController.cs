/*
 * Serves the purchase-order screens. It provides a server-side DataTables list endpoint, GET views
 * for creating, editing, viewing and printing an order, and AJAX POST actions that save an order
 * or move it between statuses. Nearly every action starts by loading the order through
 * _purchaseOrder.Details and then hands the work to framework objects built in the constructor.
 * Create and Edit copy the posted view model onto the entity with
 * viewModelPurchaseOrderCreateUpdate. The detail and print views use mapping helpers that drop
 * Inactivo and Cancelado lines from totals unless the whole order is Cancelado. CloseOrder writes
 * an OrderIn entry and its OrderDetails from the active lines before it marks the purchase order
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using Microsoft.AspNet.Identity;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    [ActionAuthorize]
    public class PurchaseOrderController : Controller
    {
        /// <summary>
        /// Writes a text log at the file mapped from ~/Logs/Log.txt. The catch blocks use it to
        /// record the exception message, source and stack trace before they return an error result.
        /// </summary>
        private readonly GS1Mx.Framework.Generic.Logger _Logger;
        /// <summary>
        /// Produces the base64 barcode image that Details, Print and PrintReceipts put on the
        /// loaded order before mapping it.
        /// </summary>
        private readonly BarcodeOrder _barcodeOrder;
        /// <summary>
        /// Orders the filtered DataTables rows by the column and direction given in the request.
        /// </summary>
        private readonly SortDataTable _sortDataTable;
        private readonly Supplier_Framework _supplierFramework;
        private readonly Deliver_Framework _deliverFramework;
        private readonly Employee_Framework _employeeFramework;
        /// <summary>
        /// Main entry point for purchase orders: loading with Details, Create, Edit, and the
        /// ConfirmOrder, AcceptOrder, ManageOrder, CloseOrder and CancelOrder status changes.
        /// </summary>
        private readonly PurchaseOrder_Framework _purchaseOrder;
        /// <summary>
        /// Used only by CloseOrder, to create the entry order whose Id its detail lines then
        /// reference.
        /// </summary>
        private readonly OrderIn_Framework _orderInFramework;
        private readonly OrderDetails_Framework _orderDetailsFramework;
        private readonly InventoryManagement_Framework _inventoryManagement;
        /// <summary>
        /// Supplies the receipt rows listed by PrintReceipts.
        /// </summary>
        private readonly PurchaseOrderReceipts_Framework _receiptsFramework;
        /// <summary>
        /// Attaches the current user's pending items to a newly created order and cancels an
        /// order's lines in CancelOrder.
        /// </summary>
        private readonly PurchaseOrderDetails_Framework _purchaseOrderDetailsFramework;
        //Construcor
        public PurchaseOrderController()
        {
            // The controller builds every collaborator itself rather than receiving it, so each
            // controller instance gets its own set. Swapping one of them means changing this
            // constructor.
            _orderInFramework = new OrderIn_Framework();
            _barcodeOrder = new BarcodeOrder();
            _orderDetailsFramework = new OrderDetails_Framework();
            _sortDataTable = new SortDataTable();
            _supplierFramework = new Supplier_Framework();
            _deliverFramework = new Deliver_Framework();
            _employeeFramework = new Employee_Framework();
            _purchaseOrder = new PurchaseOrder_Framework();
            _inventoryManagement = new InventoryManagement_Framework();
            _receiptsFramework = new PurchaseOrderReceipts_Framework();
            _purchaseOrderDetailsFramework = new PurchaseOrderDetails_Framework();
            _Logger = new GS1Mx.Framework.Generic.Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        /// <summary>
        /// CARGA LOS DATOS DEL SERVIDORSIDE DEL INDEXPURCHASEORDER
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> GetListOrders(IDataTablesRequest request, int filterBy, string startDate, string endDate)
        {
            // Loads every purchase order. Numbering, filtering, sorting and paging then all run in
            // memory on that full list.
            IEnumerable<PurchaseOrder_DataTable> data = await _purchaseOrder.GetListPurchaseOrdersDataTable();
            var actualza = new List<PurchaseOrder_DataTable>();
            // Id_od is renumbered from 1 in load order, overwriting whatever was loaded, before
            // any filter runs. The third loaded row keeps number 3 even when it is the only row
            // that passes the search.
            int count = 1;
            foreach (var item in data.ToList())
            {
                item.Id_od = count++;
                actualza.Add(item);
            }
            // Applies the date range and the IsCreatedByGW choice first, and the free-text search
            // after that.
            IEnumerable<PurchaseOrder_DataTable> dataFilter = DataFilter(actualza, request.Search.Value, filterBy, startDate, endDate);
            // A row is kept if any listed field contains the search text. Numbers use their
            // default ToString and dates use MM/dd/yyyy, so typing "03/" matches every March date.
            // Those comparisons are case-sensitive, while the null-coalesced text fields and
            // Status are lowercased. A missing EstimatedDate gives null, which is not == true, so
            // it never matches. An empty search value matches every row, because Contains("") is
            // true for any string.
            IEnumerable<PurchaseOrder_DataTable> filteredData = dataFilter.Where(_item => _item.PurchaseOrder_Id.ToString().Contains(request.Search.Value)
            || (_item.BarcodeOrder ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || (_item.Supplier ?? "").ToLower().Contains(request.Search.Value.ToLower())
            || _item.Date.ToString("MM/dd/yyyy").Contains(request.Search.Value)
            || _item.EstimatedDate?.ToString("MM/dd/yyyy").Contains(request.Search.Value) == true
            || _item.Qty.ToString().Contains(request.Search.Value)
            || _item.Total.ToString().Contains(request.Search.Value)
            || _item.Status.ToLower().Contains(request.Search.Value.ToLower()));
            // Sorting runs on the already searched rows, so paging below slices the sorted result.
            IEnumerable<PurchaseOrder_DataTable> dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // response creation. To create your response you need to reference your request, to avoid
            // request/response tampering and to ensure response will be correctly created.
            IEnumerable<PurchaseOrder_DataTable> dataPage = dataResults
                .Skip(request.Start)
                .Take(request.Length);
            // The total count is the whole renumbered list and the filtered count is after both
            // filter stages. filteredData is a deferred query, so Count() runs every predicate
            // again here. The page rows come from the sorted sequence, e.g. Start 20 and Length 10
            // give rows 21 to 30.
            DataTablesResponse response = DataTablesResponse.Create(request, actualza.Count(), filteredData.Count(), dataPage);
            // AllowGet is needed because the DataTables request reaches this action by GET.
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
            // Value field is Id and display text is Company or CompanyName. The same two lists are
            // built again in the Edit GET action.
            ViewBag.supplier = new SelectList(await _supplierFramework.ListSuppliers(), "Id", "Company");
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            return View();
        }

        /// <summary>
        ///   Este metodo es llamado por ajax y realiza los respectivos save
        ///   de la orden de compra y sus detalles
        /// </summary>
        /// <param name="viewModel">El ViewModel con los datos del form</param>
        /// <returns> Mensaje de operacion satisfactoria </returns>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(PurchaseOrder_ViewModel viewModel)
        {
            try
            {
                // An invalid model returns Success false as JSON instead of re-rendering the form,
                // because the caller is an AJAX request.
                if (ModelState.IsValid)
                {
                    var purchaseOrder = new PurchaseOrder();
                    // Every new order starts with status id 1, whatever the form posted.
                    viewModel.OrderStatus_Id = 1;
                    // The employee is found from the logged-in user's Identity id. If no employee
                    // matches, reading employee.Id throws, and the catch block turns that into an
                    // error message.
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    viewModel.Employee_Id = employee.Id;
                    // Convert.ToBoolean(1) is true, so every order created here is flagged
                    // IsCreatedByGW.
                    viewModel.IsCreatedByGW = Convert.ToBoolean(1);
                    // The posted date carries only the day. The current time of day is added to
                    // it, so a day posted as midnight while the clock reads 14:30 is stored as
                    // that day at 14:30.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date).AddTicks(DateTime.Now.TimeOfDay.Ticks);
                    viewModel.EstimatedDate = Convert.ToDateTime(viewModel.EstimatedDate);
                    // Copies the prepared view-model values onto the new entity, including id-only
                    // stub references for deliver, employee, status and supplier.
                    viewModelPurchaseOrderCreateUpdate(purchaseOrder, viewModel);
                    // Must run before the pending items are attached, because AcceptedItems
                    // receives purchaseOrder.Id from the entity saved here.
                    await _purchaseOrder.Create(purchaseOrder);

                    //Items aceptados
                    var listItems = await _purchaseOrderDetailsFramework.ListItemsPendingPurchaseOrderDetails(User.Identity.GetUserId(), null, 0);
                    await _purchaseOrderDetailsFramework.AcceptedItems(listItems, purchaseOrder.Id);
                    // Clearing ModelState after a successful save keeps posted values from leaking
                    // into later rendering on this request.
                    ModelState.Clear();
                    return Json(new { Success = true, ResultSet = "Orden guardada correctamente." });
                }
                return Json(new { Success = false, ResultSet = "Asegúrese de completar los datos." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                // The raw exception message goes back to the AJAX caller as ResultSet.
                return Json(new { Success = false, ResultSet = ex.Message }, JsonRequestBehavior.DenyGet);
            }

        }

        [ActionAuthorize]
        public async Task<ActionResult> Details(int id)
        {
            PurchaseOrder purchaseOrder = await _purchaseOrder.Details(id);
            // A missing order or one in Cerrado status goes back to the list. A Cancelado order
            // can still be viewed here, though Edit refuses it.
            if (purchaseOrder == null || purchaseOrder.OrderStatus.Id == (int)enumOrderStatus.Cerrado)
            {
                return RedirectToAction("Index");
            }
            // EnableWorking is true when at least one Confirmado line is a new product that is not
            // yet matched. Lines with any other status are ignored, and so are lines whose
            // IsNewProduct is false or null.
            ViewBag.EnableWorking = purchaseOrder.PurchaseOrderDetails.Where(x => x.OrderDetailsStatus.Id == (int)enumOrderDetailsStatus.Confirmado).Any(x => (x.IsNewProduct == true && !x.ProductIsMatched));
            // The barcode is built from the creation date and id with qrlong 6 and set on the
            // loaded entity. viewModelOrderDetail then copies it into the view model.
            purchaseOrder.BarcodeOrder = _barcodeOrder.GetBarcodeBase64(qrlong: 6, date: purchaseOrder.SystemFields.CreationDate, id: purchaseOrder.Id);
            return View("Details", viewModelOrderDetail(purchaseOrder));
        }

        [ActionAuthorize]
        public async Task<ActionResult> GetOrderHistory(int id)
        {
            try
            {
                PurchaseOrder purchaseOrder = await _purchaseOrder.Details(id);
                if (purchaseOrder == null) return RedirectToAction("Index");
                // The partial view gets only the order id through ViewBag and no model. The lookup
                // above serves only to check that the order exists.
                ViewBag.PurchaseOrder_Id = purchaseOrder.Id;
                return View("_GetOrderHistory");
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : PrintOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        ///  Método utilizado para generar el reporte PDF de la orden de compra
        /// </summary>
        /// <param name="id">Es el identificador de la orden de compra</param>
        /// <returns></returns>
        [ActionAuthorize]
        public async Task<ActionResult> Print(int id)
        {
            try
            {
                PurchaseOrder purchaseOrder = await _purchaseOrder.Details(id);
                if (purchaseOrder == null) return RedirectToAction("Index");

                // Same barcode step as Details. Unlike Details, the Print view is served for
                // Cerrado orders too.
                purchaseOrder.BarcodeOrder = _barcodeOrder.GetBarcodeBase64(qrlong: 6, date: purchaseOrder.SystemFields.CreationDate, id: purchaseOrder.Id);
                return View("Print", viewModelOrderDetail(purchaseOrder));
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : Print => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return RedirectToAction("Index");
            }
        }

        public async Task<ActionResult> PrintReceipts(int id)
        {
            try
            {
                PurchaseOrder purchaseOrder = await _purchaseOrder.Details(id);
                if (purchaseOrder == null) return RedirectToAction("Index");

                purchaseOrder.BarcodeOrder = _barcodeOrder.GetBarcodeBase64(qrlong: 6, date: purchaseOrder.SystemFields.CreationDate, id: purchaseOrder.Id);

                // Receipts are loaded by the requested id. They are attached to the lighter header
                // view model, which has no ListItems and no requested or remaining totals.
                IEnumerable<OrderReceiptsByOrder_DataTable> data = await _receiptsFramework.GetListReceiptsByOrder(id);
                var viewModel = viewModelPurchaseOrder_Detail(purchaseOrder);
                viewModel.ListReceipts = data;
                return View("PrintReceipts", viewModel);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : PrintReceipts => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return RedirectToAction("Index");
            }
        }

        [ActionAuthorize]
        public async Task<ActionResult> Edit(int id)
        {
            PurchaseOrder purchaseOrder = await _purchaseOrder.Details(id);
            // Cerrado and Cancelado orders cannot be edited, so both redirect to the list.
            if (purchaseOrder == null || purchaseOrder.OrderStatus.Id == (int)enumOrderStatus.Cerrado || purchaseOrder.OrderStatus.Id == (int)enumOrderStatus.Cancelado)
            {
                return RedirectToAction("Index");
            }
            ViewBag.supplier = new SelectList(await _supplierFramework.ListSuppliers(), "Id", "Company");
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            return View("Edit", viewModelOrderDetail(purchaseOrder));
        }

        /// <summary>
        ///   Este metodo es llamado por ajax y realiza los respectivos edit
        ///   de la orden de compra
        /// </summary>
        /// <param name="viewModel">El ViewModel con los datos del form</param>
        /// <returns> Mensaje de operacion satisfactoria </returns>
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(PurchaseOrder_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Reloads the stored order so the fields the form must not change come from
                    // the database. If the id is not found, the next line throws and the catch
                    // block returns the message.
                    var purchaseOrder = await _purchaseOrder.Details(viewModel.PurchaseOrder_Id);
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());
                    // The original employee is kept. The current user's employee id is used only
                    // when the stored order has none.
                    viewModel.Employee_Id = (purchaseOrder.Employee != null) ? purchaseOrder.Employee.Id : employee.Id;
                    // Each branch of this nested conditional yields the posted Deliver_Id, since
                    // the equal-id branch returns the same number. The next line works the same
                    // way for Supplier_Id, so the posted deliver and supplier are what get saved.
                    viewModel.Deliver_Id = (purchaseOrder.Deliver != null) ? (viewModel.Deliver_Id == purchaseOrder.Deliver.Id) ? purchaseOrder.Deliver.Id : viewModel.Deliver_Id : viewModel.Deliver_Id;
                    viewModel.Supplier_Id = (purchaseOrder.Supplier != null) ? (viewModel.Supplier_Id == purchaseOrder.Supplier.Id) ? purchaseOrder.Supplier.Id : viewModel.Supplier_Id : viewModel.Supplier_Id;
                    // IsCreatedByGW and the status always come from the stored order, so editing
                    // cannot change either one.
                    viewModel.IsCreatedByGW = purchaseOrder.IsCreatedByGW;
                    viewModel.OrderStatus_Id = purchaseOrder.OrderStatus.Id;
                    viewModel.EstimatedDate = Convert.ToDateTime(viewModel.EstimatedDate);

                    // Only the day part is compared. A new day gets the current time of day added,
                    // as in Create. An unchanged day keeps the stored Date with its original time,
                    // so re-saving does not move the order's time.
                    if (viewModel.Date.Date != purchaseOrder.Date.Date)
                        viewModel.Date = Convert.ToDateTime(viewModel.Date).AddTicks(DateTime.Now.TimeOfDay.Ticks);
                    else viewModel.Date = purchaseOrder.Date;
                    // Overwrites the loaded entity's fields and replaces its deliver, employee,
                    // status and supplier references with new objects that carry only ids.
                    viewModelPurchaseOrderCreateUpdate(purchaseOrder, viewModel);
                    await _purchaseOrder.Edit(purchaseOrder);
                    ModelState.Clear();
                    return Json(new { Success = true, ResultSet = "Orden guardada correctamente." });
                }
                return Json(new { Success = false, ResultSet = "Asegúrese de completar los datos." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { Success = false, ResultSet = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        ///   Este metodo se llama por ajax y realiza la confirmacion
        ///   de una orden de compra si es que esta se encuentra creada
        /// </summary>
        /// <returns> Mensaje de operacion satisfactoria </returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<ActionResult> Confirm(int orderId)
        {
            try
            {
                var order = await _purchaseOrder.Details(orderId);
                // Only checks that the order exists. Whether the status change is allowed from the
                // current status is left to ConfirmOrder.
                if (order != null)
                {
                    await _purchaseOrder.ConfirmOrder(orderId);
                    return Json(new { Success = true, ResultSet = "Orden confirmada correctamente." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Success = false, ResultSet = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { Success = false, ResultSet = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<ActionResult> AcceptOrder(int orderId)
        {
            try
            {
                var order = await _purchaseOrder.Details(orderId);
                // Same existence-only check as Confirm before handing the change to AcceptOrder.
                if (order != null)
                {
                    await _purchaseOrder.AcceptOrder(orderId);
                    return Json(new { Success = true, ResultSet = "Orden aceptada correctamente." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Success = false, ResultSet = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { Success = false, ResultSet = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<ActionResult> ManageOrder(int orderId)
        {
            try
            {
                var order = await _purchaseOrder.Details(orderId);
                // Same pattern as AcceptOrder, but it calls ManageOrder and replies with the same
                // success text.
                if (order != null)
                {
                    await _purchaseOrder.ManageOrder(orderId);
                    return Json(new { Success = true, ResultSet = "Orden aceptada correctamente." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Success = false, ResultSet = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { Success = false, ResultSet = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        ///   Este metodo se llama por ajax y realiza el cierre de orden
        ///   ademas registra la orden de compra creada en la tabla de entrada realiza dicho registro
        ///   en base a la orden de compra para posteriormente crear los detalles de orden de entrada
        /// </summary>
        /// <param name="orderId">El identificador de la orden de compra</param>
        /// <returns> Mensaje de operacion satisfactoria </returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<ActionResult> CloseOrder(int orderId)
        {
            try
            {
                var order = await _purchaseOrder.Details(orderId);
                // A closed or cancelled order has already given its entry order, or must not give one.
                if (order != null && order.OrderStatus.Id != (int)enumOrderStatus.Cerrado && order.OrderStatus.Id != (int)enumOrderStatus.Cancelado)
                {
                    // Keeps only lines that are neither Inactivo nor Cancelado. The query is
                    // deferred and runs when the Select below builds the entry lines.
                    var purchaseOrderDetails = order.PurchaseOrderDetails
                        .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado);

                    // The entry order copies the purchase order's tracking number, box count,
                    // notes, deliver, employee and supplier. PONumber holds the purchase order id
                    // as a string, the status is fixed at id 5, and the adjustment type uses id 0.
                    var entryOrder = new OrderIn()
                    {
                        Date = DateTime.Now,
                        TrackingNumber = order.TrackingNumber,
                        PONumber = order.Id.ToString(),
                        BoxQuantity = order.BoxQuantity,
                        Notes = order.Notes,
                        Deliver = order.Deliver,
                        Employee = order.Employee,
                        OrderStatus = new OrderStatus() { Id = 5 },
                        IsAnAdjustment = false,
                        AdjustmentTypes = new AdjustmentTypes() { Id = 0 },
                        Supplier = order.Supplier,
                    };

                    // Must run before the lines are built, because each OrderDetails points at
                    // entryOrder.Id through an id-only OrderIn.
                    await _orderInFramework.Create(entryOrder);
                    // Builds one entry line per active purchase line. It copies requested and
                    // received amounts, converts PurchasePrice to double, and marks each line
                    // verified, Confirmado and OrdenEntrada. The box-condition, outgoing-order and
                    // consignment references use id 0.
                    var listOrderDetails = purchaseOrderDetails.Select(item => new OrderDetails
                    {
                        RequestedAmount = item.RequestedAmount,
                        ReceivedAmount = item.ReceivedAmount,
                        PurchasePrice = Convert.ToDouble(item.PurchasePrice),
                        Notes = item.Notes,
                        IsVerified = true,
                        Employee = order.Employee,
                        Product = item.Product,
                        BoxConditions = new BoxConditions() { Id = 0 },
                        OrderIn = new OrderIn() { Id = entryOrder.Id },
                        OrderOut = new OrderOut() { Id = 0 },
                        OrderDetailsStatus = new OrderDetailsStatus() { Id = (int)enumOrderDetailsStatus.Confirmado },
                        OrderType = new OrderType() { Id = (int)enumOrderType.OrdenEntrada },
                        OrderConsignacion = new OrderConsignacion() { Id = 0}
                    }).ToList();

                    await _orderDetailsFramework.AddItemByRange(listOrderDetails);
                    // The purchase order is closed only after the entry order and its lines are
                    // written. If either write throws, the catch returns the error and this call
                    // is never made.
                    await _purchaseOrder.CloseOrder(orderId);
                    return Json(new { Success = true, ResultSet = "Orden cerrada correctamente." }, JsonRequestBehavior.AllowGet);
                }
                // Reached for a missing order and for one already Cerrado or Cancelado.
                return Json(new { Success = false, ResultSet = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrdersController : ConfirmOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { Success = false, ResultSet = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        ///   Este metodo se llama por ajax y realiza la cancelacion
        ///   de orden de compra acompañado de cancelar los detalles que se encuentra asociados a esta
        /// </summary>
        /// <param name="orderId">El identificador de la orden de compra</param>
        /// <returns> Mensaje de operacion satisfactoria </returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<ActionResult> CancelOrder(int orderId)
        {
            try
            {
                var order = await _purchaseOrder.Details(orderId);
                if (order != null)
                {
                    // The lines are cancelled first, then the order itself. If the lookup returns
                    // null, the line step is skipped and only the order is cancelled.
                    var details = await _purchaseOrderDetailsFramework.GetDetailsPurchaseOrder(orderId);
                    if (details != null)
                    {
                        await _purchaseOrderDetailsFramework.CancelRangeItems(details.ToList());
                    }
                    await _purchaseOrder.CancelOrder(orderId);
                    return Json(new { Success = true, ResultSet = "Pedido cancelado correctamente." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Success = false, ResultSet = "El contenido no está disponible." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderController : CancelOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { Success = false, ResultSet = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Ignores the search argument, since the text search is done by the caller. It filters
        /// only by date range and by the filterBy choice.
        /// </summary>
        private IEnumerable<PurchaseOrder_DataTable> DataFilter(IEnumerable<PurchaseOrder_DataTable> data, string search, int filterBy, string startDate, string endDate)
        {
            IEnumerable<PurchaseOrder_DataTable> filteredData = null;
            // The range applies only when both strings differ from "". A null string passes this
            // test, and Convert.ToDateTime(null) gives DateTime.MinValue. Text that cannot be
            // parsed throws FormatException, and GetListOrders has no catch to stop it.
            if (startDate != "" && endDate != "")
            {
                DateTime newStartDate = Convert.ToDateTime(startDate);
                DateTime newEndDate = Convert.ToDateTime(endDate);
                // Compares whole days and includes both ends. A start and end on the same day keep
                // every order from that day, whatever its time.
                filteredData = data.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }
            else filteredData = data;
            // filterBy 2 keeps only rows with IsCreatedByGW true, 3 keeps only false, and any
            // other value leaves the rows as they are.
            switch (filterBy)
            {
                case 2:
                    filteredData = filteredData.Where(x => x.IsCreatedByGW == Convert.ToBoolean(1));
                    break;
                case 3:
                    filteredData = filteredData.Where(x => x.IsCreatedByGW == Convert.ToBoolean(0));
                    break;
            }
            return filteredData;
        }
 

        /// <summary>
        ///   Este metodo crea un PurchaseOrder_ViewModel en base a la entidad PurchaseOrder, con sus totales
        ///   y la lista de sus detalles
        /// </summary>
        /// <param name="purchaseOrder">Recibe la entidad de PurchaseOrder para convertirla al viewmodel de detalles</param>
        /// <returns> Entidad de PurchaseOrder_ViewModel con los datos requeridos</returns>
        private PurchaseOrder_ViewModel viewModelOrderDetail(PurchaseOrder purchaseOrder)
        {
            // A missing deliver, employee, status or supplier shows as "---" with id 0, and a null
            // BoxQuantity becomes 0. The three totals first cover every line. For example, one
            // line requesting 10, receiving 4 at price 2.5 gives TotalRequested 25, Total 10 and
            // Remaining 15.
            var viewPO = new PurchaseOrder_ViewModel()
            {
                PurchaseOrder_Id = purchaseOrder.Id,
                Date = purchaseOrder.Date,
                EstimatedDate = purchaseOrder.EstimatedDate,
                ArrivalDate = purchaseOrder.ArrivalDate,
                BarcodeOrder = purchaseOrder.BarcodeOrder,
                TrackingNumber = purchaseOrder.TrackingNumber,
                PONumber = purchaseOrder.PONumber,
                BoxQuantity = purchaseOrder.BoxQuantity.GetValueOrDefault(),
                InvoiceNumber = purchaseOrder.InvoiceNumber,
                Notes = purchaseOrder.Notes,
                Register = purchaseOrder.SystemFields.CreationDate,
                LastUpdate = purchaseOrder.SystemFields.ModificationDate,
                IsCreatedByGW = purchaseOrder.IsCreatedByGW,
                DeliverName = purchaseOrder.Deliver == null ? "---" : purchaseOrder.Deliver.CompanyName,
                Deliver_Id = purchaseOrder.Deliver == null ? 0 : purchaseOrder.Deliver.Id,
                Employee_Id = purchaseOrder.Employee == null ? 0 : purchaseOrder.Employee.Id,
                EmployeeName = purchaseOrder.Employee == null ? "---" : purchaseOrder.Employee.Name + " " + purchaseOrder.Employee.LastName,
                OrderStatus_Id = purchaseOrder.OrderStatus == null ? 0 : purchaseOrder.OrderStatus.Id,
                OrderStatusName = purchaseOrder.OrderStatus == null ? "---" : purchaseOrder.OrderStatus.Name,
                SupplierName = purchaseOrder.Supplier == null ? "---" : purchaseOrder.Supplier.Company,
                Supplier_Id = purchaseOrder.Supplier == null ? 0 : purchaseOrder.Supplier.Id,
                Total = purchaseOrder.PurchaseOrderDetails.Sum(x => x.ReceivedAmount * x.PurchasePrice),
                TotalRequested = purchaseOrder.PurchaseOrderDetails.Sum(x => x.RequestedAmount * x.PurchasePrice),
                Remaining = (purchaseOrder.PurchaseOrderDetails.Sum(x => x.RequestedAmount * x.PurchasePrice))
                - (purchaseOrder.PurchaseOrderDetails.Sum(x => x.ReceivedAmount * x.PurchasePrice)),
                ListItems = purchaseOrder.PurchaseOrderDetails,
            };
            // For any order not Cancelado, the totals are worked out again and ListItems is cut
            // down, both without Inactivo and Cancelado lines. A Cancelado order keeps the
            // all-lines figures, so its cancelled lines stay visible with their amounts.
            if (purchaseOrder.OrderStatus.Id != (int)enumOrderStatus.Cancelado)
            {
                viewPO.Total = purchaseOrder.PurchaseOrderDetails
                    .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo
                    && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado)
                    .Sum(x => x.PurchasePrice * x.ReceivedAmount);
                viewPO.TotalRequested = purchaseOrder.PurchaseOrderDetails
                    .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo
                    && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado)
                    .Sum(x => x.PurchasePrice * x.RequestedAmount);
                // Remaining is requested value minus received value over the same active lines. It
                // goes negative when more was received than requested.
                viewPO.Remaining = purchaseOrder.PurchaseOrderDetails
                    .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo
                    && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado)
                    .Sum(x => x.PurchasePrice * x.RequestedAmount)
                    - purchaseOrder.PurchaseOrderDetails
                    .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo
                    && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado)
                    .Sum(x => x.PurchasePrice * x.ReceivedAmount);
                // Filters the list already assigned from the entity, so the view gets a new list
                // and the entity's collection is left as it was.
                viewPO.ListItems = viewPO.ListItems
                    .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo
                    && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado)
                    .ToList();
            }
            return viewPO;
        }

        /// <summary>
        ///   Este metodo crea un PurchaseOrder_ViewModel en base a la entidad PurchaseOrder con los datos
        ///   generales de la orden y su total
        /// </summary>
        /// <param name="purchaseOrder">Recibe la entidad de PurchaseOrder para convertirla al viewmodel de detalles</param>
        /// <returns> Entidad de PurchaseOrder_ViewModel con los datos requeridos</returns>
        private PurchaseOrder_ViewModel viewModelPurchaseOrder_Detail(PurchaseOrder purchaseOrder)
        {
            // Maps the same header fields as viewModelOrderDetail but sets only Total, leaving
            // ListItems, TotalRequested and Remaining unset. PrintReceipts fills ListReceipts on
            // it afterwards.
            var viewPO = new PurchaseOrder_ViewModel()
            {
                PurchaseOrder_Id = purchaseOrder.Id,
                Date = purchaseOrder.Date,
                EstimatedDate = purchaseOrder.EstimatedDate,
                ArrivalDate = purchaseOrder.ArrivalDate,
                BarcodeOrder = purchaseOrder.BarcodeOrder,
                TrackingNumber = purchaseOrder.TrackingNumber,
                PONumber = purchaseOrder.PONumber,
                BoxQuantity = purchaseOrder.BoxQuantity.GetValueOrDefault(),
                InvoiceNumber = purchaseOrder.InvoiceNumber,
                Notes = purchaseOrder.Notes,
                Register = purchaseOrder.SystemFields.CreationDate,
                LastUpdate = purchaseOrder.SystemFields.ModificationDate,
                IsCreatedByGW = purchaseOrder.IsCreatedByGW,
                DeliverName = purchaseOrder.Deliver == null ? "---" : purchaseOrder.Deliver.CompanyName,
                Deliver_Id = purchaseOrder.Deliver == null ? 0 : purchaseOrder.Deliver.Id,
                Employee_Id = purchaseOrder.Employee == null ? 0 : purchaseOrder.Employee.Id,
                EmployeeName = purchaseOrder.Employee == null ? "---" : purchaseOrder.Employee.Name + " " + purchaseOrder.Employee.LastName,
                OrderStatus_Id = purchaseOrder.OrderStatus == null ? 0 : purchaseOrder.OrderStatus.Id,
                OrderStatusName = purchaseOrder.OrderStatus == null ? "---" : purchaseOrder.OrderStatus.Name,
                SupplierName = purchaseOrder.Supplier == null ? "---" : purchaseOrder.Supplier.Company,
                Supplier_Id = purchaseOrder.Supplier == null ? 0 : purchaseOrder.Supplier.Id,
                Total = purchaseOrder.PurchaseOrderDetails.Sum(x => x.ReceivedAmount * x.PurchasePrice),
            };
            // Same rule as in viewModelOrderDetail: a non-cancelled order's Total leaves out
            // Inactivo and Cancelado lines, while a Cancelado order's Total counts every line.
            if (purchaseOrder.OrderStatus.Id != (int)enumOrderStatus.Cancelado)
            {
                viewPO.Total = purchaseOrder.PurchaseOrderDetails
                    .Where(x => x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Inactivo
                    && x.OrderDetailsStatus.Id != (int)enumOrderDetailsStatus.Cancelado)
                    .ToList()
                    .Sum(x => x.PurchasePrice * x.ReceivedAmount);
            }
            return viewPO;
        }
        /// <summary>
        /// Shared by Create and Edit. Each related entity is replaced by a new object that carries
        /// only the id from the view model, so an unset id arrives as 0.
        /// </summary>
        private void viewModelPurchaseOrderCreateUpdate(PurchaseOrder purchaseOrder, PurchaseOrder_ViewModel viewModel)
        {
            purchaseOrder.Date = viewModel.Date;
            purchaseOrder.EstimatedDate = viewModel.EstimatedDate;
            purchaseOrder.TrackingNumber = viewModel.TrackingNumber;
            purchaseOrder.PONumber = viewModel.PONumber;
            purchaseOrder.BoxQuantity = viewModel.BoxQuantity;
            purchaseOrder.InvoiceNumber = viewModel.InvoiceNumber;
            purchaseOrder.Notes = viewModel.Notes;
            purchaseOrder.IsCreatedByGW = viewModel.IsCreatedByGW;
            purchaseOrder.Deliver = new Deliver() { Id = viewModel.Deliver_Id };
            purchaseOrder.Employee = new Employee() { Id = viewModel.Employee_Id };
            purchaseOrder.OrderStatus = new OrderStatus() { Id = viewModel.OrderStatus_Id };
            purchaseOrder.Supplier = new Supplier() { Id = viewModel.Supplier_Id };
        }
    }
}
