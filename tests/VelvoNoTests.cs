/*
 * Drives the VelvoNo copier area's controllers on a fresh database, posting as a user in the Admin
 * role. Copiers enter by serial with a part, are found and edited, then are staged for shipping or
 * transfer and picked up by orders that are confirmed or canceled. Reports list the results. The
 * constructor seeds product condition 1, which every entry uses. Enter stages a part and then a
 * copier line, and Stock totals the quantity of the product whose barcode is the serial.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.InventorySystem;
using lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Xunit;
using static lorvaVex.Facade.UI.Web.SS.Tests.WebContext;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// The VelvoNo copier area through its controllers: entries, products, shipping, transfers and reports.
    /// </summary>
    [Collection("Database")]
    public class VelvoNoTests
    {
        public VelvoNoTests()
        {
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
            using (var context = new ServerDbContext())
            {
                context.ProductConditions.Add(new ProductConditions { Name = "Usada", Enable = true });
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Unlike the other test classes, this Post helper adds the Admin role to the signed-in
        /// user.
        /// </summary>
        private static T Post<T>(T controller) where T : Controller => SignedIn("POST", "Admin").Run(controller);

        /// <summary>
        /// Enter returns the "result" field of adding the copier. The Charola part added first ends
        /// up attached to the product the entry creates.
        /// </summary>
        private static async Task<object> Enter(string serial, int entryOrder = 0)
        {
            Post(new LZProductPartController()).AddItemPart(new ItemParts { NamePart = "Charola" });
            // Entry order 0 stages the copier without an entry order. ProductConditions_Id 1 is
            // the condition seeded in the constructor.
            var viewModel = new LZOrderDetails_ViewModel { Serial = serial, Meter = 1200, ProductConditions_Id = 1, Price = 3500, SubLocation = "R1", LZEntryOrder_Id = entryOrder };
            var details = Post(new LZOrderDetailsController());
            return Json(await details.AddItem(Posted(details, viewModel)), "result");
        }

        /// <summary>
        /// The quantity is summed over all warehouse rows of the product with that barcode, so it
        /// counts the copier wherever it is stored.
        /// </summary>
        private static int Stock(string serial)
        {
            using (var context = new ServerDbContext())
                return context.ProductWarehouse.Where(x => x.Product.BarCode == serial).Sum(x => x.Qty);
        }

        [Fact]
        public async Task CopiersEnterWithTheirPartsAndAreFoundEditedAndDescribed()
        {
            // The MX1 prefix is what later lets GetListModelsBySerie find a model for serial
            // MX1-100.
            Assert.Equal(true, Json(await Post(new LZPrefixController()).CreateJson(new Prefix_ViewModel { Name = "MX1", Description = "MX-3000", Enable = true }), "ok"));
            Assert.Equal(true, Json(await Post(new LZDeliverController()).CreateJson(new Deliver_ViewModel { CompanyName = "Paquetería", Enable = true }), "success"));
            Assert.Single((System.Collections.IEnumerable)((JsonResult)await SignedIn().Run(new LZDeliverController()).GetListDelivers()).Data);
            Assert.Single((System.Collections.IEnumerable)((JsonResult)await SignedIn().Run(new LZProductConditionsController()).GetListProductConditions()).Data);

            // Entering a serial creates its product with a stock of 1.
            Assert.Equal(true, await Enter("MX1-100"));
            // A null serial is refused.
            Assert.Equal(false, await Enter(null));
            Assert.Equal(1, Stock("MX1-100"));
            var pending = Rows<DetailsCopier_ViewModel>(await SignedIn().Run(new LZOrderDetailsController()).ListItemsPendientesEntryCopier(Grid(), 0));
            Assert.Equal("MX1-100", Assert.Single(pending).Serie);
            // The edit form posts the line, its product, serial and copier fields: the line stays the user's pending line.
            var line = (LZOrderDetails_ViewModel)((PartialViewResult)await SignedIn().Run(new LZOrderDetailsController()).EditItem(pending[0].EntryCopier_Id)).Model;
            // OrderType_Id is set to the value the edit form would post.
            line.OrderType_Id = 3;
            line.Notes = "Revisada";
            // Saving the edit keeps the line pending and stores the notes. The search on MX1 then
            // finds the line again.
            Assert.Equal(true, Json(await Post(new LZOrderDetailsController()).EditItem(line), "result"));
            pending = Rows<DetailsCopier_ViewModel>(await SignedIn().Run(new LZOrderDetailsController()).ListItemsPendientesEntryCopier(Grid("MX1"), 0));
            Assert.Equal("Revisada", Assert.Single(pending).Notes);
            Assert.Single((System.Collections.IEnumerable)((JsonResult)await SignedIn().Run(new LZPrefixController()).GetListModelsBySerie("MX1-100")).Data);

            int productId;
            using (var context = new ServerDbContext())
            {
                // The entry created a product whose barcode is the serial, with the staged part
                // attached to it.
                productId = context.Product.Single(x => x.BarCode == "MX1-100").Id;
                Assert.Equal("Charola", context.ProductPart.Single(x => x.Product.Id == productId).Name);
            }
            var edit = (ProductVelvoNo_ViewModel)((PartialViewResult)await SignedIn().Run(new LZProductsController()).Edit(productId)).Model;
            edit.Location = "R2";
            edit.Price = 4100;
            // Product edits report success under IsValid. ProductDetails then shows the new price
            // and location.
            Assert.Equal(true, Json(await Post(new LZProductsController()).Edit(edit), "IsValid"));
            var details = (ProductVelvoNo_ViewModel)((ViewResult)await SignedIn().Run(new LZProductsController()).ProductDetails(productId)).Model;
            Assert.Equal(4100, details.Price);
            Assert.Equal("R2", details.Location);
            Assert.NotEmpty((string)Json(await SignedIn().Run(new LZProductsController()).GenerateBarcode("MX1-100"), "PdfBase64"));
        }

        [Fact]
        public async Task ACopierShipsOutOnceAndACanceledShippingKeepsItsStock()
        {
            await Enter("MX1-100");
            await Enter("MX1-200");
            // Staging a copier for shipping needs a known serial, so ZZ-999 is refused.
            Assert.Equal(true, Json(await Post(new LZOrderDetailsController()).InsertData("MX1-100", 0), "result"));
            Assert.Equal(false, Json(await Post(new LZOrderDetailsController()).InsertData("ZZ-999", 0), "result"));
            var create = Post(new LZShippingOrderController());
            Assert.Equal(true, Json(await create.Create(Posted(create, new LZShippingOrder_ViewModel { Date = DateTime.Today, Reference = "ENV-1" })), "success"));
            // Confirming the shipping takes the copier's stock to 0.
            Assert.Equal(true, Json(await Post(new LZShippingOrderController()).ConfirmOrder(1), "success"));
            Assert.Equal(0, Stock("MX1-100"));
            // A copier that has already shipped cannot be staged again.
            Assert.Equal(false, Json(await Post(new LZOrderDetailsController()).InsertData("MX1-100", 0), "result"));

            await Post(new LZOrderDetailsController()).InsertData("MX1-200", 0);
            // Order 2 is created from the view model alone, without Posted.
            await Post(new LZShippingOrderController()).Create(new LZShippingOrder_ViewModel { Date = DateTime.Today, Reference = "ENV-2" });
            // Canceling order 2 leaves MX1-200 with its stock of 1.
            Assert.Equal(true, Json(await Post(new LZShippingOrderController()).CancelOrder(2), "success"));
            Assert.Equal(1, Stock("MX1-200"));
            var orders = Rows<DataTableLZShippingOrder_ViewModel>(await SignedIn().Run(new LZShippingOrderController()).GetListShippingOrders(Grid()));
            // The list shows both orders, the canceled one included.
            Assert.Equal(2, orders.Count);

            var shipped = Rows<Reports_ViewModel>(await SignedIn().Run(new LZReportsController()).GetListShippingOrders(Grid(), "", ""));
            // The shipping report lists the copier shipped by the confirmed order.
            Assert.Contains(shipped, x => x.Serial == "MX1-100");
            // Both copiers appear in the products report.
            Assert.Equal(2, Rows<LZProductReport_ViewModel>(await SignedIn().Run(new LZReportsController()).GetListProducts(Grid(), 0, "", "")).Count);
            Assert.NotEmpty((System.Collections.IEnumerable)((ViewResult)await SignedIn().Run(new LZReportsController()).PrintShippingCopiersReport("", "", "")).Model);
        }

        [Fact]
        public async Task ACopierOfAnEntryOrderTransfersFromItsWarehouse()
        {
            // The entry order receives into warehouse 2, so the copier entered against it is
            // stored there.
            var entry = new LZEntryOrder { Date = DateTime.Today, ReferenceNumber = "ENT-1" };
            using (var context = new ServerDbContext())
            {
                entry.ToWarehouse = context.Warehouse.Find(2);
                entry.OrderStatus = context.OrderStatus.Find(1);
                context.LZEntryOrder.Add(entry);
                context.SaveChanges();
            }
            Assert.Equal(true, await Enter("MX1-300", entry.Id));
            // The copier is refused from warehouse 1 and accepted from warehouse 2, where its
            // entry order placed it.
            Assert.Equal(false, Json(await Post(new LZTransferOrderDetailsController()).InsertData("MX1-300", 0, 1), "result"));
            Assert.Equal(true, Json(await Post(new LZTransferOrderDetailsController()).InsertData("MX1-300", 0, 2), "result"));
            var staged = Rows<DetailsCopier_ViewModel>(await SignedIn().Run(new LZTransferOrderDetailsController()).ListPendingTransferItems(Grid(), 0));
            var line = (LZOrderDetails_ViewModel)((PartialViewResult)await SignedIn().Run(new LZTransferOrderDetailsController()).EditTransferItem(Assert.Single(staged).EntryCopier_Id)).Model;
            // The transfer line is saved as order type 5.
            line.OrderType_Id = 5;
            Assert.Equal(true, Json(await Post(new LZTransferOrderDetailsController()).EditTransferItem(line), "result"));
            var create = Post(new LZTransferOrderController());
            // The order moves the staged line from warehouse 2 to warehouse 1.
            Assert.Equal(true, Json(await create.Create(Posted(create, new OrderTransfer_ViewModel { Date = DateTime.Today, TrackingNumber = "TR-1", FromWareHouse_Id = 2, ToWareHouse_Id = 1 })), "success"));
            Assert.Equal(true, Json(await Post(new LZTransferOrderController()).ConfirmOrder(1), "success"));
            // After the confirmed transfer the serial's total across all warehouses reads 0.
            Assert.Equal(0, Stock("MX1-300"));
            Assert.Single(Rows<DataTableOrderTransfer_ViewModel>(await SignedIn().Run(new LZTransferOrderController()).GetListTransferOrders(Grid())));
            // The entry report has one row, for the entry order created above.
            Assert.Single(Rows<Reports_ViewModel>(await SignedIn().Run(new LZReportsController()).GetListEntryOrders(Grid(), "", "")));
        }
    }
}
