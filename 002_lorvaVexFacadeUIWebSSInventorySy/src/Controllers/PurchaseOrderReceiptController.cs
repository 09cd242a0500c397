/*
 * Serves the purchase order receipt screens as an MVC controller: it returns DataTables JSON pages
 * of receipts, partial views for managing and adding receipts, and POST actions that add or cancel
 * a receipt. Adding checks the entered quantity against the requested amount and the sum of
 * accepted receipts, then creates the receipt, raises the detail's received quantity and raises
 * warehouse stock, in that order. Cancelling undoes the quantity and stock changes only after the
 * receipt framework reports success. The framework helpers are created once per controller
 * instance in the constructor, and the POST actions answer with a JSON object holding a response
 * flag and a Spanish message.
 */
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Models.Identity;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// controller class for handling all POs/Recepts related actions
    /// </summary>
    [ActionAuthorizeAttribute]
    public class PurchaseOrderReceiptController : Controller
    {
        /// <summary>
        /// Writes exception details to the log file set up in the constructor; used by both catch
        /// blocks.
        /// </summary>
        private readonly Logger _Logger;
        private readonly SortDataTable _sortDataTable;
        private readonly Employee_Framework _employeeFramework;
        private readonly BoxConditions_Framework _boxConditionsFramework;
        private readonly PurchaseOrderReceipts_Framework _receiptsFramework;
        private readonly PurchaseOrderDetails_Framework _orderDetailsFramework;

        /// <summary>
        /// Public constructor
        /// </summary>
        public PurchaseOrderReceiptController()
        {
            // The virtual path is resolved against the application root, so the log always lands
            // under the site's Logs folder.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));

            // Used by both list actions to order rows by the column DataTables asks for before
            // paging.
            _sortDataTable = new SortDataTable();
            _employeeFramework = new Employee_Framework();
            _boxConditionsFramework = new BoxConditions_Framework();
            _receiptsFramework = new PurchaseOrderReceipts_Framework();
            _orderDetailsFramework = new PurchaseOrderDetails_Framework();
        }

        /// <summary>
        /// Gets a Json list of last received items list for the data table
        /// </summary>
        /// <param name="request"></param>
        /// <param name="detailsId"></param>
        /// <returns></returns>
        [ActionAuthorizeAttribute]
        public async Task<JsonResult> GetListReceipts(IDataTablesRequest request, int detailsId)
        {
            // No search is applied here, so the filtered sequence is the whole list and the total
            // and filtered counts sent back are equal.
            var data = await _receiptsFramework.GetListReceipts(detailsId);
            var filteredData = data;
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // DataTables paging: Start 20 with Length 10 skips 20 rows and returns rows 21 to 30
            // of the sorted list.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a Json list of receipts list for the data table by Order
        /// </summary>
        /// <param name="request"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public async Task<JsonResult> GetListReceiptsByOrder(IDataTablesRequest request, int orderId)
        {
            var data = await _receiptsFramework.GetListReceiptsByOrder(orderId);
            // Case-insensitive substring match on Item or Receipt, with null fields treated as
            // empty; a search of "ab" matches Item "XAB1", and an empty search value matches every
            // row because Contains("") is true.
            var filteredData = data.Where(x =>
                 (x.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                 (x.Receipt ?? "").ToLower().Contains(request.Search.Value.ToLower())
               );
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The total count is taken before the search and the filtered count after it, which
            // lets the table show "filtered from" totals.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorizeAttribute]
        public ActionResult Index() => View();

        /// <summary>
        /// Displays a partial view to manage receipts
        /// </summary>
        /// <returns></returns>
        [ActionAuthorizeAttribute]
        public async Task<ActionResult> ManageReceipts(int detailsId)
        {
            // A detail that is not found makes the action return null, which MVC turns into an
            // empty response instead of the partial view.
            var details = await _orderDetailsFramework.Details(detailsId);
            if (details == null)
                return null;

            // The entity is converted so the view gets the item name and description from either
            // the product or the temporary product.
            return PartialView("_ManageReceipts", viewModelPurchaseOrderDetails(details));
        }

        #region Add Receipt

        /// <summary>
        /// Action to open the add receipt modal
        /// </summary>
        /// <returns></returns>
        [ActionAuthorizeAttribute]
        public async Task<ActionResult> AddReceipt(int detailsId)
        {
            // A missing detail yields a JSON error rather than the modal, so the caller must
            // handle both a JSON and an HTML answer.
            var details = await _orderDetailsFramework.Details(detailsId);
            if (details == null)
                return Json(new
                {
                    response = false,
                    message = "El contenido no está disponible."
                }, JsonRequestBehavior.AllowGet);

            // Both ViewBag values are read by the _AddReceipt partial; the SelectList binds each
            // box condition's Id as value and Name as text.
            ViewBag.Details_Id = detailsId;
            ViewBag.boxConditions = new SelectList(await _boxConditionsFramework.GetList(), "Id", "Name");

            return PartialView("_AddReceipt");
        }

        /// <summary>
        /// Add's a receipt to an order
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        [HttpPost]
        [ActionAuthorizeAttribute]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> AddReceipt(PurchaseOrderReceipts_ViewModel viewModel)
        {
            try
            {
                // An invalid model skips all writes and returns the "complete the data" message at
                // the end.
                if (ModelState.IsValid)
                {
                    var purchaseOrderDetails = await _orderDetailsFramework.Details(viewModel.PurchaseOrderDetails_Id);
                    // A single entry larger than the requested amount is rejected before the
                    // existing receipts are loaded.
                    if (viewModel.QtyReceived > purchaseOrderDetails.RequestedAmount)
                    {
                        return Json(new
                        {
                            response = false,
                            message = "La cantidad introducida es mayor que la cantidad solicitada."
                        }, JsonRequestBehavior.DenyGet);
                    }

                    var receipts = await _receiptsFramework.GetListReceipts(viewModel.PurchaseOrderDetails_Id);
                    // Only receipts with status "Accepted" count toward the total: with 10
                    // requested, accepted receipts of 6 and 3 and a cancelled one of 4, the total
                    // is 9, so adding 2 is rejected and adding 1 is allowed.
                    int totalReceipt = receipts.Where(x => x.Status == "Accepted").Sum(x => x.QtyReceived);
                    if (totalReceipt + viewModel.QtyReceived > purchaseOrderDetails.RequestedAmount)
                    {
                        return Json(new
                        {
                            response = false,
                            message = "La cantidad introducida es mayor que la cantidad solicitada."
                        }, JsonRequestBehavior.DenyGet);
                    }

                    var purchaseOrderReceipt = new PurchaseOrderReceipts();

                    // The receipt is attributed to the employee linked to the signed-in user's
                    // identity id.
                    var employee = await _employeeFramework.FindEmployeeByAspNetUserId(User.Identity.GetUserId());

                    // Every new receipt starts with status Id 1.
                    viewModel.ReceiptStatus_Id = 1;
                    viewModel.Employee_Id = employee.Id;
                    // Both branches give the same running total including this entry: a total of 9
                    // plus 1 received stores 10.
                    viewModel.TotalReceived = totalReceipt == 0 ? viewModel.QtyReceived : totalReceipt + viewModel.QtyReceived;
                    viewModel.Date = DateTime.Now;

                    //Add view model
                    viewModelPurchaseOrderPaymentsCreateEdit(purchaseOrderReceipt, viewModel);

                    // The receipt row is created first, then the detail's received quantity is
                    // raised, then stock for the detail's product in its warehouse is raised by
                    // the same amount.
                    await _receiptsFramework.Create(purchaseOrderReceipt);
                    await _orderDetailsFramework.AddQtyToItemDetails(viewModel.PurchaseOrderDetails_Id, viewModel.QtyReceived);
                    await _receiptsFramework.AddQtyToStock(purchaseOrderDetails.Product.Id, viewModel.QtyReceived, purchaseOrderDetails.ProductWarehouse.Id);

                    return Json(new
                    {
                        response = true,
                        message = "Su recibo ha sido aplicado correctamente."
                    }, JsonRequestBehavior.AllowGet);
                }

                return Json(new
                {
                    response = false,
                    message = "Asegúrese de completar los datos."

                }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // Logs message, source and stack trace before returning the exception message to
                // the client.
                _Logger.LogTexto($"PurchaseOrderReceiptController : AddPayment => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new
                {
                    response = false,
                    message = ex.Message,
                    JsonRequestBehavior.DenyGet
                });
            }
        }

        /// <summary>
        /// Cancels a receipt entry
        /// </summary>
        /// <param name="paymentId"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorizeAttribute]
        public async Task<ActionResult> CancelReceipt(int paymentId)
        {
            // The parameter holds a receipt id; an unknown id returns the "not available" message
            // without touching quantities.
            var details = await _receiptsFramework.Details(paymentId);
            if (details == null)
                return Json(new
                {
                    response = false,
                    message = "El contenido no está disponible."
                }, JsonRequestBehavior.DenyGet);

            try
            {
                // The detail and stock quantities are reduced only when the framework reports that
                // the receipt was cancelled; otherwise the generic retry message is returned.
                var isCanceled = await _receiptsFramework.CancelReceipt(details.Id);
                if (isCanceled)
                {
                    //El detalle es el mismo que tenia el recibo
                    await _orderDetailsFramework.RemoveQtyToItemDetails(details.PurchaseOrderDetails.Id,details.QtyReceived);
                    // Reverses the stock increase made when the receipt was added, using the
                    // product and warehouse of the receipt's detail.
                    await _receiptsFramework.RemoveQtyToStock(details.PurchaseOrderDetails.Product.Id, details.QtyReceived, details.PurchaseOrderDetails.ProductWarehouse.Id);

                    // The received count is computed from the detail loaded before cancellation: a
                    // detail with 9 received and a cancelled receipt of 3 reports 6, alongside the
                    // unchanged requested amount.
                    return Json(new
                    {
                        response = true,
                        message = "Su recibo ha sido cancelado correctamente.",
                        updatedCounts = new
                        {
                            requested = details.PurchaseOrderDetails.RequestedAmount,
                            received = details.PurchaseOrderDetails.ReceivedAmount - details.QtyReceived
                        }
                    }, JsonRequestBehavior.AllowGet);
                }

                return Json(new
                {
                    response = false,
                    message = "Hubo un problema al procesar la solicitud. Inténtalo de nuevo."
                }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // Same logging pattern as the add action, then the exception message goes back in
                // the JSON body.
                _Logger.LogTexto($"PurchaseOrderReceiptController : CancelPayment => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new
                {
                    response = false,
                    message = ex.Message,
                    JsonRequestBehavior.DenyGet
                });
            }
        }
        #endregion

        #region View Models

        /// <summary>
        /// Sets item name and description depending if
        /// fields are additional or master items
        /// </summary>
        /// <param name="orderDetails"></param>
        /// <returns></returns>
        private PurchaseOrderDetails_ViewModel viewModelPurchaseOrderDetails(PurchaseOrderDetails orderDetails)
        {
            // Missing product or temporary product references become id 0 so the next step can
            // choose which one supplies the text.
            var viewModel = new PurchaseOrderDetails_ViewModel
            {
                PurchaseOrderDetails_Id = orderDetails.Id,
                Register = orderDetails.SystemFields.CreationDate,
                Product_Id = (orderDetails.Product == null) ? 0 : orderDetails.Product.Id,
                TempProduct_Id = (orderDetails.ProductTemp == null) ? 0 : orderDetails.ProductTemp.Id,
                RequestedAmount = orderDetails.RequestedAmount,
                ReceivedAmount = orderDetails.ReceivedAmount,
                PurchasePrice = orderDetails.PurchasePrice,
                Notes = orderDetails.Notes,
                IsVerified = orderDetails.IsVerified
            };

            // isMasterItem is true when there is no product, and then the item and description
            // come from the temporary product.
            var isMasterItem = viewModel.Product_Id == 0;

            viewModel.Item = isMasterItem ? orderDetails.ProductTemp.Item : orderDetails.Product.Item;
            viewModel.Description = isMasterItem ? orderDetails.ProductTemp.Description : orderDetails.Product.Description;

            return viewModel;
        }

        /// <summary>
        /// Assigns the correct entities to the view model object
        /// </summary>
        /// <param name="purchaseOrderReceipts"></param>
        /// <param name="viewModel"></param>
        private void viewModelPurchaseOrderPaymentsCreateEdit(PurchaseOrderReceipts purchaseOrderReceipts,
            PurchaseOrderReceipts_ViewModel viewModel)
        {
            // Copies the scalar values prepared by the add action, including the date and running
            // total set there.
            purchaseOrderReceipts.Date = viewModel.Date;
            purchaseOrderReceipts.QtyReceived = viewModel.QtyReceived;
            purchaseOrderReceipts.Receipt = viewModel.Receipt;
            purchaseOrderReceipts.TotalReceived = viewModel.TotalReceived;
            purchaseOrderReceipts.Notes = viewModel.Notes;

            // Related entities are built with only their Id set, so the receipt framework receives
            // them as references by key.
            purchaseOrderReceipts.Employee = new Employee { Id = viewModel.Employee_Id };
            purchaseOrderReceipts.ReceiptStatus = new ReceiptStatus { Id = viewModel.ReceiptStatus_Id };
            purchaseOrderReceipts.PurchaseOrderDetails = new PurchaseOrderDetails { Id = viewModel.PurchaseOrderDetails_Id };
            purchaseOrderReceipts.BoxConditions = new BoxConditions { Id = viewModel.BoxConditions_Id };
        }

        #endregion
    }
}
