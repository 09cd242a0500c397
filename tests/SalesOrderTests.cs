/*
 * Drives sales through the MVC controllers against a fresh database for each test: items are
 * staged for an outgoing order, orders are saved with the client discount, then confirmed or
 * canceled, and payments, expenses and entry lines are recorded. The constructor seeds two
 * products with 5 units each in warehouse 1, a price of 100 and a discount of 20 for the first
 * product, a client with a 10% discount and a payment type. Writes go through a signed-in POST
 * context. Results are read from JSON fields, grid rows or view models, and stock is read straight
 * from ProductWarehouse. Lines are staged with order id 0 before the order's Create, and SaveSale
 * follows that order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using lorvaVex.Facade.UI.Web.SS.InventorySystem;
using lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Xunit;
using static lorvaVex.Facade.UI.Web.SS.Tests.WebContext;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// Sales orders, their lines, payments and expenses, and entry lines, through their controllers.
    /// </summary>
    [Collection("Database")]
    public class SalesOrderTests
    {
        /// <summary>
        /// These hold the generated keys, copied after SaveChanges, so the tests can refer to the
        /// seeded toner, color product and price rows.
        /// </summary>
        private int _tonerId, _colorId, _priceId;

        public SalesOrderTests()
        {
            // Every test gets its own database folder. The Database collection stops these classes
            // from running in parallel, because Fresh changes the process-wide DataDirectory.
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
            using (var context = new ServerDbContext())
            {
                // Warehouse 1 and TypePrice 1 come from the schema's seed rows and are not created
                // here.
                var warehouse = context.Warehouse.Find(1);
                // Both products start with Qty 5 in their only warehouse row, so every stock
                // assertion is measured against 5.
                var toner = new Product { Item = "TN-100", BarCode = "7501", Enable = true, ProductWarehouse = { new ProductWarehouse { Qty = 5, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = warehouse } } };
                var color = new Product { Item = "TN-200", BarCode = "7502", Enable = true, ProductWarehouse = { new ProductWarehouse { Qty = 5, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = warehouse } } };
                // Only the toner has a price. The scanned color line therefore has no price, and
                // the order totals come from the toner alone.
                var price = new ProductTypePrice { Value = 100, Product = toner, TypePrice = context.TypePrice.Find(1) };
                context.ProductTypePrice.Add(price);
                // The 20 discount is tied to the toner and shows up as the staged line's Discount.
                context.ProductTypeDiscount.Add(new ProductTypeDiscount { Value = 20, Product = toner, ProductDiscount = new ProductDiscount { Name = "Promo", Enable = true } });
                context.Product.Add(color);
                // This client gets id 1 in the fresh database, and its 10% discount is what
                // IsDiscountCliente applies in SaveSale.
                context.Cliente.Add(new Cliente { FirstName = "Comercial", Enable = true, CustomerDisc = new CustomerDisc { Name = "Mayoreo", Discount = 10, Enable = true } });
                // This is payment type 1, which PostedPayment uses for every receipt.
                context.PaymentTypes.Add(new PaymentTypes { Name = "Efectivo", Enable = true });
                context.SaveChanges();
                (_tonerId, _colorId, _priceId) = (toner.Id, color.Id, price.Id);
            }
        }

        private static T Post<T>(T controller) where T : Controller => SignedIn("POST").Run(controller);

        /// <summary>
        /// Single requires exactly one warehouse row for the product, which holds for both seeded
        /// products.
        /// </summary>
        private static int Stock(int productId)
        {
            using (var context = new ServerDbContext())
                return context.ProductWarehouse.Single(x => x.Product.Id == productId).Qty;
        }

        /// <summary>
        /// A sale of 2 toners at 100 (added by hand) and one scanned color toner, for the client with 10%.
        /// </summary>
        private async Task<int> SaveSale(DateTime? date = null)
        {
            // Stages 2 toners at price 100 on the pending list, where order id 0 means no order
            // yet.
            Assert.Equal(true, Json(await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 2, Warehouse_Id = 1, TypePrice_Id = _priceId, OrderType_Id = 2, OrderOut_Id = 0 }), "success"));
            // Scanning barcode 7502 stages one color toner without a price.
            Assert.Equal(true, Json(await Post(new OrderDetailsController()).ShippingOrder("7502", 0), "success"));
            var sale = Post(new ShippingOrdersController());
            // Create gathers the two staged lines into the order and applies the client's 10%
            // because IsDiscountCliente is true.
            Assert.Equal(true, Json(await sale.Create(Posted(sale, new OrderOut_ViewModel { Date = date ?? DateTime.Today, Cliente_Id = 1, IsDiscountCliente = true })), "success"));
            // Relies on the new order being the newest OrderOut row.
            using (var context = new ServerDbContext())
                return context.OrderOut.Max(x => x.Id);
        }

        [Fact]
        public async Task ASellerSeesOnlyTheirOwnOrders()
        {
            await SaveSale();
            using (var context = new ServerDbContext())
            {
                // A second employee with its own user id owns an order that is inserted directly,
                // without the controllers.
                var other = context.Employee.Add(new Employee { Name = "Otro", LastName = "Vendedor", Email = "o@x.com", AspNetUserId = "u-2", Enable = true });
                context.OrderOut.Add(new OrderOut { Date = DateTime.Today, Employee = other, OrderStatus = context.OrderStatus.Find(1), OrderDetails = { new OrderDetails { Product = context.Product.Find(_colorId), AmountSent = 1, OrderDetailsStatus = context.OrderDetailsStatus.Find(2), OrderType = context.OrderType.Find(2) } } });
                context.SaveChanges();
                // Without a role row the signed-in user sees both orders: the one from SaveSale
                // and the other employee's.
                Assert.Equal(2, Rows<OrderOut_ViewModel>(await SignedIn().Run(new ShippingOrdersController()).GetListOrders(Grid())).Count);
                // Giving the signed-in user role 10 limits the listing to that user's own orders,
                // so only one employee name remains.
                context.Database.ExecuteSqlCommand("INSERT INTO AspNetUserRoles (UserId, RoleId) VALUES ('a0000000-0000-0000-0000-000000000001', '10')");
            }
            Assert.Equal(new[] { "Administrador Sistema" }, Rows<OrderOut_ViewModel>(await SignedIn().Run(new ShippingOrdersController()).GetListOrders(Grid())).Select(x => x.Employee_Name));
        }

        [Fact]
        public async Task ItemsAreScannedOrAddedWithStockCheckedEditedAndRemoved()
        {
            // An unknown barcode is refused with this message.
            Assert.Equal("Producto Inexistente.", Json(await Post(new OrderDetailsController()).ShippingOrder("0000", 0), "message"));
            // 50 is more than the 5 in stock, so the line is refused and no row is created.
            Assert.Equal(false, Json(await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 50, Warehouse_Id = 1, OrderType_Id = 2 }), "success"));
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 2, Warehouse_Id = 1, TypePrice_Id = _priceId, TypeDiscount_Id = 1, OrderType_Id = 2, OrderOut_Id = 0 });
            Assert.Equal(3, Stock(_tonerId));
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _colorId, AmountSent = 1, Warehouse_Id = 1, OrderType_Id = 2, OrderOut_Id = 0 });
            await Post(new OrderDetailsController()).DeleteItemTable(2);
            Assert.Equal(5, Stock(_colorId));
            await Post(new OrderDetailsController()).ShippingOrder("7502", 0);
            await Post(new OrderDetailsController()).DeleteItemTable(3);
            Assert.Equal(5, Stock(_colorId));
            // The search "TN" matches the item code. Only the toner line is left: 2 at 100 makes
            // 200, and Discount holds the product discount of 20, not an amount taken off the
            // total.
            var staged = Rows<OrderTempItems>(await SignedIn().Run(new OrderDetailsController()).ListItemsPendientesOrderOut(Grid("TN"), 0));
            Assert.Equal(new[] { ("TN-100", 2, 200m, 20) }, staged.Select(x => (x.Item, x.QtySent, x.Total, x.Discount)));
            // The line's product changed to one with 1 left: its whole quantity is checked.
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _colorId, AmountSent = 4, Warehouse_Id = 1, OrderType_Id = 2, OrderOut_Id = 0 });
            var line = (OrderDetails_ViewModel)((PartialViewResult)await SignedIn().Run(new OrderDetailsController()).EditItemTable(1)).Model;
            (line.Product_Id, line.OrderType_Id, line.OrderOut_Id, line.Warehouse_Id, line.TypePrice_Id, line.TypeDiscount_Id) = (_colorId, 2, 0, 1, _priceId, 1);
            // The edit is refused because 2 is more than the 1 available.
            Assert.Equal(false, Json(await Post(new OrderDetailsController()).EditItemTable(line), "success"));
            // The failed edit moves no stock, so the color product keeps its 1.
            Assert.Equal(1, Stock(_colorId));
        }

        [Fact]
        public async Task AnOrderIsSavedWithTheClientDiscountConfirmedAndShown()
        {
            // A server that writes dates day first keeps the order's day.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // 25 is above 12, so reading the date back with day and month swapped could not give
            // the same day.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
            int id;
            try { id = await SaveSale(new DateTime(2026, 12, 25)); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            using (var context = new ServerDbContext())
                Assert.Equal(new DateTime(2026, 12, 25), context.OrderOut.Find(id).Date.Date);
            // Saving took 2 toners (5 - 2 = 3) and 1 color (5 - 1 = 4).
            Assert.Equal((3, 4), (Stock(_tonerId), Stock(_colorId)));
            var details = (OrderOut_ViewModel)((ViewResult)await SignedIn().Run(new ShippingOrdersController()).Details(id)).Model;
            // Total is 2 × 100 = 200, and the client's 10% makes 180. The unpriced color line adds
            // nothing but still counts as one of the 2 items.
            Assert.Equal((200.0, 180.0, 2), (details.Total.Value, details.TotalClienteDesc.Value, details.ListItems.Count));
            Assert.Equal(true, Json(await Post(new ShippingOrdersController()).ConfirmOrder(id), "success"));
            // After ConfirmOrder the printed model shows the status name Confirmed.
            var print = (OrderOut_ViewModel)((ViewResult)await SignedIn().Run(new ShippingOrdersController()).Print(id)).Model;
            Assert.Equal("Confirmed", print.OrderStatus_Name);
        }

        [Fact]
        public async Task ACanceledOrderGivesBackTheStockOfItsLiveLinesOnly()
        {
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _colorId, AmountSent = 1, Warehouse_Id = 1, OrderType_Id = 2, OrderOut_Id = 0 });
            await Post(new OrderDetailsController()).DeleteItemTable(1);
            var id = await SaveSale();
            using (var context = new ServerDbContext())
            {
                context.OrderDetails.Find(1).OrderOut = context.OrderOut.Find(id);
                context.SaveChanges();
            }
            Assert.Equal(true, Json(await Post(new ShippingOrdersController()).CancelOrder(id), "success"));
            // Canceling gives back only the live lines, 2 toners and 1 color, so both products
            // return to 5. Counting the deleted line too would give the color product 6.
            Assert.Equal((5, 5), (Stock(_tonerId), Stock(_colorId)));
        }

        [Fact]
        public async Task PaymentsAreRecordedUpToTheBalanceAndCanceled()
        {
            // The order's balance is 180 after the client discount.
            var id = await SaveSale();
            // This line is staged after the order is saved, so it belongs to no order and stays
            // pending.
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _colorId, AmountSent = 1, Warehouse_Id = 1, OrderType_Id = 2, OrderOut_Id = 0 });
            // 500 is more than the 180 balance and is refused.
            PostedPayment(out var tooMuch, id, 500);
            Assert.Equal(false, Json(await Post(new ShippingOrdersReceiptController()).AddReceipt(tooMuch), "success"));
            PostedPayment(out var part, id, 38.2);
            Assert.Equal(true, Json(await Post(new ShippingOrdersReceiptController()).AddReceipt(part), "success"));
            PostedPayment(out var second, id, 89.9);
            Assert.Equal(true, Json(await Post(new ShippingOrdersReceiptController()).AddReceipt(second), "success"));
            // After 38.2 + 89.9 = 128.1 the balance is 51.9, so 52 is 0.1 too much.
            PostedPayment(out var over, id, 52);
            Assert.Equal(false, Json(await Post(new ShippingOrdersReceiptController()).AddReceipt(over), "success"));
            PostedPayment(out var rest, id, 51.9);
            // 51.9 settles the balance exactly, which sets PaymentIsCompleted.
            Assert.Equal(true, Json(await Post(new ShippingOrdersReceiptController()).AddReceipt(rest), "success"));
            using (var context = new ServerDbContext())
                Assert.True(context.OrderOut.Find(id).PaymentIsCompleted);
            // Recording payments leaves the line staged after the order on the pending list.
            Assert.Single(Rows<OrderTempItems>(await SignedIn().Run(new OrderDetailsController()).ListItemsPendientesOrderOut(Grid(), 0)));

            // Receipt 1 is the 38.2 payment. It stays listed with status Canceled, and the order
            // goes back to not fully paid.
            Assert.Equal(true, Json(await Post(new ShippingOrdersReceiptController()).CancelReceipt(1), "success"));
            var payments = Rows<OrderPayment_DataTable>(await SignedIn().Run(new ShippingOrdersReceiptController()).GetListReceipts(Grid(), id));
            Assert.Equal(new[] { "38.2:Canceled", "89.9:Accepted", "51.9:Accepted" }, payments.Select(x => x.AmountPaid + ":" + x.ReceiptStatus));
            var print = (OrderOut_ViewModel)((ViewResult)await SignedIn().Run(new ShippingOrdersController()).PrintReceipts(id)).Model;
            // The printed receipts include the canceled one, so there are 3.
            Assert.Equal(3, print.ListReceipts.Count());
            using (var context = new ServerDbContext())
                Assert.False(context.OrderOut.Find(id).PaymentIsCompleted);
        }

        /// <summary>
        /// Payment_Id 1 is the seeded payment type. The out parameter only builds the view model,
        /// and nothing is posted here.
        /// </summary>
        private static void PostedPayment(out OrderOutPayment_ViewModel payment, int orderId, double amount)
        {
            payment = new OrderOutPayment_ViewModel { OrderOut_Id = orderId, Payment_Id = 1, Date = DateTime.Today, Qty = amount };
        }

        [Fact]
        public async Task ExpensesAreRecordedListedAndEdited()
        {
            Assert.Equal(true, Json(await Post(new ShippingOrdersController()).CreateEgreso(new OrderOut_ViewModel { Concepto = "Renta", Egreso = 500, Notes = "dic" }), "success"));
            Assert.Equal(true, Json(await Post(new ShippingOrdersController()).CreateEgreso(new OrderOut_ViewModel { Concepto = "Luz", Egreso = 120 }), "success"));
            // The first expense has id 1 in the fresh database.
            var edit = (OrderOut_ViewModel)((PartialViewResult)await SignedIn().Run(new ShippingOrdersController()).EditEgreso(1)).Model;
            edit.Egreso = 550;
            Assert.Equal(true, Json(await Post(new ShippingOrdersController()).EditEgreso(edit), "success"));
            // Empty date strings are passed for both dates. Expenses appear in this report with
            // their amount as Total.
            var rows = Rows<ShippingOrder_DataTable>(await SignedIn().Run(new ShippingOrdersController()).ReporteVentasList(Grid(), "", ""));
            // The rows are ordered by id so the result does not depend on the report's own order:
            // first 550 after the edit, then 120.
            Assert.Equal(new[] { 550.0, 120.0 }, rows.OrderBy(x => x.OrderOut_Id).Select(x => x.Total));
        }

        [Fact]
        public async Task EntryLinesAreScannedOrAddedAndAddStock()
        {
            // Scanning for an entry stages one color line on entry order 0.
            Assert.Equal(true, Json(await Post(new OrderDetailsController()).EntryOrder("7502", 0), "success"));
            Assert.Equal(true, Json(await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, ReceivedAmount = 4, Warehouse_Id = 1, OrderType_Id = 1, OrderIn_Id = 0 }), "success"));
            // Entry lines add stock as soon as they are staged: 5 + 4 = 9.
            Assert.Equal(9, Stock(_tonerId));
            var lines = Rows<OrderTempItems>(await SignedIn().Run(new OrderDetailsController()).ListItemsPendientes(Grid(), 0));
            // The lines come back in the order they were staged, with their received quantities.
            Assert.Equal(new[] { ("TN-200", 1), ("TN-100", 4) }, lines.Select(x => (x.Item, x.QtyReceived)));
        }
    }
}
