/*
 * Handles customer payments (receipts) against outgoing orders. The order total is recomputed from
 * line items whose status Id is 1 or 2: each line's price times quantity sent, less the line's
 * percentage discount, then less the order-level customer discount percentage. The GET actions
 * show this total and the receipt lists. The POST AddReceipt checks a new payment against the
 * total and the receipts already recorded, saves it, and marks the order paid once its balance
 * reaches zero. It then moves the order's items on and updates stock. CancelReceipt reverses the
 * paid flag.
 */
using GS1Mx.Framework.Generic;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Microsoft.AspNet.Identity;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// MVC controller whose collaborators are created per instance in the constructor; all actions
    /// share them but hold no request state between calls.
    /// </summary>
    public class ShippingOrdersReceiptController : Controller
    {
        private readonly ShippingOrdersReceipt_Framework _receiptorderpayment;
        private readonly PaymentTypes_Framework _paymenttypes;
        private readonly Cliente_Framework _clienteFramework;
        private readonly Deliver_Framework _deliverFramework;
        private readonly Employee_Framework _employeeFramework;
        private readonly OrderOut_Framework _orderOutFramework;
        private readonly OrderDetails_Framework _orderDetailsFramework;
        private readonly AdjustmentTypes_Framework _adjutmentTypesFramework;
        private readonly InventoryManagement_Framework _inventoryManagement;
        private readonly SortDataTable _sortDataTable;
        private readonly Logger _Logger;

        public ShippingOrdersReceiptController()
        {
            this._receiptorderpayment = new ShippingOrdersReceipt_Framework();
            this._paymenttypes = new PaymentTypes_Framework();
            this._clienteFramework = new Cliente_Framework();
            this._deliverFramework = new Deliver_Framework();
            this._employeeFramework = new Employee_Framework();
            this._orderOutFramework = new OrderOut_Framework();
            this._orderDetailsFramework = new OrderDetails_Framework();
            this._adjutmentTypesFramework = new AdjustmentTypes_Framework();
            this._inventoryManagement = new InventoryManagement_Framework();
            this._sortDataTable = new SortDataTable();
            // Log entries from every catch block in this controller go to the single file at
            // ~/Logs/Log.txt under the site root.
            this._Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Receives the order id and returns one DataTables page of its receipts. Since no
        /// filtering is applied, the total and filtered counts are both the full list count, and
        /// only sorting and Skip/Take paging by the request's Start and Length act on the rows.
        /// </summary>
        public async Task<JsonResult> GetListReceipts(DataTables.AspNet.Core.IDataTablesRequest request, int detailsId)
        {
            var data = await _receiptorderpayment.GetListReceipts(detailsId);
            var filteredData = data;
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTables.AspNet.Mvc5.DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTables.AspNet.Mvc5.DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same paging and sorting flow as GetListReceipts, but reads from the framework's
        /// GetListReceiptsOff query.
        /// </summary>
        public async Task<JsonResult> GetListReceiptsOff(DataTables.AspNet.Core.IDataTablesRequest request, int detailsId)
        {
            var data = await _receiptorderpayment.GetListReceiptsOff(detailsId);
            var filteredData = data;
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTables.AspNet.Mvc5.DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTables.AspNet.Mvc5.DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        // GET: GetOrderHistory
        public async Task<ActionResult> GetOrderHistory(int id)
        {
            try
            {
                var purchaseOrder = await _orderOutFramework.Details(id);
                // Only line items with status Id 1 or 2 count toward the order total; items in any
                // other status are ignored.
                var lista = purchaseOrder.OrderDetails.Where(x => x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2).ToList();

                ViewBag.OrderStatusId = purchaseOrder.OrderStatus.Id;
                if (purchaseOrder == null) return RedirectToAction("Index");
                ViewBag.PurchaseOrder_Id = purchaseOrder.Id;

                double? sumaT = 0;

                // Worked example: a line at SalePrice 10, AmountSent 3, Descuento_Id 10 gives sub
                // 30, discount 3 and adds 27; a line at 5 × 2 with 0 discount adds 10, so sumaT is
                // 37. Because these are nullable doubles, a null price, quantity or discount on
                // any line makes sumaT null from then on.
                foreach (OrderDetails details in lista)
                {
                    double? sub = details.SalePrice * details.AmountSent;
                    double? subtotal = sub;
                    double? subtotalDisc = sub * details.Descuento_Id;
                    double desc = 100;
                    double? discount = subtotalDisc / desc;
                    double? totalDisc = subtotal - discount;
                    sumaT = sumaT + totalDisc;
                }

                // Applies the customer discount percentage to the summed lines: continuing the
                // example, 37 with Descuento_cliente 10 subtracts 3.7 and leaves 33.3.
                double? sub2 = sumaT;
                double? subtotal2 = sub2;
                double? subtotalDisc2 = sub2 * purchaseOrder.Descuento_cliente;
                double desc2 = 100;
                double? subdescli = subtotalDisc2 / desc2;
                sumaT = sumaT - subdescli;

                ViewBag.Total = sumaT;
                return View("_GetOrderHistory");
            }
            catch (Exception ex)
            {
                // Any failure while loading or totalling the order is logged and sends the user
                // back to Index instead of showing the partial view.
                _Logger.LogTexto("PurchaseOrderController : PrintOrder => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// Prepares the add-receipt partial: it computes the same discounted total as
        /// GetOrderHistory and loads the payment types into a SelectList keyed by Id with Name as
        /// the label.
        /// </summary>
        public async Task<ActionResult> AddReceipt(int id)
        {
            var purchaseOrder = await _orderOutFramework.Details(id);
            if (purchaseOrder == null) return RedirectToAction("Index");
            var lista = purchaseOrder.OrderDetails.Where(x => x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2).ToList();
            //calculos
            double? sumaT = 0;
            foreach (OrderDetails details in lista)
            {
                double? sub = details.SalePrice * details.AmountSent;
                double? subtotal = sub;
                double? subtotalDisc = sub * details.Descuento_Id;
                double desc = 100;
                double? discount = subtotalDisc / desc;
                double? totalDisc = subtotal - discount;
                sumaT = sumaT + totalDisc;
            }
            double? sub2 = sumaT;
            double? subtotal2 = sub2;
            double? subtotalDisc2 = sub2 * purchaseOrder.Descuento_cliente;
            double desc2 = 100;
            double? subdescli = subtotalDisc2 / desc2;
            sumaT = sumaT - subdescli;

            ViewBag.Total = sumaT;
            // The order id is passed to the view so the posted form can send it back as
            // OrderOut_Id.
            ViewBag.OrderOut = purchaseOrder.Id;

            ViewBag.payment = new SelectList(await _paymenttypes.GetList(), "Id", "Name");
            return PartialView("_AddReceipt");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddReceipt(OrderOutPayment_ViewModel viewModel)
        {
            try
            {
                var purchaseOrder = await _orderOutFramework.Details(viewModel.OrderOut_Id);
                if (purchaseOrder == null) return Json(new
                {
                    success = false,
                    message = "El contenido no está disponible.",
                }, JsonRequestBehavior.AllowGet);

                double? orderTotal = 0;
                // Repeats the GET total calculation in compact form, so the POST never trusts a
                // total sent by the client.
                foreach (OrderDetails details in purchaseOrder.OrderDetails.Where(x => x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2))
                {
                    double? sub = details.SalePrice * details.AmountSent;
                    orderTotal = orderTotal + (sub - (sub * details.Descuento_Id / 100));
                }
                orderTotal = orderTotal - (orderTotal * purchaseOrder.Descuento_cliente / 100);
                // The order is paid in cents, as its page shows its total.
                viewModel.TotalRecive = Math.Round(orderTotal ?? 0, 2);

                if (viewModel.Qty <= 0) return Json(new
                {
                    success = false,
                    message = "La cantidad ingresada no es valida.",
                }, JsonRequestBehavior.AllowGet);

                if (viewModel.Qty > viewModel.TotalRecive) return Json(new
                {
                    success = false,
                    message = "La cantidad es mayor que la cantidad solicitada.",
                }, JsonRequestBehavior.AllowGet);

                var recipts = await _receiptorderpayment.GetListReceipts(viewModel.OrderOut_Id);

                // Sums the amounts of every receipt already returned for this order, so the new
                // payment is checked against what remains, not against the full total.
                double totalReceipt = recipts.Sum(x => x.Qyt);

                // The sum is rounded to 2 decimals before comparing so floating-point noise cannot
                // reject an exact final payment. Example: total 33.3, prior receipts 20, Qty 13.3
                // gives 33.3, which passes.
                if (Math.Round(totalReceipt + viewModel.Qty, 2) > viewModel.TotalRecive) return Json(new
                {
                    success = false,
                    message = "La cantidad es mayor que la cantidad solicitada.",
                }, JsonRequestBehavior.AllowGet);

                var payment = new OrderOutPayment();

                viewModel.OrderStatus_Id = 1;
                var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                viewModel.ReceiptStatus_Id = 1;
                // Total is the cumulative amount paid. For the first receipt it is just Qty;
                // otherwise it is the rounded prior sum plus Qty, so in the example Total becomes
                // 33.3.
                viewModel.Total = totalReceipt == 0 ? viewModel.Qty : Math.Round(totalReceipt + viewModel.Qty, 2);
                viewModel.Employee_Id = employee.Id;
                // Formatting to MM/dd/yyyy and parsing back keeps only the posted calendar date.
                // The server's current time of day is then added, so receipts on the same day
                // carry distinct times.
                viewModel.Date = Convert.ToDateTime(viewModel.Date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).AddTicks(DateTime.Now.TimeOfDay.Ticks);
                // Balance is what is still owed after this payment: 33.3 − 33.3 = 0 in the
                // example.
                viewModel.Balance = viewModel.TotalRecive - viewModel.Total;

                viewModelOrderOutPaymentCreateUpdate(payment, viewModel);
                // The payment is saved before the paid-status and stock steps, so if a later step
                // throws, the receipt is already stored and the catch only logs and reports the
                // error.
                await _receiptorderpayment.Create(payment);

                // Only an exact zero balance flips the order to paid; partial payments leave the
                // payment status unchanged.
                if (viewModel.Balance == 0) await _orderOutFramework.ChangePaymentStatus(viewModel.OrderOut_Id, true);

                // After each accepted payment, the items the current user still has pending on
                // this order are passed to AcceptedItems with status 2. The order's details are
                // then reloaded and passed to the stock removal and product verification steps.
                var listItems = await _orderDetailsFramework.ListItemsPendingOrderOut(User.Identity.GetUserId(), viewModel.OrderOut_Id);
                await _orderDetailsFramework.AcceptedItems(listItems, viewModel.OrderOut_Id, 2); //2 SALIDA PENDIENTE

                var details1 = await _orderDetailsFramework.GetDetailsOrderOut(viewModel.OrderOut_Id);
                await _inventoryManagement.RemoveListQtyToStock(details1);
                await _inventoryManagement.VerifyProductList(details1);

                ModelState.Clear();

                return Json(new
                {
                    success = true,
                    message = "Orden guardada correctamente."
                });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ShippingOrdersController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new
                {
                    success = false,
                    message = ex.Message,
                    JsonRequestBehavior.AllowGet
                });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CancelReceipt(int paymentId)
        {
            // The lookup runs before the try block, so an exception from Details is not caught and
            // logged here; only a null result gets the JSON failure reply.
            var details = await _receiptorderpayment.Details(paymentId);
            if (details == null) return Json(new
            {
                success = false,
                message = "El contenido no está disponible.",
            }, JsonRequestBehavior.AllowGet);
            try
            {
                bool isCanceled = await _receiptorderpayment.CancelReceipt(details.Id);

                if (isCanceled)
                {
                    // A successful cancel always marks the order as unpaid, whatever other
                    // receipts remain on it.
                    await _orderOutFramework.ChangePaymentStatus(details.OrderOut.Id, false);

                    return Json(new
                    {
                        success = true,
                        message = "Su recibo ha sido cancelado correctamente.",
                        JsonRequestBehavior.DenyGet
                    });
                }

                return Json(new
                {
                    success = false,
                    message = "Hubo un problema al procesar la solicitud. Inténtalo de nuevo."
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("PurchaseOrderReceiptController : CancelPayment => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new
                {
                    success = false,
                    message = ex.Message,
                    JsonRequestBehavior.AllowGet
                });
            }
        }

        /// <summary>
        /// Maps a stored payment back to a view model: a null Qty becomes 0 and a missing Employee
        /// becomes Id 0. Fields not listed stay at their defaults.
        /// </summary>
        private OrderOutPayment_ViewModel viewModelOrderOutPayment(OrderOutPayment payment)
        {
            return new OrderOutPayment_ViewModel
            {
                Reference = payment.Referencia,
                ReferenceT = payment.ReferenciaT,
                Qty = payment.Qty ?? default(double),
                Employee_Id = payment.Employee == null ? 0 : payment.Employee.Id
            };
        }

        /// <summary>
        /// Copies the view model onto the entity. The related Employee, PaymentTypes, ReceiptStatus
        /// and OrderOut are new objects carrying only their Id, so they reference existing records
        /// by key.
        /// </summary>
        private void viewModelOrderOutPaymentCreateUpdate(OrderOutPayment payment, OrderOutPayment_ViewModel viewModel)
        {
            payment.Date = viewModel.Date;
            payment.Employee = new Employee { Id = viewModel.Employee_Id };
            payment.Qty = viewModel.Qty;
            payment.Referencia = viewModel.Reference;
            payment.ReferenciaT = viewModel.ReferenceT;
            payment.PaymentTypes = new PaymentTypes { Id = viewModel.Payment_Id };
            payment.ReceiptStatus = new ReceiptStatus { Id = viewModel.ReceiptStatus_Id };
            payment.OrderOut = new OrderOut { Id = viewModel.OrderOut_Id};
            payment.Total = viewModel.Total;
            payment.Balance = viewModel.Balance;
            payment.TotalRecive = viewModel.TotalRecive;
        }
    }
}
