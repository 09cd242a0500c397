/*
 * Exercises two framework classes against the test database: a spreadsheet bulk load of sales
 * channels, and a series of stock moves on one product held in two warehouses. Each test builds
 * its input and calls the framework directly. It then opens a new ServerDbContext to read back
 * what was saved, so the assertions see committed rows rather than tracked entities.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using Xunit;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    [Collection("Database")]
    public class FrameworkTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test and runs tests in the Database
        /// collection one at a time, so this reset runs before every test without overlapping
        /// another test.
        /// </summary>
        public FrameworkTests() { TestDatabase.Fresh(); }

        [Fact]
        public async Task BulkLoadSavesTheRowsOfTheFirstSheet()
        {
            // The first row is the header. Among the data rows, Web has no Descripcion cell and
            // Teléfono has no Activo cell; the assertions below expect these to load as an empty
            // string and as true.
            var file = PostedFile.Xlsx(
                new[] { "Nombre", "Descripcion", "Activo" },
                new[] { "Tienda", "Mostrador", "true" },
                new[] { "Web", null, "false" },
                new[] { "Teléfono", "Llamadas", null });

            var response = await new SalesChannel_Framework().BulkLoadAsync(file);

            Assert.True(response.Success, response.Message);
            using (var context = new ServerDbContext())
            {
                var channels = await context.SalesChannel.OrderBy(x => x.Id).ToListAsync();
                Assert.Equal(new[] { "Tienda", "Web", "Teléfono" }, channels.Select(x => x.Name));
                Assert.Equal(new[] { true, false, true }, channels.Select(x => x.Enable));
                Assert.Equal("", channels[1].Description);
            }
        }

        [Fact]
        public async Task BulkLoadOfAnEmptySheetSaysSo()
        {
            var response = await new SalesChannel_Framework().BulkLoadAsync(PostedFile.Xlsx(new[] { "Nombre", "Descripcion", "Activo" }));

            Assert.False(response.Success);
            Assert.Equal("El archivo no contiene información.", response.Message);
        }

        [Fact]
        public async Task StockMovesUseTheDefaultWarehouseOrTheChosenOne()
        {
            int productId;
            using (var context = new ServerDbContext())
            {
                var product = new Product { Item = "A-1", BarCode = "111", Enable = true };
                // Relies on warehouses 1 and 3 existing after the reset. Warehouse 1 holds the
                // default row with 5 units and warehouse 3 a second row with 10.
                product.ProductWarehouse.Add(new ProductWarehouse { Qty = 10, IsInWarehouse = true, IsDefaultWarehouse = false, Warehouse = context.Warehouse.Find(3) });
                product.ProductWarehouse.Add(new ProductWarehouse { Qty = 5, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = context.Warehouse.Find(1) });
                context.Product.Add(product);
                await context.SaveChangesAsync();
                productId = product.Id;
            }
            // Only ids are set on the product and the order type; AmountSent 2 is carried into
            // each of the moves below.
            var sale = new OrderDetails { Product = new Product { Id = productId }, OrderType = new OrderType { Id = 2 }, AmountSent = 2 };
            var inventory = new InventoryManagement_Framework();

            await inventory.RemoveQtyToStock(sale);            // default row: 5 - 2
            await inventory.AddQtyToStock(sale);               // given back to the default row
            await inventory.RemoveQtyToStockmulti(sale, 3);    // warehouse 3: 10 - 2
            await inventory.AddDifferenceQtyToStock(productId, 2, 5, 1);      // entry raised by 3
            await inventory.RemoveDifferenceQuantityToStockItems(productId, 2, 4, 2, 3); // sale raised by 2 in warehouse 3

            using (var context = new ServerDbContext())
            {
                var rows = await context.ProductWarehouse.Where(x => x.Product.Id == productId).ToDictionaryAsync(x => x.Warehouse.Id, x => x.Qty);
                // Traced through the moves, warehouse 1 goes 5 → 3 → 5 → 8 and warehouse 3 goes 10
                // → 8 → 6.
                Assert.Equal(8, rows[1]);
                Assert.Equal(6, rows[3]);
            }
        }
    }
}
