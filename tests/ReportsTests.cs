/*
 * Checks the report tabs and print pages of ReportsController against a database seeded with two
 * products, a customer, an entry order of 4 toner units and a purchase-order line of 6. Sell
 * stages and saves a sale or a consignment of 2 units, so tests can compare reports before and
 * after stock leaves. Dates are passed as yyyy-MM-dd strings. Every call runs on a new controller
 * signed in through WebContext, and Get can also pass roles.
 */
using System;
using System.Collections.Generic;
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
    /// The report tabs and their print pages, over a sale, a consignment, an entry order and a purchase order.
    /// </summary>
    [Collection("Database")]
    public class ReportsTests
    {
        /// <summary>
        /// Report date arguments are strings in this format, and using Today as both start and end
        /// must still include records dated today.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        private static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
        private int _tonerId;

        public ReportsTests()
        {
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
            using (var context = new ServerDbContext())
            {
                var warehouse = context.Warehouse.Find(1);
                // Both products have LowBalance 5. TN-100 holds 20 and TN-200 holds 3, so only
                // TN-200 is expected in the low-stock list.
                var toner = new Product { Item = "TN-100", BarCode = "7501", Enable = true, LowBalance = 5, ProductWarehouse = { new ProductWarehouse { Qty = 20, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = warehouse } } };
                context.Product.Add(toner);
                context.Product.Add(new Product { Item = "TN-200", BarCode = "7502", Enable = true, LowBalance = 5, ProductWarehouse = { new ProductWarehouse { Qty = 3, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = warehouse } } });
                context.Cliente.Add(new Cliente { FirstName = "Comercial", Enable = true });
                var employee = context.Employee.First();
                var supplier = new Supplier { Company = "Norte", Enable = true };
                context.OrderIn.Add(new OrderIn { Date = DateTime.Today, Employee = employee, Supplier = supplier, OrderStatus = context.OrderStatus.Find(5), OrderDetails = { new OrderDetails { Product = toner, ReceivedAmount = 4, PurchasePrice = 10, OrderType = context.OrderType.Find(1), OrderDetailsStatus = context.OrderDetailsStatus.Find(2) } } });
                // The purchase-order line requests and receives 6, the figure later expected as
                // QtyRequested and TotalPurchased.
                context.PurchaseOrder.Add(new PurchaseOrder { Date = DateTime.Today, EstimatedDate = DateTime.Today, PONumber = "PO-1", Employee = employee, Supplier = supplier, OrderStatus = context.OrderStatus.Find(1), PurchaseOrderDetails = { new PurchaseOrderDetails { Product = toner, RequestedAmount = 6, ReceivedAmount = 6, PurchasePrice = 10, OrderDetailsStatus = context.OrderDetailsStatus.Find(1) } } });
                context.SaveChanges();
                _tonerId = toner.Id;
            }
        }

        private static T Get<T>(T controller, params string[] roles) where T : Controller => SignedIn("GET", roles).Run(controller);
        private static T Post<T>(T controller) where T : Controller => SignedIn("POST").Run(controller);

        /// <summary>
        /// Stages 2 toner units at 50 from warehouse 1 with the given order type and id 0 for both
        /// order fields, then saves through whichever controller was passed. Only the sale gets
        /// invoice FAC-1.
        /// </summary>
        private async Task Sell(int orderType, Controller orders)
        {
            await Post(new OrderDetailsController()).AddItemTable(new OrderDetails_ViewModel { Product_Id = _tonerId, AmountSent = 2, SalePrice = 50, Warehouse_Id = 1, OrderType_Id = orderType, OrderOut_Id = 0, OrderConsignacion_Id = 0 });
            var create = orders is ShippingOrdersController sale
                ? await sale.Create(new OrderOut_ViewModel { Date = DateTime.Today, Cliente_Id = 1, InvoiceNumber = "FAC-1" })
                : await ((ConsignacionController)orders).Create(new OrderOut_ViewModel { Date = DateTime.Today, Cliente_Id = 1 });
            // The two controllers report success under different JSON keys, so either key being
            // true passes.
            Assert.Contains(true, new[] { Json(create, "success"), Json(create, "Result") });
        }

        [Fact]
        public async Task InventoryTabsListStockLevelsAndAProductsMovements()
        {
            // roleU is 1 for an Admin and null for a Sales user.
            Assert.Equal(1, ((PartialViewResult)Get(new ReportsController(), "Admin").Inventory()).ViewBag.roleU);
            Assert.Null(((PartialViewResult)Get(new ReportsController(), "Sales").Inventory()).ViewBag.roleU);
            Assert.Equal(2, Rows<InventoryProducts_DataTable>(await Get(new ReportsController()).GetListProducts(Grid())).Count);
            Assert.Equal("TN-200", Assert.Single(Rows<InventoryProducts_DataTable>(await Get(new ReportsController()).GetListProductsLow(Grid()))).Item);
            Assert.Equal(2, ((IEnumerable<ReportInventory_DataTable>)((ViewResult)await Get(new ReportsController()).PrintInventory("")).Model).Count());

            await Sell(2, Post(new ShippingOrdersController()));
            var info = (Product_ViewModel)((PartialViewResult)await Get(new ReportsController()).ProductInfo(_tonerId)).Model;
            // 20 seeded minus the 2 sold.
            Assert.Equal(18, info.LevelStock);
            // The entry order is the only movement in and the sale the only movement out today; a
            // tomorrow-only range finds none.
            Assert.Single(Rows<ProductInandOut_DataTable>(await Get(new ReportsController()).ProductsIn(Grid(), Today, Today, _tonerId)));
            Assert.Single(Rows<ProductInandOut_DataTable>(await Get(new ReportsController()).ProductsOut(Grid(), Today, Today, _tonerId)));
            Assert.Empty(Rows<ProductInandOut_DataTable>(await Get(new ReportsController()).ProductsOut(Grid(), Tomorrow, Tomorrow, _tonerId)));
            await Sell(8, Post(new ConsignacionController()));
            var totals = Assert.Single(Rows<ReportInventory_DataTable>(await Get(new ReportsController()).GetReportInventory(Grid("tn-100"))));
            // TotalPurchased 6 equals the seeded purchase-order line, and the sale and the
            // consignment each count 2 in their own column.
            Assert.Equal((6, 2, 2), (totals.TotalPurchased, totals.TotalSold, totals.Consignment));
        }

        [Fact]
        public async Task OrderAndPurchaseOrderReportsKeepTheirWholeEndDay()
        {
            // Records dated today are found with today as both start and end, both in the order
            // list and in the printed report filtered by "tn".
            Assert.Single(Rows<Reports_ViewModel>(await Get(new ReportsController()).GetListOrders(Grid(), Today, Today)));
            var print = Post(new ReportsController());
            var printed = (List<Reports_ViewModel>)((ViewResult)await print.PrintOrderReport(new PrintOrderReport_ViewModel { Text = "tn", StartDate = Today, EndDate = Today })).Model;
            Assert.Single(printed);
            Assert.Equal(6, Assert.Single(Rows<ReportPurchaseOrder_DataTable>(await Get(new ReportsController()).GetListPurchaseOrder(Grid(), Today))).QtyRequested);
            // A date of tomorrow excludes the purchase order dated today.
            Assert.Empty(Rows<ReportPurchaseOrder_DataTable>(await Get(new ReportsController()).GetListPurchaseOrder(Grid(), Tomorrow)));
            Assert.Single((IEnumerable<ReportPurchaseOrder_DataTable>)((ViewResult)await Get(new ReportsController()).PrintPurchaseOrder("tn", Today)).Model);
        }

        [Fact]
        public async Task SalesConsignmentAndBestSellingReportsFilterByCustomerAndDates()
        {
            await Sell(2, Post(new ShippingOrdersController()));
            await Sell(8, Post(new ConsignacionController()));
            // Each shipping list holds a single order, though a sale and a consignment were both
            // saved; searching by FAC-1, the sale's invoice, finds it in print.
            Assert.Single(Rows<ShippingOrder_DataTable>(await Get(new ReportsController()).GetListShippingOrders(Grid(), "", Today, Today, 1, 0)));
            Assert.Empty(Rows<ShippingOrder_DataTable>(await Get(new ReportsController()).GetListShippingOrders(Grid(), "", Tomorrow, Tomorrow, 1, 0)));
            Assert.Single(Rows<ShippingOrder_DataTable>(await Get(new ReportsController()).ReporteVentasList(Grid(), "", "", 0, 0)));
            Assert.Single((IEnumerable<ShippingOrder_DataTable>)((ViewResult)await Get(new ReportsController()).PrintShippingReport("", "", "", "", 0, 0)).Model);
            Assert.Single((IEnumerable<ShippingOrder_DataTable>)((ViewResult)await Get(new ReportsController()).PrintShippingOrderReport("FAC-1", "", "", 0, 0)).Model);
            Assert.Single((IEnumerable<BestSellingProducts_DataTable>)((ViewResult)await Get(new ReportsController()).PrintBestSellingProducts("TN-100", "", "")).Model);
            // QtySold is 2, though the consignment also moved 2 units of TN-100.
            Assert.Equal(2, Assert.Single(Rows<BestSellingProducts_DataTable>(await Get(new ReportsController()).GetListBestSellingProducts(Grid(), "", ""))).QtySold);
            // The consignment list for today, the toner and customer 1 holds its one line. No
            // payments exist, so the payments list is empty.
            Assert.Single(Rows<OrderDetails_ViewModel>(await Get(new ReportsController()).GetListOrdersConsignacion(Grid(), Today, Today, _tonerId, 1)));
            Assert.Empty(Rows<Pagos_DataTable>(await Get(new ReportsController()).ReportePagosList(Grid(), "", "", 0, 0)));
            // The accounting view echoes the start date back in ViewBag.start.
            Assert.Equal(Today, ((ViewResult)await Get(new ReportsController()).ReporteContabilidad(Today, Today)).ViewBag.start);
        }
    }
}
