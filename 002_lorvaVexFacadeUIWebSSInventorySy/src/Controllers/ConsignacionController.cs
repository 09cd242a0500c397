/*
 * Serves the consignment-order screens of an ASP.NET MVC 5 app: a DataTables JSON list, the create
 * and edit forms, the detail and print views, and JSON actions that move an order through its
 * states. Each action loads or saves through the framework objects created in the constructor. The
 * stock-changing actions call RemoveListQtyToStock, RemoveQtyToStock or AddQtyToStock and then
 * VerifyProductList on the same lines. Create saves the order first, then attaches the current
 * user's pending lines to its new Id, then adjusts stock. GenerateOrder turns the received
 * quantities of a consignment into a new OrderOut with its own detail lines. viewModelOrderDetails
 * is the shared view-model builder for Details, Edit and Print and holds all of the total and
 * discount arithmetic.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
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
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using ActionAuthorizeAttribute = GS1Mx.Framework.Generic.Attributes.ActionAuthorizeAttribute;
using System.Runtime.CompilerServices;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Controller for consignment orders. Every action carries ActionAuthorizeAttribute, and the
    /// POST actions also require an anti-forgery token. JSON actions reply with an object holding
    /// Result and Message, which the page reads to tell success from failure.
    /// </summary>
    public class ConsignacionController : Controller
    {

        /// <summary>
        /// Framework objects used for all loading and saving. The constructor creates them once per
        /// controller instance, and they are never replaced afterwards.
        /// </summary>
        private readonly SalesChannel_Framework _saleschannel;
        private readonly ShippingOrdersReceipt_Framework _receipt_framework;
        private readonly PaymentTypes_Framework _paymenttypes;
        private readonly Cliente_Framework _clienteFramework;
        private readonly Deliver_Framework _deliverFramework;
        private readonly Employee_Framework _employeeFramework;
        private readonly Consignacion_Framework consignacion_Framework;
        private readonly OrderDetails_Framework _orderDetailsFramework;
        private readonly AdjustmentTypes_Framework _adjutmentTypesFramework;
        private readonly InventoryManagement_Framework _inventoryManagement;
        private readonly Seller_Framework _seller_Framewor;
        private readonly SortDataTable _sortDataTable;
        private readonly Logger _Logger;
        private readonly Products_Framework products_Framework;
        private readonly OrderOut_Framework _orderOutFramework;

        public ConsignacionController()
        {
            _saleschannel = new SalesChannel_Framework();
            _receipt_framework = new ShippingOrdersReceipt_Framework();
            _paymenttypes = new PaymentTypes_Framework();
            _clienteFramework = new Cliente_Framework();
            _deliverFramework = new Deliver_Framework();
            _employeeFramework = new Employee_Framework();
            consignacion_Framework = new Consignacion_Framework();
            _orderDetailsFramework = new OrderDetails_Framework();
            _adjutmentTypesFramework = new AdjustmentTypes_Framework();
            _inventoryManagement = new InventoryManagement_Framework();
            _sortDataTable = new SortDataTable();
            _seller_Framewor = new Seller_Framework();
            // The log path is resolved against the web application root. Errors caught by the JSON
            // actions are written through this logger.
            _Logger = new Logger(System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/Log.txt"));
            products_Framework = new Products_Framework();
            _orderOutFramework = new OrderOut_Framework();
        }

        [ActionAuthorizeAttribute]
        public async Task<JsonResult> GetListOrders(IDataTablesRequest request)
        {
            // A user manager is built over a fresh identity context only so the caller's roles can
            // be read.
            var db = new IdentityAppDbContext();
            var store = new UserStore<lorvaVex.Models.Identity.DBContext.ApplicationUser>(db);
            ApplicationUserManager manager = new ApplicationUserManager(store);
            // The caller's employee record is looked up here; the Vendedor filter below needs its
            // Id.
            var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

            var userRoles = await manager.GetRolesAsync(User.Identity.GetUserId());
            var data = await consignacion_Framework.GetListOrdersDataTable();

            var last = data.ToList();
            // Callers in the Vendedor role see only orders whose Employee_Id matches their own
            // employee; every other caller sees all rows the framework returns.
            if (userRoles.Contains("Vendedor"))
            {
                data = (data.Where(x => x.Employee_Id == employee.Id));
            }

            var actualza = new List<OrderOut_ViewModel>();
            // Id_od is overwritten with a running number starting at 1, in the order the rows came
            // back. For three rows it becomes 1, 2 and 3, so it is a row position and not a
            // database key.
            int count = 1;
            foreach (var item in data.ToList())
            {
                item.Id_od = count++;
                actualza.Add(item);
            }

            // The search is case-insensitive only for the text fields, where a null value counts
            // as empty. The date is matched against its MM/dd/yyyy text, and Qty and Total against
            // their default ToString text, so typing 12 matches a Qty of 120 or a Total of 12.5.
            // The query is lazy and runs again for the sort and for the count.
            var filteredData = actualza.Where(_item => _item.OrderOut_Id.ToString().ToLower().Contains(request.Search.Value.ToLower())
                || (_item.Employee_Name ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.InvoiceNumber ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.DeliverName ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || (_item.AdjustmentName ?? "").ToLower().Contains(request.Search.Value.ToLower())
                || _item.Date.ToString("MM/dd/yyyy").Contains(request.Search.Value)
                || _item.Qty.ToString().Contains(request.Search.Value)
                || _item.Total.ToString().Contains(request.Search.Value)
                || _item.OrderStatus_Name.ToLower().Contains(request.Search.Value.ToLower()));

            // Sorting runs on the filtered rows before paging. Start and Length from the request
            // then pick one page; for example, Start 20 and Length 10 return rows 21 to 30.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The total count is every row left after the role filter. The filtered count is the
            // rows that match the search text.
            var response = DataTablesResponse.Create(request, actualza.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }


        [ActionAuthorizeAttribute]
        public ActionResult Index()
        {
            // The list page loads its rows separately through GetListOrders.
            return View();
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> Create()
        {
            // Fills the dropdowns that the create form binds to. Each client label joins FirstName
            // with the client's discount percentage, using 0 when there is no CustomerDisc; a
            // client with a 10 discount shows as the name followed by 10% Descuento.
            var cliente = await _clienteFramework.GetList();
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            ViewBag.adjustments = new SelectList(await _adjutmentTypesFramework.GetList(), "Id", "Name");
            ViewBag.saleschannel = new SelectList(await _saleschannel.GetList(), "Id", "Name");
            ViewBag.cliente = new SelectList(cliente.Select(x => new
            {
                Id = x.Id,
                Nombre = x.FirstName + "   -   " + (x.CustomerDisc == null ? 0 : x.CustomerDisc.Discount) + "%   Descuento"
            }), "Id", "Nombre");
            ViewBag.sellers = new SelectList(await _seller_Framewor.ListSeller(), "Id", "FullName");


            return View();
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> ShowInfo(int productid, int orderset)
        {
            // Builds history rows for one product across consignment lines. A missing creation
            // date falls back to the current time, and null sent or received amounts show as 0.
            List<OrderDetails> Lista = new List<OrderDetails>();
            Lista = await _orderDetailsFramework.GetDetailsProductConsignacion(productid);
            List<ConsignacionInfo> model = new List<ConsignacionInfo>();
            foreach (var item in Lista)
            {
                model.Add(new ConsignacionInfo()
                {
                    Order_Id = item.OrderConsignacion.Id,
                    Producto = item.Product.Nombre,
                    Fecha = item.SystemFields.CreationDate ?? DateTime.Now,
                    qtyAmountSent = item.AmountSent ?? 0,
                    qtyReceivedAmount = item.ReceivedAmount ?? 0,
                    Vendedor = item.OrderConsignacion.Seller.Name + " " + item.OrderConsignacion.Seller.LastName,
                    OrderStatus = item.OrderConsignacion.OrderStatus.Name
                });
            }

            // Lines of the order being viewed (orderset) are left out, and the remaining rows are
            // listed oldest first.
            var _model = model.Where(x => x.Order_Id != orderset).OrderBy(x => x.Fecha).ToList();

            return PartialView("_Info", _model);
        }

        [ActionAuthorizeAttribute]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(OrderOut_ViewModel viewModel)
        {
            try
            {
                // Only a valid model reaches the save path. Otherwise the client gets Result false
                // with a prompt to complete the data.
                if (ModelState.IsValid)
                {
                    OrderConsignacion consignacion = new OrderConsignacion();
                    // New orders always start with OrderStatus_Id 1 and belong to the employee
                    // linked to the signed-in user, whatever values the form posted.
                    viewModel.OrderStatus_Id = 1;

                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    viewModel.Employee_Id = employee.Id;

                    // Keeps the calendar day chosen in the form but replaces its time with the
                    // server's current time of day. Formatting and parsing both use the invariant
                    // culture, so the MM/dd/yyyy text round-trips on a server with any locale.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

                    // When the order is not flagged as an adjustment, the adjustment type is
                    // forced to 0. viewModelconsigCreateUpdate then stores a reference with Id 0.
                    viewModel.Adjustment_Id = viewModel.IsAnAdjustment ? viewModel.Adjustment_Id : 0;

                    // Copies the form values onto the new entity as reference objects that carry
                    // only Ids.
                    viewModelconsigCreateUpdate(consignacion, viewModel);

                    var Cliente = await consignacion_Framework.DetailsCliente(viewModel.Cliente_Id);

                    if (Cliente != null && Cliente.CustomerDisc != null)
                    {
                        consignacion.Descuento_cliente = Cliente.CustomerDisc.Discount;
                    }
                    else
                    {
                        consignacion.Descuento_cliente = 0;
                    }
                    // The stored client discount is the client's current CustomerDisc.Discount
                    // only when IsDiscountCliente is set and both the client and its discount
                    // exist. In every other case it is 0.
                    consignacion.Descuento_cliente = !viewModel.IsDiscountCliente ? 0 : consignacion.Descuento_cliente = Cliente != null ? Cliente.CustomerDisc != null ? Cliente.CustomerDisc.Discount : 0 : 0;


                    // This save must run before the pending lines are attached, because the calls
                    // below use consignacion.Id as set by it.
                    await consignacion_Framework.Create(consignacion);

                    // Lines the current user left pending (the 0 argument) are moved onto the new
                    // order by AcceptedItems with the value 8. They are then reloaded from the
                    // order, so the stock update works on the saved lines.
                    var listItems = await _orderDetailsFramework.ListItemsPendingOrderConsignacion(
                    User.Identity.GetUserId(), 0);

                    await _orderDetailsFramework.AcceptedItems(listItems, consignacion.Id, 8);

                    var details = await _orderDetailsFramework.GetDetailsOrderConsigancion(consignacion.Id);

                    // Stock is taken for the saved lines, and then VerifyProductList runs on the
                    // same list. An exception from here on is caught below, after the order and
                    // its lines are already saved.
                    await _inventoryManagement.RemoveListQtyToStock(details);

                    await _inventoryManagement.VerifyProductList(details);

                    ModelState.Clear();

                    return Json(new
                    {
                        Result = true, Message = "Orden guardada correctamente."
                    });
                }
                return Json(new
                {
                    Result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet
                });
            }
            catch (Exception ex)
            {
                // Failures are logged with message, source and stack trace. The client receives
                // Result false and the exception message.
                _Logger.LogTexto("ConsiliacionController : Create => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> Details(int id)
        {
            // An unknown id redirects to the list instead of rendering an empty view.
            OrderConsignacion consig = await consignacion_Framework.Details(id);

            if (consig == null)
            {
                return RedirectToAction("Index");
            }

            // Label for the discount shown on the page. It falls back to fixed text when the
            // client has no discount record.
            ViewBag.NombreDesc = consig.Cliente.CustomerDisc == null ? "Sin descunto" : consig.Cliente.CustomerDisc.Name;

            // While the order is in status 1, its client discount is refreshed from the client's
            // current record and saved through Editdesc before the view is built. The value is the
            // client's Discount when IsDiscountCliente is true and a discount exists, and 0
            // otherwise. Orders in any other status keep their stored value.
            if (consig.OrderStatus.Id == 1)
            {
                var Cliente = await consignacion_Framework.DetailsCliente(consig.Cliente.Id);
                if (Cliente.CustomerDisc != null)
                {
                    if (consig.IsDiscountCliente == true)
                    {
                        consig.Descuento_cliente = Cliente.CustomerDisc.Discount;
                    }
                    else
                    {
                        consig.Descuento_cliente = 0;
                    }
                }
                else
                {
                    consig.Descuento_cliente = 0;
                }
                consig.Descuento_cliente = (Cliente.CustomerDisc == null) ? 0 : consig.Descuento_cliente;
                await consignacion_Framework.Editdesc(consig);
            }

            // The totals shown come from viewModelOrderDetails, the same builder that Edit and
            // Print use.
            return View("Details", viewModelOrderDetails(consig));
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> Edit(int id)
        {
            OrderConsignacion orderOut = await consignacion_Framework.Details(id);



            // Orders in status 5 or 3 cannot be edited. Like a missing order, they redirect to the
            // list.
            if (orderOut == null || orderOut.OrderStatus.Id == 5 || orderOut.OrderStatus.Id == 3)
            {
                return RedirectToAction("Index");
            }

            // The dropdowns hold the same data as on the create form, so the edit view can
            // preselect the stored Ids.
            ViewBag.deliver = new SelectList(await _deliverFramework.GetList(), "Id", "CompanyName");
            ViewBag.saleschannel = new SelectList(await _saleschannel.GetList(), "Id", "Name");
            ViewBag.adjustments = new SelectList(await _adjutmentTypesFramework.GetList(), "Id", "Name");
            var cliente = await _clienteFramework.GetList();
            ViewBag.cliente = new SelectList(cliente.Select(x => new
            {
                Id = x.Id,
                Nombre = x.FirstName + "   -   " + (x.CustomerDisc == null ? 0 : x.CustomerDisc.Discount) + "%   Descuento"
            }), "Id", "Nombre");
            ViewBag.sellers = new SelectList(await _seller_Framewor.ListSeller(), "Id", "FullName");
            return View("Edit", viewModelOrderDetails(orderOut));
        }

        [ActionAuthorizeAttribute]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(OrderOut_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Employee and status are taken from the stored order rather than from the
                    // form. An edit therefore never changes who owns the order or which state it
                    // is in.
                    OrderConsignacion orderOut = await consignacion_Framework.Details(viewModel.OrderOut_Id);

                    viewModel.Employee_Id = orderOut.Employee.Id;
                    viewModel.OrderStatus_Id = orderOut.OrderStatus.Id;

                    // Same day-from-form, time-from-server recombination as in Create.
                    viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

                    viewModel.Adjustment_Id = !viewModel.IsAnAdjustment ? 0 : viewModel.Adjustment_Id;

                    viewModelconsigCreateUpdate(orderOut, viewModel);

                    var Cliente = await consignacion_Framework.DetailsCliente(viewModel.Cliente_Id);
                    if (Cliente.CustomerDisc != null)
                    {
                        orderOut.Descuento_cliente = Cliente.CustomerDisc.Discount;
                    }
                    else
                    {
                        orderOut.Descuento_cliente = 0;
                    }
                    // As in Create, the discount is the client's current Discount only when
                    // IsDiscountCliente is set and the client has a CustomerDisc, and 0 otherwise.
                    orderOut.Descuento_cliente = !viewModel.IsDiscountCliente ? 0 : orderOut.Descuento_cliente = Cliente.CustomerDisc == null ? 0 : Cliente.CustomerDisc.Discount;

                    await consignacion_Framework.Edit(orderOut);

                    // The detail lines loaded with the order go through the same stock removal and
                    // verification that Create uses.
                    var details = orderOut.OrderDetails.ToList();

                    await _inventoryManagement.RemoveListQtyToStock(details);

                    await _inventoryManagement.VerifyProductList(details);

                    ModelState.Clear();

                    return Json(new
                    {
                        Result = true, Message = "Orden guardada correctamente."
                    });


                }
                return Json(new
                {
                    Result = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet
                });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ShippingOrdersController : Edit => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);

                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> CancelOrder(int orderId)
        {
            // A missing order returns Result false before anything changes.
            var orderOut = await consignacion_Framework.Details(orderId);
            if (orderOut == null)
            {
                return Json(new
                {
                    Result = false, Message = "El contenido no está disponible.", JsonRequestBehavior.DenyGet
                });
            }
            try
            {

                // Lines with detail status 3 or 4 are skipped here. Every other line has its
                // quantity added back to stock, and its product is verified, one line at a time.
                foreach (var item in orderOut.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4))
                {
                    await _inventoryManagement.AddQtyToStock(item);

                    await _inventoryManagement.VerifyProductList(new List<OrderDetails> { item });

                }

                // Every line, including the ones skipped above, is then cancelled one by one, and
                // only after that the order itself. If a call fails partway, the earlier stock and
                // line changes stay, and the error comes back as Result false.
                foreach (var item in orderOut.OrderDetails.ToList())
                {
                    await _orderDetailsFramework.CancelItem(item.Id);
                }
                await consignacion_Framework.CancelOrder(orderId);

                return Json(new
                {
                    Result = true, Message = "Pedido cancelado correctamente."
                });

            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ConsignacionController : CancelOrder => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);

                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> CloseOrder(int orderId)
        {
            // Only checks that the order exists. The state change itself is done entirely by
            // CloseOrder in the framework.
            var orderOut = await consignacion_Framework.Details(orderId);
            if (orderOut == null)
            {
                return Json(new
                {
                    Result = false, Message = "El contenido no está disponible.", JsonRequestBehavior.DenyGet
                });
            }
            try
            {
                await consignacion_Framework.CloseOrder(orderId);

                return Json(new
                {
                    Result = true, Message = "Pedido Cerrado correctamente."
                });

            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ConsignacionController : CancelOrder => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);

                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> GenerateOrder(int orderId)
        {
            // Requires an existing order. Everything after this check runs inside one try, so a
            // failure leaves any earlier stock, line or OrderOut changes in place.
            var orderOut = await consignacion_Framework.Details(orderId);
            if (orderOut == null)
            {
                return Json(new
                {
                    Result = false, Message = "El contenido no está disponible.", JsonRequestBehavior.DenyGet
                });
            }
            try
            {

                // For each active line (detail status not 3 or 4), the loaded line's OrderType is
                // set to 1 before RemoveQtyToStock runs, so the stock call receives the line with
                // that type.
                foreach (var item in orderOut.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4))
                {
                    item.OrderType.Id = 1;
                    await _inventoryManagement.RemoveQtyToStock(item);
                    await _inventoryManagement.VerifyProductList(new List<OrderDetails> { item });
                }

                foreach (var item in orderOut.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4))
                {
                    // RequestedAmount absorbs the received quantity, with null counted as 0. A
                    // line with RequestedAmount 2 and ReceivedAmount 3 is saved with 5 through
                    // EditConsignacionItem.
                    item.RequestedAmount = item.RequestedAmount + (item.ReceivedAmount ?? 0);
                    await _orderDetailsFramework.EditConsignacionItem(item.Id, item.RequestedAmount);
                }
                // The new OrderOut copies the consignment's header. Missing references become
                // objects with Id 0, the status starts at 1, and the invoice and tracking numbers
                // get the Sistema-OC- prefix, so invoice A12 becomes Sistema-OC-A12.
                OrderOut shipping = new OrderOut()
                {
                    AdjustmentTypes = orderOut.AdjustmentTypes ?? new AdjustmentTypes()
                    {
                        Id = 0,
                    },
                    BoxQuantity = orderOut.BoxQuantity,
                    Cliente = orderOut.Cliente ?? new Cliente()
                    {
                        Id = 0,
                    },
                    Concepto = orderOut.Concepto,
                    Date = orderOut.Date,
                    Deliver = orderOut.Deliver ?? new Deliver()
                    {
                        Id = 0,
                    },
                    Descuento_cliente = orderOut.Descuento_cliente,
                    Egresos = orderOut.Egresos,
                    Employee = orderOut.Employee,
                    InvoiceNumber = "Sistema-OC-" + orderOut.InvoiceNumber,
                    IsAnAdjustment = orderOut.IsAnAdjustment,
                    IsDiscountCliente = orderOut.IsDiscountCliente,
                    Notes = orderOut.Notes,
                    OrderStatus = new OrderStatus() { Id = 1, },
                    PONumber = orderOut.PONumber,
                    SalesChannel = orderOut.SalesChannel ?? new SalesChannel()
                    {
                        Id = 0,
                    },
                    Seller = orderOut.Seller ?? new Seller()
                    {
                        Id = 0,
                    },
                    TrackingNumber = "Sistema-OC-" + orderOut.TrackingNumber,
                };

                // The detail lines created below point at shipping.Id as filled in by this save.
                await _orderOutFramework.Create(shipping);

                // The active lines are chosen again from the same loaded collection, so their
                // RequestedAmount values already include the additions made above.
                var listitem = orderOut.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 3 && x.OrderDetailsStatus.Id != 4).ToList();
                foreach (var item in listitem)
                {
                    // Only lines with a positive received quantity are copied. A null
                    // ReceivedAmount compares as false and is skipped, just like 0.
                    if (item.ReceivedAmount > 0)
                    {
                        // The copy belongs only to the new OrderOut, with OrderIn and
                        // OrderConsignacion set to Id 0. It gets detail status 2, order type 2 and
                        // RequestedAmount 0, and keeps the source line's product, prices, notes,
                        // employee and verification flag; a null SalePrice becomes 0.
                        var neworder = new OrderDetails();
                        neworder.OrderIn = new OrderIn() { Id = 0, };
                        neworder.OrderOut = new OrderOut() { Id = shipping.Id, };
                        neworder.OrderConsignacion = new OrderConsignacion() { Id = 0, };
                        neworder.Product = new Product() { Id = item.Product.Id, };
                        neworder.RequestedAmount = 0;
                        neworder.ReceivedAmount = item.ReceivedAmount;
                        neworder.AmountSent = item.AmountSent;
                        neworder.SalePrice = item.SalePrice ?? 0;
                        neworder.PurchasePrice = item.PurchasePrice;
                        neworder.BoxConditions = new BoxConditions() { Id = 0, };
                        neworder.Notes = item.Notes;
                        neworder.OrderDetailsStatus = new OrderDetailsStatus() { Id = 2, };
                        neworder.Employee = new Employee() { Id = item.Employee.Id, };
                        neworder.OrderType = new OrderType() { Id = 2 };
                        neworder.IsVerified = item.IsVerified;
                        // When received and sent differ, AmountSent is replaced by the received
                        // amount, so in both branches the copy's AmountSent equals ReceivedAmount.
                        // For example, sent 10 and received 6 gives a line with 6 sent and 6
                        // received.
                        if (item.ReceivedAmount == item.AmountSent)
                        {
                        }
                        else
                        {
                            neworder.AmountSent = item.ReceivedAmount;
                        }
                        await _orderDetailsFramework.AddItem(neworder);
                        // After the copy is added, the source consignment line is updated through
                        // EditConsignacionItemRecived.
                        await _orderDetailsFramework.EditConsignacionItemRecived(item.Id);
                    }
                }

                return Json(new
                {
                    Result = true, Message = "Pedido Generado correctamente."
                });

            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ConsignacionController : CancelOrder => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);

                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> Working(int orderId)
        {
            // Only checks that the order exists. WorkingOrder in the framework performs the state
            // change.
            var orderOut = await consignacion_Framework.Details(orderId);
            if (orderOut == null)
            {
                return Json(new
                {
                    Result = false, Message = "El contenido no está disponible.", JsonRequestBehavior.DenyGet
                });
            }
            try
            {
                await consignacion_Framework.WorkingOrder(orderId);

                return Json(new
                {
                    Result = true, Message = "Pedido Actualizado correctamente."
                });

            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ConsignacionController : WorkingOrder => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);

                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> UpdateRe(int id, int recived, int sent)
        {
            // Looks up a single detail line by its id, not an order.
            var orderOut = await _orderDetailsFramework.Details(id);
            if (orderOut == null)
            {
                return Json(new
                {
                    Result = false, Message = "El contenido no está disponible.", JsonRequestBehavior.DenyGet
                });
            }
            try
            {

                var x = await products_Framework.Details(orderOut.Product.Id);
                int stock = x.ProductWarehouse.Select(y => y.Qty).FirstOrDefault();

                // Rejects a received quantity that would exceed the amount sent once added to the
                // requested amount. With AmountSent 10 and RequestedAmount 4, recived 6 is
                // accepted and 7 is refused.
                if (orderOut.RequestedAmount + recived > orderOut.AmountSent)
                {
                    return Json(new
                    {
                        Result = false, Message = "Cantidad Mayor a la Solicitada", JsonRequestBehavior.DenyGet
                    });
                }

                // The received amount is replaced, not added to, before the line is saved.
                orderOut.ReceivedAmount = recived;
                await _orderDetailsFramework.Edit(orderOut);
                return Json(new { Result = true });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ConsignacionController : WorkingOrder => "
                    + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);

                return Json(new
                {
                    Result = false, Message = ex.Message, JsonRequestBehavior.DenyGet
                });
            }
        }


        /// <summary>
        /// Maps the posted form onto a consignment entity, turning each foreign key into a new
        /// reference object that carries only an Id. Nullable Ids such as Deliver_Id, Adjustment_Id
        /// and Sales_Channel_Id become 0 when empty, and Total takes the posted TotalRes or 0.
        /// Create and Edit both call it after setting Employee_Id, OrderStatus_Id and
        /// Adjustment_Id, which it copies as they stand.
        /// </summary>
        private void viewModelconsigCreateUpdate(OrderConsignacion consignacion, OrderOut_ViewModel viewModel)
        {
            consignacion.Date = viewModel.Date;
            consignacion.TrackingNumber = viewModel.TrackingNumber;
            consignacion.PONumber = viewModel.PONumber;
            consignacion.InvoiceNumber = viewModel.InvoiceNumber;
            consignacion.BoxQuantity = viewModel.BoxQuantity;
            consignacion.Notes = viewModel.Notes;
            consignacion.IsAnAdjustment = viewModel.IsAnAdjustment;
            consignacion.Deliver = new Deliver() { Id = viewModel.Deliver_Id.GetValueOrDefault() };
            consignacion.Employee = new Employee() { Id = viewModel.Employee_Id };
            consignacion.OrderStatus = new OrderStatus() { Id = viewModel.OrderStatus_Id };
            consignacion.AdjustmentTypes = new AdjustmentTypes() { Id = viewModel.Adjustment_Id.GetValueOrDefault() };
            consignacion.Cliente = new Cliente() { Id = viewModel.Cliente_Id };
            consignacion.Seller = new Seller() { Id = viewModel.Seller_Id };
            consignacion.Total = viewModel.TotalRes.GetValueOrDefault();
            consignacion.SalesChannel = new SalesChannel() { Id = viewModel.Sales_Channel_Id.GetValueOrDefault() };
            consignacion.IsDiscountCliente = viewModel.IsDiscountCliente;
        }

        /// <summary>
        /// Builds the view model for Details, Edit and Print. Optional references fall back to 0 or
        /// placeholder text when null. Employee, Cliente and SystemFields are read directly, so
        /// they must be loaded with the order.
        /// </summary>
        private OrderOut_ViewModel viewModelOrderDetails(OrderConsignacion consig)
        {
            // Total and TotalNew start as plain sums of SalePrice times AmountSent and times
            // ReceivedAmount over lines whose detail status is not 3 or 4. A line with a null
            // factor adds 0.
            var viewModel = new OrderOut_ViewModel()
            {
                OrderOut_Id = consig.Id,
                Date = consig.Date,
                TrackingNumber = consig.TrackingNumber,
                PONumber = consig.PONumber,
                InvoiceNumber = consig.InvoiceNumber,
                BoxQuantity = consig.BoxQuantity ?? 0,
                Notes = consig.Notes,
                Register = consig.SystemFields.CreationDate,
                LastUpdate = consig.SystemFields.ModificationDate,
                IsAnAdjustment = consig.IsAnAdjustment,
                Deliver_Id = consig.Deliver == null ? 0 : consig.Deliver.Id,
                DeliverName = consig.Deliver == null ? "---" : consig.Deliver.CompanyName,
                Employee_Name = consig.Employee.Name + " " + consig.Employee.LastName,
                OrderStatus_Id = consig.OrderStatus == null ? 0 : consig.OrderStatus.Id,
                OrderStatus_Name = consig.OrderStatus == null ? "---" : consig.OrderStatus.Name,
                AdjustmentName = consig.AdjustmentTypes == null ? " " : consig.AdjustmentTypes.Name,
                Adjustment_Id = consig.AdjustmentTypes == null ? 0 : consig.AdjustmentTypes.Id,
                Cliente_Id = consig.Cliente == null ? 0 : consig.Cliente.Id,
                Sales_Channel_Id = consig.SalesChannel == null ? 0 : consig.SalesChannel.Id,
                Total = consig.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList().Sum(x => x.SalePrice * x.AmountSent ?? 0),
                TotalNew = consig.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList().Sum(x => x.SalePrice * x.ReceivedAmount ?? 0),
                ListItems = consig.OrderDetails.ToList(),
                Cliente_Name = consig.Cliente.FirstName + " " + consig.Cliente.LastName,
                Cliente_Desc = consig.Descuento_cliente,
                Seller_Id = consig.Seller == null ? 0 : consig.Seller.Id,
                IsDiscountCliente = consig.IsDiscountCliente,
                Seller_Name = consig.Seller == null ? "N/A" : consig.Seller.FullName
            };


            // Orders not in status 3 get their totals recomputed with line and client discounts,
            // and their item list narrowed to active lines. For status 3, the undiscounted sums
            // and the full line list stay, and TotalClienteDesc is not assigned here.
            if (consig.OrderStatus.Id != 3)
            {
                var list = consig.OrderDetails.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList();
                double? item = 0;
                double? SubTotal = 0;
                foreach (var PriceList in list)
                {

                    // Each line's sent value is reduced by Descuento_Id read as a percentage.
                    // SalePrice 100, AmountSent 3 and Descuento_Id 10 give 300 minus 30, adding
                    // 270 to item. The values are nullable, so a null factor on any line makes the
                    // running sum null.
                    var tempSubTotal = (PriceList.SalePrice) * (PriceList.AmountSent);
                    var discount = PriceList.Descuento_Id;
                    var tempDiscount = (tempSubTotal) * (discount);
                    var discountAmount = tempDiscount / 100;
                    item = (item) + (tempSubTotal - discountAmount);
                }
                foreach (var itemL in list)
                {
                    // The same arithmetic on ReceivedAmount builds SubTotal, the received value
                    // after line discounts.
                    var tempSubTotal = (itemL.SalePrice) * (itemL.ReceivedAmount);
                    var discount = itemL.Descuento_Id;
                    var tempDiscount = (tempSubTotal) * (discount);
                    var discountAmount = tempDiscount / 100;
                    SubTotal = (SubTotal) + (tempSubTotal - discountAmount);
                }
                // The client discount is a second percentage applied on top. With SubTotal 270 and
                // Descuento_cliente 5, TotalNew1 is 270 minus 13.5, which is 256.5.
                var clienteDisc = (SubTotal) * (consig.Descuento_cliente);
                var descamount = clienteDisc / 100;
                viewModel.TotalNew1 = SubTotal - descamount;

                // TotalNew is the received value after line discounts only. TotalClienteDesc
                // applies the client discount to the sent value, and Total holds the sent value
                // before the client discount.
                viewModel.TotalNew = SubTotal;
                var descclienteamount = (item) * (consig.Descuento_cliente);
                var dt = descclienteamount / 100;
                viewModel.TotalClienteDesc = (item) - dt;
                viewModel.Total = item;
                viewModel.ListItems = viewModel.ListItems.Where(x => x.OrderDetailsStatus.Id != 4 && x.OrderDetailsStatus.Id != 3).ToList();
                // Products are fetched through the synchronous DetailsP, one per active line and
                // in the same order as ListItems. A product that appears on two lines is fetched
                // twice.
                List<Product> _list = new List<Product>();

                foreach (var item1 in viewModel.ListItems)
                {
                    var itemp = products_Framework.DetailsP(item1.Product.Id);
                    _list.Add(itemp);
                }
                viewModel.ListProduct = _list;
            }
            // The forms post TotalRes back, and viewModelconsigCreateUpdate stores it as the order
            // Total. Outside status 3 it is the sent value after both discounts.
            viewModel.TotalRes = viewModel.TotalClienteDesc;
            return viewModel;
        }

        [ActionAuthorizeAttribute]
        public async Task<ActionResult> Print(int id)
        {
            OrderConsignacion orderOut = await consignacion_Framework.Details(id);

            if (orderOut == null)
            {
                return RedirectToAction("Index");
            }

            // Unlike Details, the discount label here is null when the client has no discount
            // record.
            ViewBag.NombreDesc = orderOut.Cliente.CustomerDisc?.Name;

            return View("Print", viewModelOrderDetails(orderOut));
        }

    }
}
