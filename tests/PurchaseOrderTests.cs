/*
 * Drives purchase orders through their MVC controllers against a database reset by
 * TestDatabase.Fresh. The database is seeded with one supplier, carrier, category and
 * manufacturer, and a TN-100 product with 5 units in its default stock row and a price of 100.
 * Most tests first call SaveOrderWithStagedItems, which stages lines and saves them as order 1,
 * then act on that order through the order, detail, receipt and temporary-product controllers.
 * Each action runs on a new controller, and results are read through the WebContext helpers, with
 * final stock checked in a separate ServerDbContext.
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
    /// Purchase orders through their controllers: staging, saving, states, receipts, matching, printing.
    /// </summary>
    [Collection("Database")]
    public class PurchaseOrderTests
    {
        /// <summary>
        /// These are the ids of the seeded product, its default ProductWarehouse row and its
        /// ProductTypePrice, captured after SaveChanges has assigned them.
        /// </summary>
        private int _productId, _stockRowId, _priceId;

        public PurchaseOrderTests()
        {
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
            using (var context = new ServerDbContext())
            {
                context.Supplier.Add(new Supplier { Company = "Proveedora", Enable = true });
                context.Deliver.Add(new Deliver { CompanyName = "Fletes", Enable = true });
                context.Category.Add(new Category { Name = "Refacciones", Enable = true });
                context.Manufacturer.Add(new Manufacturer { Name = "Acme", Enable = true });
                var product = new Product { Item = "TN-100", BarCode = "TN7501", Description = "Tóner", Enable = true };
                // This row's own id, not warehouse 1's id, is what the tests pass as Warehouse_Id
                // when staging lines.
                var row = new ProductWarehouse { Qty = 5, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = context.Warehouse.Find(1) };
                product.ProductWarehouse.Add(row);
                var price = new ProductTypePrice { Value = 100, Product = product, TypePrice = context.TypePrice.Find(1) };
                context.ProductTypePrice.Add(price);
                context.SaveChanges();
                (_productId, _stockRowId, _priceId) = (product.Id, row.Id, price.Id);
            }
        }

        private static T Post<T>(T controller) where T : Controller => SignedIn("POST").Run(controller);

        /// <summary>
        /// Stages 10 units of TN-100 at the seeded price and 2 units of a new temporary product,
        /// KIT-9, with no price, then saves them as purchase order PO-1 for supplier and carrier 1.
        /// The tests address the result as order 1, with detail 1 for TN-100 and detail 2 for
        /// KIT-9. Staging has to come before Create, because Create takes the lines staged at that
        /// moment.
        /// </summary>
        private async Task<int> SaveOrderWithStagedItems()
        {
            var staged = Post(new PurchaseOrderDetailsController());
            Assert.Equal(true, Json(await staged.AddItem(Posted(staged, new PurchaseOrderDetails_ViewModel { Product_Id = _productId, RequestedAmount = 10, TypePrice_Id = _priceId, Warehouse_Id = _stockRowId })), "success"));
            // The created temporary product comes back in the JSON under product, and its id links
            // the second staged line to it.
            var created = (ProductTemp)Json(await Post(new ProductTempController()).CreateProductTemp(new ProductTemp_ViewModel { Item = "KIT-9", BarCode = "9999", Category_Id = 1, Manufacturer_Id = 1 }), "product");
            Assert.Equal(true, Json(await Post(new PurchaseOrderDetailsController()).AddItem(new PurchaseOrderDetails_ViewModel { TempProduct_Id = created.Id, RequestedAmount = 2 }), "success"));
            var order = Post(new PurchaseOrderController());
            Assert.Equal(true, Json(await order.Create(Posted(order, new PurchaseOrder_ViewModel { Date = DateTime.Today, EstimatedDate = DateTime.Today.AddDays(3), Supplier_Id = 1, Deliver_Id = 1, PONumber = "PO-1" })), "Success"));
            return 1;
        }

        [Fact]
        public async Task OrdersAreListedAndSearchedByCreatorAndDates()
        {
            await SaveOrderWithStagedItems();
            var list = SignedIn().Run(new PurchaseOrderController());
            var row = Rows<PurchaseOrder_DataTable>(await list.GetListOrders(Grid("proveedora"), 2, "", "")).Single();
            // Qty 12 is the 10 + 2 staged units. Total 1000 is 10 × 100, because the KIT-9 line
            // carries no price.
            Assert.Equal((12, 1000m, "Pending", "Administrador Sistema"), (row.Qty, row.Total, row.Status, row.Employee));
            // The same order is not returned when the second argument is 3, nor for a January 2020
            // range, since it is dated today.
            Assert.Empty(Rows<PurchaseOrder_DataTable>(await list.GetListOrders(Grid(), 3, "", "")));
            Assert.Empty(Rows<PurchaseOrder_DataTable>(await list.GetListOrders(Grid(), 1, "2020-01-01", "2020-01-31")));
        }

        [Fact]
        public async Task StagedItemsAreEditedRemovedAndSavedWithTheOrder()
        {
            var missing = Post(new PurchaseOrderDetailsController());
            // A line with Product_Id 0 is refused. The two lines after it, for the same product,
            // are both staged as items 1 and 2.
            Assert.Equal(false, Json(await missing.AddItem(Posted(missing, new PurchaseOrderDetails_ViewModel { Product_Id = 0, RequestedAmount = 1 })), "success"));
            await Post(new PurchaseOrderDetailsController()).AddItem(new PurchaseOrderDetails_ViewModel { Product_Id = _productId, RequestedAmount = 1, Warehouse_Id = _stockRowId });
            await Post(new PurchaseOrderDetailsController()).AddItem(new PurchaseOrderDetails_ViewModel { Product_Id = _productId, RequestedAmount = 1, Warehouse_Id = _stockRowId });
            // Staged item 1's amount is set to 4 inline. Item 2 is loaded for editing, given the
            // price, saved, and then deleted.
            await Post(new PurchaseOrderDetailsController()).Edit(new Editable_ViewModel { pk = 1, name = "RequestedAmount", value = "4" });
            var edit = (PurchaseOrderDetails_ViewModel)((ViewResult)await SignedIn().Run(new PurchaseOrderDetailsController()).EditItem(2)).Model;
            edit.TypePrice_Id = _priceId;
            await Post(new PurchaseOrderDetailsController()).EditItem(edit);
            await Post(new PurchaseOrderDetailsController()).DeleteItemTable(2);

            var staged = Rows<OrderTempItems>(await SignedIn().Run(new PurchaseOrderDetailsController()).ListItemsPendientes(Grid(), 0));
            // Only staged item 1 remains, with the amount 4 from the inline edit.
            Assert.Equal(new[] { (1, 4) }, staged.Select(x => (x.TempItem_Id, x.QtyRequested)));
            await Post(new PurchaseOrderController()).Create(new PurchaseOrder_ViewModel { Date = DateTime.Today, Supplier_Id = 1, Deliver_Id = 1 });
            // After Create, the list for argument 0 is empty and the list for order 1 holds the
            // one saved line.
            Assert.Empty(Rows<OrderTempItems>(await SignedIn().Run(new PurchaseOrderDetailsController()).ListItemsPendientes(Grid(), 0)));
            Assert.Single(Rows<OrderTempItems>(await SignedIn().Run(new PurchaseOrderDetailsController()).ListItemsPendientes(Grid(), 1)));
        }

        [Fact]
        public async Task AnOrderIsShownWithBarcodeAndTotalsAndItsHeaderEdited()
        {
            await SaveOrderWithStagedItems();
            var details = (PurchaseOrder_ViewModel)((ViewResult)await SignedIn().Run(new PurchaseOrderController()).Details(1)).Model;
            // TotalRequested is 10 × 100 from the TN-100 line, and Total is 0 because nothing has
            // been received yet.
            Assert.Equal((1000m, 0m, 2), (details.TotalRequested, details.Total, details.ListItems.Count));
            Assert.False(string.IsNullOrEmpty(details.BarcodeOrder));
            using (var context = new ServerDbContext())
                context.Database.ExecuteSqlCommand("UPDATE PurchaseOrder SET Deliver_Id = NULL");
            var edit = (PurchaseOrder_ViewModel)((ViewResult)await SignedIn().Run(new PurchaseOrderController()).Edit(1)).Model;
            edit.InvoiceNumber = "F-9";
            edit.Deliver_Id = 1;
            Assert.Equal(true, Json(await Post(new PurchaseOrderController()).Edit(edit), "Success"));
            var print = (PurchaseOrder_ViewModel)((ViewResult)await SignedIn().Run(new PurchaseOrderController()).Print(1)).Model;
            Assert.Equal("F-9", print.InvoiceNumber);
            using (var context = new ServerDbContext())
                Assert.Equal(1, context.PurchaseOrder.Find(1).Deliver.Id);
        }

        [Fact]
        public async Task AnOrderMovesThroughItsStatesAndClosesIntoAnEntryOrder()
        {
            await SaveOrderWithStagedItems();
            // CreateNew runs on the KIT-9 temporary product (id 2) before the state changes begin.
            await Post(new ProductTempController()).CreateNew(2);
            // Confirm, AcceptOrder, ManageOrder and CloseOrder each succeed in this sequence. An
            // unknown order id and a second close are then refused.
            foreach (var step in new Func<PurchaseOrderController, Task<ActionResult>>[] { c => c.Confirm(1), c => c.AcceptOrder(1), c => c.ManageOrder(1), c => c.CloseOrder(1) })
                Assert.Equal(true, Json(await step(Post(new PurchaseOrderController())), "Success"));
            Assert.Equal(false, Json(await Post(new PurchaseOrderController()).Confirm(99), "Success"));
            Assert.Equal(false, Json(await Post(new PurchaseOrderController()).CloseOrder(1), "Success"));
            using (var context = new ServerDbContext())
            {
                // The closed order ends in status 11 and produces one entry order in status 5
                // holding both lines. That entry's PONumber is "1", not the typed PO-1.
                Assert.Equal(11, context.PurchaseOrder.Find(1).OrderStatus.Id);
                var entry = context.OrderIn.Single();
                Assert.Equal((5, "1", 2), (entry.OrderStatus.Id, entry.PONumber, entry.OrderDetails.Count));
            }
            // Details on a closed order returns a redirect instead of a view.
            Assert.IsType<RedirectToRouteResult>(await SignedIn().Run(new PurchaseOrderController()).Details(1));
        }

        [Fact]
        public async Task GoodsAreReceivedPerLineIntoStockAndReceiptsCanceled()
        {
            await SaveOrderWithStagedItems();
            var tooMany = Post(new PurchaseOrderReceiptController());
            // Detail 1 requested 10 units: 11 is refused, 7 and then 3 reach exactly 10, and one
            // more unit is refused.
            Assert.Equal(false, Json(await tooMany.AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 1, QtyReceived = 11 }), "response"));
            Assert.Equal(true, Json(await Post(new PurchaseOrderReceiptController()).AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 1, QtyReceived = 7, Receipt = "R-1" }), "response"));
            Assert.Equal(true, Json(await Post(new PurchaseOrderReceiptController()).AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 1, QtyReceived = 3 }), "response"));
            Assert.Equal(false, Json(await Post(new PurchaseOrderReceiptController()).AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 1, QtyReceived = 1 }), "response"));
            // Canceling receipt 2, the 3 units, leaves 7 received on the detail and 5 seeded + 7
            // in stock.
            Assert.Equal(true, Json(await Post(new PurchaseOrderReceiptController()).CancelReceipt(2), "response"));

            var counts = Json(await SignedIn().Run(new PurchaseOrderDetailsController()).GetUpdateProduct(1), "data");
            Assert.Equal(7, counts.GetType().GetProperty("amountReceived").GetValue(counts));
            Assert.Equal(new[] { "TN-100:Accepted", "TN-100:Canceled" }, Rows<OrderReceiptsByOrder_DataTable>(await SignedIn().Run(new PurchaseOrderReceiptController()).GetListReceiptsByOrder(Grid(), 1)).Select(x => x.Item + ":" + x.Status));
            using (var context = new ServerDbContext())
                Assert.Equal(5 + 7, context.ProductWarehouse.Find(_stockRowId).Qty);
        }

        [Fact]
        public async Task ANewProductIsMatchedToTheCatalogueOrCreatedAndThenReceived()
        {
            await SaveOrderWithStagedItems();
            // TN7501 is already TN-100's barcode, so a temporary product using it is refused.
            Assert.Equal(false, Json(await Post(new ProductTempController()).CreateProductTemp(new ProductTemp_ViewModel { Item = "KIT-10", BarCode = "TN7501", Category_Id = 1, Manufacturer_Id = 1 }), "Success"));
            Assert.IsType<ViewResult>(await SignedIn().Run(new ProductTempController()).MatchProduct(2));
            // Once CreateNew makes temporary product 2 a catalogue product, matching it to TN-100
            // is refused. The receipt of its 2 units then lands on KIT-9's default stock row.
            Assert.Equal(true, Json(await Post(new ProductTempController()).CreateNew(2), "success"));
            Assert.Equal(false, Json(await Post(new ProductTempController()).MatchProduct(2, _productId), "Success"));
            Assert.Equal(true, Json(await Post(new PurchaseOrderReceiptController()).AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 2, QtyReceived = 2 }), "response"));
            using (var context = new ServerDbContext())
            {
                var product = context.Product.Single(x => x.Item == "KIT-9");
                Assert.Equal(2, product.ProductWarehouse.Single(x => x.IsDefaultWarehouse).Qty);
            }
        }

        [Fact]
        public async Task ACanceledOrderTakesWhatItsLinesReceivedOffTheirOwnStockRows()
        {
            await SaveOrderWithStagedItems();
            int otherRowId;
            // Detail 1 is pointed at a new stock row in warehouse 3, so the receipt of 2 goes
            // there. The cancel must take those units back from that row, leaving the default row
            // at its seeded 5 and the new row at 0.
            using (var context = new ServerDbContext())
            {
                var other = new ProductWarehouse { IsInWarehouse = true, Warehouse = context.Warehouse.Find(3), Product = context.Product.Find(_productId) };
                context.PurchaseOrderDetails.Find(1).ProductWarehouse = other;
                context.SaveChanges();
                otherRowId = other.Id;
            }
            await Post(new PurchaseOrderReceiptController()).AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 1, QtyReceived = 2 });
            Assert.Equal(true, Json(await Post(new PurchaseOrderController()).CancelOrder(1), "Success"));
            using (var context = new ServerDbContext())
                Assert.Equal((5, 0), (context.ProductWarehouse.Find(_stockRowId).Qty, context.ProductWarehouse.Find(otherRowId).Qty));
        }

        [Fact]
        public async Task ReceiptsArePrinted()
        {
            await SaveOrderWithStagedItems();
            // 4 units at the seeded price of 100 give the printed Total of 400, with R-4 as the
            // only receipt.
            await Post(new PurchaseOrderReceiptController()).AddReceipt(new PurchaseOrderReceipts_ViewModel { PurchaseOrderDetails_Id = 1, QtyReceived = 4, Receipt = "R-4" });
            var print = (PurchaseOrder_ViewModel)((ViewResult)await SignedIn().Run(new PurchaseOrderController()).PrintReceipts(1)).Model;
            Assert.Equal(new[] { "R-4" }, print.ListReceipts.Select(x => x.Receipt));
            Assert.Equal(400m, print.Total);
        }
    }
}
