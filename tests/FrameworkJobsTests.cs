/*
 * Calls the Framework's order, product, employee, inventory and dashboard classes directly against
 * a database rebuilt before each test. A helper saves products with stock rows in warehouses 1 and
 * 2. Each test then adds related rows through its own ServerDbContext or the framework classes,
 * runs the operations under test, and checks the outcome through a new context or a new framework
 * instance. The order tests take an entry order and a copier entry order from creation through
 * listing, edit, confirm and cancel, and the inventory and dashboard tests derive the expected
 * averages, stock levels and totals from the rows they seed.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using Xunit;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// The Framework's order, product, employee, stock and dashboard calls that no controller reaches.
    /// </summary>
    [Collection("Database")]
    public class FrameworkJobsTests
    {
        /// <summary>
        /// The AspNetUserId given to GetDataUser, which the test expects to resolve to the rebuilt
        /// database's administrator.
        /// </summary>
        private const string AdminUserId = "a0000000-0000-0000-0000-000000000001";

        public FrameworkJobsTests() { TestDatabase.Fresh(); }

        /// <summary>
        /// Saves a product with a default stock row in warehouse 1 and a row in VelvoNo (2).
        /// </summary>
        private static int SaveProduct(string item, int qty, int beginning = 0, double? averagePrice = null, int velvoNoQty = 0)
        {
            using (var context = new ServerDbContext())
            {
                // Every text field is built from item, so BarCode becomes item-bc, which the
                // copier listing later reports as its Serial.
                var product = new Product { Item = item, BarCode = item + "-bc", Sku = item + "-sku", Nombre = item, Description = item, Enable = true, AveragePrice = averagePrice };
                // The warehouse-1 row is the default one and carries the beginning balance that
                // the stock-level check starts from.
                product.ProductWarehouse.Add(new ProductWarehouse { Qty = qty, StaticBeginningBalance = beginning, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = context.Warehouse.Find(1) });
                product.ProductWarehouse.Add(new ProductWarehouse { Qty = velvoNoQty, IsInWarehouse = true, Warehouse = context.Warehouse.Find(2) });
                context.Product.Add(product);
                context.SaveChanges();
                // The id is assigned by SaveChanges and is all that callers keep, since the
                // context is disposed here.
                return product.Id;
            }
        }

        [Fact]
        public async Task EntryOrdersAreCreatedListedEditedConfirmedAndCanceled()
        {
            var productId = SaveProduct("T-1", 0);
            int supplierId, deliverId;
            using (var context = new ServerDbContext())
            {
                var supplier = context.Supplier.Add(new Supplier { Company = "Proveedora", Enable = true });
                var deliver = context.Deliver.Add(new Deliver { CompanyName = "Fletes", Enable = true });
                context.SaveChanges();
                supplierId = supplier.Id;
                deliverId = deliver.Id;
            }
            var orders = new OrderIn_Framework();
            // Related rows are referenced by stubs that hold only an Id; AdjustmentTypes id 0 is
            // what the grid later shows as N/A.
            var order = new OrderIn
            {
                Date = new DateTime(2026, 5, 1), Employee = new Employee { Id = 1 }, OrderStatus = new OrderStatus { Id = 1 },
                Supplier = new Supplier { Id = supplierId }, Deliver = new Deliver { Id = deliverId }, AdjustmentTypes = new AdjustmentTypes { Id = 0 },
                OrderDetails = { new OrderDetails { Product = new Product { Id = productId }, RequestedAmount = 3, ReceivedAmount = 3, PurchasePrice = 2 } }
            };
            using (var context = new ServerDbContext())
            {
                // The detail's product, type and status are loaded from a context that is disposed
                // when this block ends, before Create runs.
                order.OrderDetails.First().Product = context.Product.Find(productId);
                order.OrderDetails.First().OrderType = context.OrderType.Find(1);
                order.OrderDetails.First().OrderDetailsStatus = context.OrderDetailsStatus.Find(2);
            }
            await orders.Create(order);

            var row = (await orders.GetListOrdersDataTable()).Single();
            // Total 6.0 is 3 units at purchase price 2, and status 1 is listed as Pending.
            Assert.Equal(("Proveedora", 3, 6.0, "Pending", "N/A"), (row.SupplierName, row.Qty, row.Total, row.OrderStatus_Name, row.AdjustmentName));
            var loaded = await orders.Details(order.Id);
            loaded.Notes = "revisada";
            loaded.AdjustmentTypes = new AdjustmentTypes { Id = 0 };
            await orders.Edit(loaded);
            await orders.ConfirmOrder(order.Id);
            // Read through a new framework instance, confirming is expected to leave status 5.
            Assert.Equal(5, (await new OrderIn_Framework().Details(order.Id)).OrderStatus.Id);
            await orders.CancelOrder(order.Id);
            var canceled = await new OrderIn_Framework().Details(order.Id);
            // Cancelling is expected to leave status 3 while keeping the notes from the earlier
            // edit.
            Assert.Equal((3, "revisada"), (canceled.OrderStatus.Id, canceled.Notes));

            var copiers = new LZEntryOrder_Framework();
            var entry = new LZEntryOrder
            {
                Date = DateTime.Now, ReferenceNumber = "R-1", Employee = new Employee { Id = 1 }, OrderStatus = new OrderStatus { Id = 1 },
                Supplier = new Supplier { Id = supplierId }, Deliver = new Deliver { Id = deliverId }, ToWarehouse = new Warehouse { Id = 2 }
            };
            await copiers.Create(entry);
            using (var context = new ServerDbContext())
            {
                // The copier order's single line is added straight through the context, giving the
                // grid quantity 1 and the listing the product's barcode as its Serial.
                context.LZOrderDetails.Add(new LZOrderDetails { Qty = 1, LZEntryOrder = context.LZEntryOrder.Find(entry.Id), Product = context.Product.Find(productId), OrderDetailsStatus = context.OrderDetailsStatus.Find(2), OrderType = context.OrderType.Find(3) });
                context.SaveChanges();
            }
            Assert.Equal(("R-1", "Proveedora", 1), (await copiers.GetListOrdersDataTable()).Select(x => (x.ReferenceNumber, x.Supplier, x.Qty)).Single());
            Assert.Equal("T-1-bc", (await copiers.ListOrdersForDataTable()).Single().Serial);
            var copierOrder = await copiers.Details(entry.Id);
            copierOrder.Notes = "ok";
            await copiers.Edit(copierOrder);
            await copiers.ConfirmOrder(entry.Id);
            // Confirming is expected to stamp OrderConfirmDate, and cancelling afterwards leaves
            // status 3.
            Assert.NotNull((await new LZEntryOrder_Framework().Details(entry.Id)).OrderConfirmDate);
            await copiers.CancelOrder(entry.Id);
            Assert.Equal(3, (await new LZEntryOrder_Framework().Details(entry.Id)).OrderStatus.Id);
        }

        [Fact]
        public async Task ProductsAreListedSearchedDetailedEnabledAndDeleted()
        {
            var parentId = SaveProduct("Camisa", 5, averagePrice: 4);
            int variantId, attributeId, discountId;
            using (var context = new ServerDbContext())
            {
                var attribute = context.AttributeEnable.Add(new AttributeEnable { Name = "Color", Enable = true });
                var discount = context.ProductDiscount.Add(new ProductDiscount { Name = "Mayoreo", Enable = true });
                // A disabled variant of the parent, named Camisa roja; the later EnableProduct
                // call must show up in Details.
                var variant = context.Product.Add(new Product { Item = "Camisa-R", BarCode = "cr", Nombre = "Camisa roja", Sku = "CR", ProductVariant_Id = parentId, Enable = false });
                context.SaveChanges();
                variantId = variant.Id;
                attributeId = attribute.Id;
                discountId = discount.Id;
            }
            var products = new Products_Framework();
            await new ProductAttribute_Framework().CreateRange(new List<ProductAttribute> { new ProductAttribute { Value = "Rojo", Product = new Product { Id = variantId }, AttributeEnable = new AttributeEnable { Id = attributeId } } });
            await new ProductPart_Framework().Create(new ProductPart { Name = "Botón", Product = new Product { Id = parentId } });
            await new ImagePart_Framework().Create(new ImagePart { UrlImage = "~/a.png", Product = new Product { Id = parentId } });
            await new ProductTypePrice_Framework().CreateRange(new List<ProductTypePrice> { new ProductTypePrice { Value = 120, Product = new Product { Id = parentId }, TypePrice = new TypePrice { Id = 1 } }, new ProductTypePrice { Value = 90, Product = new Product { Id = parentId }, TypePrice = new TypePrice { Id = 2 } } });
            await new ProductTypeDiscount_Framework().Create(new ProductTypeDiscount { Value = 10, Product = new Product { Id = parentId }, ProductDiscount = new ProductDiscount { Id = discountId } });

            // The variant's one attribute is reported as its name and value joined by a colon.
            Assert.Equal(new[] { "Color: Rojo" }, (await products.ListProductVariant(parentId)).Single().Att);
            // Both names contain camisa, yet only the parent is expected, as in the enabled-only
            // list, while the variant is still disabled.
            Assert.Equal(new[] { parentId }, (await products.SearchProductByLetters("camisa")).Select(x => x.Id));
            Assert.Equal(new[] { parentId }, (await products.GetOnlyEnabledAsync()).Select(x => x.Id));
            // Of the parent's two prices, 120 under type 1 and 90 under type 2, only 120 is
            // expected from the vendor filter.
            Assert.Equal(new[] { 120 }, new ProductTypePrice_Framework().DetailsfilterVendor(parentId).Select(x => x.Value));
            Assert.Equal(10, new ProductTypeDiscount_Framework().Detailsfilter(parentId).Single().Value);
            Assert.Equal("Botón", (await new ProductPart_Framework().LisParts(parentId)).Single().Name);

            var details = await products.DetailsWithStatics(parentId);
            Assert.NotNull(details);
            Assert.Equal(new[] { "~/a.png" }, details.listaimage);

            await products.EnableProduct(variantId);
            Assert.True((await new Products_Framework().Details(variantId)).Enable);
            // Every attribute row, the variant's among them, is removed before the variant is
            // deleted, after which Details returns null.
            await new ProductAttribute_Framework().RemoveList((await new ProductAttribute_Framework().GetList()).ToList());
            await products.Delete(variantId);
            Assert.Null(await new Products_Framework().Details(variantId));
        }

        [Fact]
        public async Task EmployeesAreListedSearchedFoundAndCreated()
        {
            var employees = new Employee_Framework();
            await employees.Create(new Employee { Name = "Ana", LastName = "Ruiz", Email = "ana@x.com", AspNetUserId = "u-2", Enable = true });
            // This name starts with Soporte - ; GetList below is expected to leave this employee
            // out, while ListEmployees counts it.
            await employees.Create(new Employee { Name = "Soporte - ", LastName = "Técnico", Email = "s@x.com", AspNetUserId = "u-3", Enable = true });

            // Three employees: the rebuilt database's administrator plus the two created here.
            Assert.Equal(3, (await employees.ListEmployees()).Count());
            Assert.Equal(new[] { "Administrador", "Ana" }, (await employees.GetList()).OrderBy(x => x.Id).Select(x => x.Name));
            // The search term matches Ana through her last name Ruiz.
            Assert.Equal(new[] { "Ana" }, (await employees.SearchEmployee("ruiz")).Select(x => x.Name));
            Assert.Equal("u-2", (await employees.FindEmployeeByEmail("ana@x.com")).AspNetUserId);
            var user = await employees.GetDataUser(AdminUserId);
            Assert.Equal("Administrador Sistema", user.NameUser);
            // With no picture set, the administrator gets the default profile image path.
            Assert.Equal("/Content/images/profiles/default-profile.png", user.ProfilePic);
            // Resetting the password is expected to stamp the employee's ModificationDate.
            await employees.ResetPassword("u-2", "x");
            Assert.NotNull((await new Employee_Framework().FindEmployeeByEmail("ana@x.com")).SystemFields.ModificationDate);
        }

        [Fact]
        public async Task AveragePriceAndStockLevelComeFromTheOrders()
        {
            // Warehouse 1 starts with a beginning balance of 10 at average price 5, and warehouse
            // 2 with 2 units.
            var productId = SaveProduct("P", 0, beginning: 10, averagePrice: 5, velvoNoQty: 2);
            using (var context = new ServerDbContext())
            {
                var product = context.Product.Find(productId);
                var accepted = context.OrderDetailsStatus.Find(2);
                // The seeded lines are 4 received at 6 under order type 1, 8 sent under type 2
                // with detail status 2, 50 sent with status 3, and a purchase order line receiving
                // 15.
                context.OrderDetails.Add(new OrderDetails { Product = product, OrderType = context.OrderType.Find(1), OrderDetailsStatus = accepted, ReceivedAmount = 4, PurchasePrice = 6 });
                context.OrderDetails.Add(new OrderDetails { Product = product, OrderType = context.OrderType.Find(2), OrderDetailsStatus = accepted, AmountSent = 8 });
                context.OrderDetails.Add(new OrderDetails { Product = product, OrderType = context.OrderType.Find(2), OrderDetailsStatus = context.OrderDetailsStatus.Find(3), AmountSent = 50 });
                context.PurchaseOrderDetails.Add(new PurchaseOrderDetails { Product = product, OrderDetailsStatus = accepted, RequestedAmount = 15, ReceivedAmount = 15 });
                context.SaveChanges();
            }
            var inventory = new InventoryManagement_Framework();

            await inventory.UpdateAveragePriceProduct(productId);
            await inventory.UpdateLevelStock(productId);
            // Adds 3 to the warehouse-2 row, and the next call removes 1 from it.
            await inventory.AddQtyToStockVelvoNo(new LZOrderDetails { Product = new Product { Id = productId }, OrderType = new OrderType { Id = 3 }, Qty = 3 });
            await inventory.RemoveQtyToStock_LZ(new[] { new OrderTransferDetails { Product = new Product { Id = productId }, Qty = 1 } });

            using (var context = new ServerDbContext())
            {
                // 74 / 14 matches 10 units at 5 plus 4 units at 6, that is 50 + 24, over 14 units,
                // compared to six decimals.
                Assert.Equal(74.0 / 14, context.Product.Find(productId).AveragePrice.Value, 6);
                var rows = context.ProductWarehouse.Where(x => x.Product.Id == productId).ToDictionary(x => x.Warehouse.Id, x => x.Qty);
                // The beginning 10, plus the purchase order's 15, less the 8 sent on the status-2
                // line; the 50 under status 3 is not subtracted.
                Assert.Equal(10 + 15 - 8, rows[1]);
                // Warehouse 2 holds the starting 2, plus the 3 added, less the 1 removed.
                Assert.Equal(2 + 3 - 1, rows[2]);
            }
        }

        [Fact]
        public async Task DashboardsCountOrdersAndValueTheStock()
        {
            using (var context = new ServerDbContext())
            {
                // Both products sit in warehouse 2: C is enabled with 4 units at price 2, and D is
                // disabled with 1 unit at 9.
                context.Product.Add(new Product { Item = "C", BarCode = "S-1", Price = 2, Enable = true, ProductWarehouse = { new ProductWarehouse { Qty = 4, IsDefaultWarehouse = true, Warehouse = context.Warehouse.Find(2) } } });
                context.Product.Add(new Product { Item = "D", BarCode = "S-2", Price = 9, Enable = false, ProductWarehouse = { new ProductWarehouse { Qty = 1, IsDefaultWarehouse = true, Warehouse = context.Warehouse.Find(2) } } });
                // The entry order and both shipping orders share status 5, while the transfer has
                // status 1.
                var confirmed = context.OrderStatus.Find(5);
                context.LZEntryOrder.Add(new LZEntryOrder { Date = DateTime.Now, OrderStatus = confirmed });
                context.LZShippingOrder.Add(new LZShippingOrder { Date = DateTime.Now, OrderStatus = confirmed });
                context.LZShippingOrder.Add(new LZShippingOrder { Date = DateTime.Now, OrderStatus = confirmed });
                context.OrderTransfer.Add(new OrderTransfer { Date = DateTime.Now, OrderStatus = context.OrderStatus.Find(1) });
                context.SaveChanges();
            }

            var home = await new LZHome_Framework().Details();

            // One copier entry, two copier shipments and no transfers; the transfer with status 1
            // is not counted.
            Assert.Equal((1, 2, 0), (home.TotalEntryCopiers, home.TotalShippingCopiers, home.TotalTransfers));
            // 8.0 is C's 4 units at price 2; counting D as well would give 17.
            Assert.Equal(8.0, home.InventoryValue);
            // A single monthly group, which comes from the one entry order.
            Assert.Single(new LZHome_Framework().EntryCopiersPerMonth());
        }
    }
}
