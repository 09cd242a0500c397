/*
 * Runs the consignment and return workflows end to end through their MVC controllers against a
 * freshly rebuilt database, checking stock and order state after each step. The constructor seeds
 * one product with 10 units in warehouse 1, plus a client, a sales channel and a deliver, and
 * keeps the product's id for the stock reader. Each step builds a new controller and runs it
 * signed in, with POST for changes. Items are first staged through OrderDetailsController with a
 * zero order id and then taken up by the next Create. Later calls use order ids 1 and 2, so they
 * assume the orders created here are the first in the database.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using lorvaVex.Facade.UI.Web.SS.InventorySystem;
using lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers;
using lorvaVex.Facade.UI.Web.SS.Models.Common;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Xunit;
using static lorvaVex.Facade.UI.Web.SS.Tests.WebContext;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// Consignments and returns through their controllers.
    /// </summary>
    [Collection("Database")]
    public class ConsignmentReturnTests
    {
        /// <summary>
        /// Id of the seeded product, known only after SaveChanges assigns it; every stock check and
        /// every staged item uses it.
        /// </summary>
        private int _tonerId;

        public ConsignmentReturnTests()
        {
            // Rebuilds the database for each test, since xUnit constructs the class once per test;
            // the Database collection keeps classes that share it from running in parallel.
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
            using (var context = new ServerDbContext())
            {
                // The ten units in the default warehouse are the base for the Stock assertions
                // below, for example 10 − 3 consigned = 7.
                var toner = new Product { Item = "TN-100", BarCode = "7501", Enable = true, ProductWarehouse = { new ProductWarehouse { Qty = 10, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = context.Warehouse.Find(1) } } };
                context.Product.Add(toner);
                context.Cliente.Add(new Cliente { FirstName = "Comercial", Enable = true });
                context.SalesChannel.Add(new SalesChannel { Name = "Mostrador", Enable = true });
                context.Deliver.Add(new Deliver { CompanyName = "Fletes", Enable = true });
                context.SaveChanges();
                _tonerId = toner.Id;
            }
        }

        /// <summary>
        /// Runs the controller through the statically imported SignedIn with the POST verb and
        /// returns Run's result typed as the controller, so an action can be called on it directly.
        /// </summary>
        private static T Post<T>(T controller) where T : Controller => SignedIn("POST").Run(controller);

        /// <summary>
        /// Reads the quantity from a new context, so each check sees what the controllers saved;
        /// Single relies on the product having just its one warehouse row.
        /// </summary>
        private int Stock()
        {
            using (var context = new ServerDbContext())
                return context.ProductWarehouse.Single(x => x.Product.Id == _tonerId).Qty;
        }

        [Fact]
        public async Task AConsignmentIsCreatedWorkedSettledClosedOrCanceled()
        {
            // Stages 3 units with a zero consignment id; the Create below picks them up and takes
            // them from stock, leaving 10 − 3 = 7.
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 3, Warehouse_Id = 1, OrderType_Id = 8, OrderConsignacion_Id = 0 });
            var create = Post(new ConsignacionController());
            Assert.Equal(true, Json(await create.Create(Posted(create, new OrderOut_ViewModel { Date = DateTime.Today, Cliente_Id = 1, InvoiceNumber = "CON-1" })), "Result"));
            Assert.Equal(7, Stock());
            Assert.Single(Rows<OrderOut_ViewModel>(await SignedIn().Run(new ConsignacionController()).GetListOrders(Grid())));

            Assert.Equal(true, Json(await Post(new ConsignacionController()).Working(1), "Result"));
            // With the arguments 9 and then 2, the first update is expected to fail and the second
            // to pass; the generated sale below carries the accepted 2 as its received amount.
            Assert.Equal(false, Json(await Post(new ConsignacionController()).UpdateRe(1, 9, 3), "Result"));
            Assert.Equal(true, Json(await Post(new ConsignacionController()).UpdateRe(1, 2, 3), "Result"));
            Assert.Equal(true, Json(await Post(new ConsignacionController()).GenerateOrder(1), "Result"));
            Assert.Equal(true, Json(await Post(new ConsignacionController()).CloseOrder(1), "Result"));
            using (var context = new ServerDbContext())
            {
                Assert.Equal(11, context.OrderConsignacion.Find(1).OrderStatus.Id);
                // The generated sale is found by its invoice number, which is the consignment's
                // CON-1 behind the Sistema-OC- prefix.
                var sale = context.OrderOut.Single(x => x.InvoiceNumber == "Sistema-OC-CON-1");
                Assert.Equal(new int?[] { 2 }, sale.OrderDetails.Select(x => x.ReceivedAmount));
            }
            // Print returns a view whose model names the status, expected as Closed after
            // CloseOrder left status id 11.
            var print = (OrderOut_ViewModel)((ViewResult)await SignedIn().Run(new ConsignacionController()).Print(1)).Model;
            Assert.Equal("Closed", print.OrderStatus_Name);

            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 2, Warehouse_Id = 1, OrderType_Id = 8, OrderConsignacion_Id = 0 });
            await Post(new ConsignacionController()).Create(new OrderOut_ViewModel { Date = DateTime.Today, Cliente_Id = 1 });
            // Read after the second consignment has already removed its 2 units, so cancelling it
            // must return exactly those 2.
            var before = Stock();
            Assert.Equal(true, Json(await Post(new ConsignacionController()).CancelOrder(2), "Result"));
            Assert.Equal(before + 2, Stock());
        }

        [Fact]
        public async Task AReturnIsMadeFromAConfirmedSaleReceivedRefundedAndClosed()
        {
            // Stages 2 units for a sale with a zero sale id; ShippingOrdersController.Create then
            // takes them up under invoice FAC-9.
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 2, Warehouse_Id = 1, OrderType_Id = 2, OrderOut_Id = 0 });
            await Post(new ShippingOrdersController()).Create(new OrderOut_ViewModel { Date = DateTime.Today, Cliente_Id = 1, InvoiceNumber = "FAC-9" });
            // Before the sale is confirmed, searching for FAC-9 gives a JsonResult rather than the
            // partial view, and so does an unknown invoice after confirming.
            Assert.IsType<JsonResult>(await SignedIn().Run(new ReturnOrderController()).SearchShippingOrder("FAC-9", 0));
            await Post(new ShippingOrdersController()).ConfirmOrder(1);
            Assert.IsType<JsonResult>(await SignedIn().Run(new ReturnOrderController()).SearchShippingOrder("NOPE", 0));
            // Only the confirmed FAC-9 yields a partial view; its model lists the sold items,
            // whose product ids become the return's lines.
            var sale = (OrderOut_ViewModel)((PartialViewResult)await SignedIn().Run(new ReturnOrderController()).SearchShippingOrder("FAC-9", 0)).Model;
            Assert.Equal(true, Json(await SignedIn().Run(new ReturnOrderDetailsController()).InsertProductList(sale.ListItems.Select(x => x.Product.Id).ToList(), 0, sale.OrderOut_Id), "success"));
            var create = Post(new ReturnOrderController());
            // The result carries a Response with Success and Message, and the message goes to
            // Assert.True so that a failure shows the controller's reason.
            var saved = (Response<bool, string>)((JsonResult)await create.Create(Posted(create, new ReturnOrder_ViewModel { Date = DateTime.Today, Register = DateTime.Now, InvoiceNumber = "FAC-9", SalesChannel_Id = 1, Deliver_Id = 1 }))).Data;
            Assert.True(saved.Success, saved.Message);
            Assert.Equal(2, Rows<Models.DataTables_ViewModels.ReturnOrder_DataTable>(await SignedIn().Run(new ReturnOrderController()).GetListOrders(Grid(), null)).Single().Qty);

            // Accept, manage and confirm run in this order, each on a new controller, and each
            // must report success before receipts are taken.
            foreach (var step in new Func<ReturnOrderController, Task<ActionResult>>[] { c => c.AcceptOrder(1), c => c.ManageOrder(1), c => c.ConfirmOrder(1) })
                Assert.True(((Response<bool, string>)((JsonResult)await step(Post(new ReturnOrderController()))).Data).Success);
            // Receiving 5 against a line of 2 returned units is expected to fail, while receiving
            // 2 succeeds.
            Assert.Equal(false, Json(await Post(new ReturnOrderDetailsController()).AddReceipt(new ReturnOrderReceipts_ViewModel { ReturnOrderDetails_Id = 1, QtyReceived = 5 }), "success"));
            Assert.Equal(true, Json(await Post(new ReturnOrderDetailsController()).AddReceipt(new ReturnOrderReceipts_ViewModel { ReturnOrderDetails_Id = 1, QtyReceived = 2 }), "success"));
            // The amount value is an anonymous object, so received is read through reflection;
            // after receipt 1 is cancelled it is back to 0.
            var canceled = Json(await Post(new ReturnOrderDetailsController()).CancelReceipt(1), "amount");
            Assert.Equal(0, canceled.GetType().GetProperty("received").GetValue(canceled));

            // Closing fails until a refund text is set and then succeeds, and the print model
            // shows both the Closed status and that refund text.
            Assert.False(((Response<bool, string>)((JsonResult)await Post(new ReturnOrderController()).CloseOrder(1)).Data).Success);
            await Post(new ReturnOrderController()).SetRefundOrder(1, "Nota de crédito 15");
            Assert.True(((Response<bool, string>)((JsonResult)await Post(new ReturnOrderController()).CloseOrder(1)).Data).Success);
            var print = (ReturnOrder_ViewModel)((ViewResult)await SignedIn().Run(new ReturnOrderController()).Print(1)).Model;
            Assert.Equal(("Closed", "Nota de crédito 15"), (print.OrderStatusName, print.Refund));
        }
    }
}
