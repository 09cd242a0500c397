/*
 * Calls the Framework catalogue classes directly, without controllers, against a database rebuilt
 * before each test. A shared helper takes one catalogue through create, grid listing, details,
 * edit and delete, and checks the audit times the grid reports. The other tests cover warehouse
 * product counts and search, suppliers, role lookups, product-to-subcategory links, and loading
 * catalogues, suppliers and an entry order from generated Excel workbooks. Several results are
 * read back through a new ServerDbContext, so they reflect saved rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using Xunit;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// The catalogue calls of the Framework part that no controller reaches, as a caller uses them:
    /// create, list for a grid, details then edit, delete.
    /// </summary>
    [Collection("Database")]
    public class FrameworkCatalogueTests
    {
        public FrameworkCatalogueTests() { TestDatabase.Fresh(); }

        /// <summary>
        /// Creates item, finds it in the grid list by name, edits its name through Details and Edit,
        /// then deletes it (when the catalogue has Delete).
        /// </summary>
        private static async Task Cycle<T>(T item, Func<T, Task> create, Func<Task<IEnumerable<Basic_DataTable>>> grid,
            Func<int, Task<T>> details, Action<T> rename, Func<T, Task> edit, Func<int, Task> delete, Func<T, int> id)
        {
            // The item's id is read only after create, so create must fill Id on the object passed
            // in; every later lookup goes through id(item).
            await create(item);
            // Single fails if the new row is missing or listed twice, and the grid row must carry
            // a Register time.
            var row = (await grid()).Single(x => x.Id == id(item));
            Assert.NotNull(row.Register);
            var loaded = await details(id(item));
            // Changing the loaded copy and saving it through edit must make the grid report a
            // LastUpdate for the row.
            rename(loaded);
            await edit(loaded);
            Assert.NotNull((await grid()).Single(x => x.Id == id(item)).LastUpdate);
            // A null delete ends the cycle after the edit; otherwise the row must be gone from the
            // grid after deleting.
            if (delete == null) return;
            await delete(id(item));
            Assert.DoesNotContain(await grid(), x => x.Id == id(item));
        }

        [Fact]
        public async Task CataloguesAreCreatedListedEditedAndDeleted()
        {
            var manufacturers = new Manufacturer_Framework();
            // Each catalogue is passed in as method groups, so the same helper drives all ten
            // types below.
            await Cycle(new Manufacturer { Name = "Acme", Enable = true }, manufacturers.Create, manufacturers.GetListManufacturersDataTable,
                manufacturers.Details, x => x.Name = "Acme 2", manufacturers.Edit, manufacturers.Delete, x => x.Id);
            var boxes = new BoxConditions_Framework();
            await Cycle(new BoxConditions { Name = "Sellada", Enable = true }, boxes.Create, boxes.GetListBoxConditionsDataTable,
                boxes.Details, x => x.Name = "Abierta", boxes.Edit, boxes.Delete, x => x.Id);
            var adjustments = new AdjustmentTypes_Framework();
            await Cycle(new AdjustmentTypes { Name = "Merma", Enable = true }, adjustments.Create, adjustments.GetListAdjustmentTypesDataTable,
                adjustments.Details, x => x.Name = "Robo", adjustments.Edit, adjustments.Delete, x => x.Id);
            var payments = new PaymentTypes_Framework();
            await Cycle(new PaymentTypes { Name = "Efectivo", Enable = true }, payments.Create, payments.GetListPaymentTypesDataTable,
                payments.Details, x => x.Name = "Tarjeta", payments.Edit, payments.Delete, x => x.Id);
            var delivers = new Deliver_Framework();
            await Cycle(new Deliver { CompanyName = "Fletes", Enable = true }, delivers.Create, delivers.GetListDeliversDataTable,
                delivers.Details, x => x.CompanyName = "Fletes 2", delivers.Edit, delivers.Delete, x => x.Id);
            var discounts = new CustomerDisc_Framework();
            // This list is adapted through a lambda that awaits it and calls ToList to fit the
            // grid delegate, and the edit changes Discount rather than a name.
            await Cycle(new CustomerDisc { Name = "Mayoreo", Discount = 10, Enable = true }, discounts.Create, async () => (await discounts.GetListCustomerDiscDataTable()).ToList(),
                discounts.Details, x => x.Discount = 15, discounts.Edit, discounts.Delete, x => x.Id);
            var attributes = new AttributeEnable_Framework();
            await Cycle(new AttributeEnable { Name = "Color", Enable = true }, attributes.Create, attributes.GetListAttributeEnableDataTable,
                attributes.Details, x => x.Name = "Talla", attributes.Edit, attributes.Delete, x => x.Id);
            var conditions = new ProductConditions_Framework();
            await Cycle(new ProductConditions { Name = "Nueva", Enable = true }, conditions.Create, conditions.GetListProductConditionsDataTable,
                conditions.Details, x => x.Name = "Usada", conditions.Edit, conditions.Delete, x => x.Id);
            var prefixes = new Prefix_Framework();
            await Cycle(new Prefix { Name = "MX-1", Enable = true }, prefixes.Create, prefixes.GetListPrefixDataTable,
                prefixes.Details, x => x.Name = "MX-2", prefixes.Edit, prefixes.Delete, x => x.Id);
            var subcategories = new CategorySub_Framework();
            // The subcategory comes with a new parent Category built inline, and its list is
            // adapted in the same way as the discounts' list.
            await Cycle(new CategorySub { Name = "Tóner", Enable = true, Category = new Category { Name = "Consumibles", Enable = true } },
                subcategories.Create, async () => (await subcategories.GetListCategoryesDataTable()).ToList(),
                subcategories.Details, x => x.Name = "Tinta", subcategories.Edit, subcategories.Delete, x => x.Id);
        }

        [Fact]
        public async Task WarehousesCountTheirProducts()
        {
            using (var context = new ServerDbContext())
            {
                // Product A has rows in warehouses 1 and 2 and B only in 1, so the expected counts
                // are 2 for warehouse 1, 1 for warehouse 2 and 0 for the new one.
                var product = new Product { Item = "A", BarCode = "1", Enable = true };
                product.ProductWarehouse.Add(new ProductWarehouse { Qty = 1, Warehouse = context.Warehouse.Find(1) });
                product.ProductWarehouse.Add(new ProductWarehouse { Qty = 1, Warehouse = context.Warehouse.Find(2) });
                context.Product.Add(product);
                context.Product.Add(new Product { Item = "B", BarCode = "2", Enable = true, ProductWarehouse = { new ProductWarehouse { Warehouse = context.Warehouse.Find(1) } } });
                context.SaveChanges();
            }
            var warehouses = new Warehouse_Framework();
            await warehouses.Create(new Warehouse { Name = "Nueva", Description = "Norte", Enable = true });

            // The keys are warehouse names; Wauconda and VelvoNo are expected from the rebuilt
            // database and carry the counts of warehouses 1 and 2.
            var list = (await warehouses.GetList()).ToDictionary(x => x.Name, x => x.TotalProducts);
            Assert.Equal(2, list["Wauconda"]);
            Assert.Equal(1, list["VelvoNo"]);
            Assert.Equal(0, list["Nueva"]);
            // The term nor is expected to match only Nueva, whose description is Norte, so the
            // search must reach the description regardless of case.
            Assert.Equal(new[] { "Nueva" }, (await warehouses.GetDetailsHomeAsync("nor")).Select(x => x.Name));
        }

        [Fact]
        public async Task SuppliersRolesAndProductCategoriesAreKept()
        {
            var suppliers = new Supplier_Framework();
            await suppliers.Create(new Supplier { Company = "Proveedora", Email = "p@x.com", Enable = true });
            // Single expects this supplier to be the only one in the rebuilt database.
            var supplier = (await suppliers.ListSuppliers()).Single();
            Assert.Equal("Proveedora", (await suppliers.GetListSuppliersDataTable()).Single().Company);
            // Assert.Same requires the e-mail lookup to return the very instance that
            // ListSuppliers gave, not an equal copy.
            Assert.Same(supplier, await suppliers.FindSupplierByEmial("p@x.com"));

            var roles = new Roles_Framework();
            Assert.Equal("LZAdmin", await roles.GetNameRole(4));
            // The ids are sorted before comparing, so the order the lookup returns them in does
            // not affect the check.
            Assert.Equal(new List<int> { 1, 3 }, roles.GetRoleIdList(new List<string> { "Sales", "Admin" }).OrderBy(x => x).ToList());

            int productId, subId;
            using (var context = new ServerDbContext())
            {
                var product = new Product { Item = "A", BarCode = "1", Enable = true };
                var sub = new CategorySub { Name = "Tóner", Enable = true };
                context.Product.Add(product);
                context.CategorySub.Add(sub);
                context.SaveChanges();
                productId = product.Id;
                subId = sub.Id;
            }
            var links = new CategorySubProduct_Framework();
            // The link is built from stub Product and CategorySub objects that carry only the ids
            // of the rows saved just above.
            await links.CreateRange(new List<CategorySubProduct> { new CategorySubProduct { Product = new Product { Id = productId }, CategorySub = new CategorySub { Id = subId } } });
            using (var context = new ServerDbContext())
                Assert.Equal(subId, context.CategorySubProduct.Single(x => x.Product.Id == productId).CategorySub.Id);
            // Removing by product id is expected to leave the link table empty, since it holds
            // only this product's one link.
            await links.RemoveList(productId);
            using (var context = new ServerDbContext())
                Assert.Empty(context.CategorySubProduct);
        }

        [Fact]
        public async Task CataloguesAndEntryOrdersAreLoadedFromExcel()
        {
            // Builds a new workbook on each call, with a header row and two rows named 5 and 7;
            // the first is marked false and the second has no Activo value.
            PostedFile Catalogue() => PostedFile.Xlsx(new[] { "Nombre", "Descripcion", "Activo" }, new[] { "5", "Uno", "false" }, new[] { "7", "Dos", null });
            // Every catalogue loader has the same signature, so all twelve run in one loop over
            // the same two rows.
            var loads = new Func<System.Web.HttpPostedFileBase, Task<Models.Generic.JsonResponse>>[]
            {
                new AdjustmentTypes_Framework().BulkLoadAsync, new AttributeEnable_Framework().BulkLoadAsync, new BoxConditions_Framework().BulkLoadAsync,
                new CustomerDisc_Framework().BulkLoadAsync, new Deliver_Framework().BulkLoadAsync, new Manufacturer_Framework().BulkLoadAsync,
                new PaymentTypes_Framework().BulkLoadAsync, new Prefix_Framework().BulkLoadAsync, new ProductConditions_Framework().BulkLoadAsync,
                new ProductDiscount_Framework().BulkLoadAsync, new TypePrice_Framework().BulkLoadAsync, new Warehouse_Framework().BulkLoadAsync
            };
            foreach (var load in loads)
            {
                var response = await load(Catalogue());
                // The loader's type name in the message shows which catalogue failed.
                Assert.True(response.Success, load.Target.GetType().Name + ": " + response.Message);
            }
            // The supplier sheet gives CP as 06600, and the checks below expect it stored as the
            // number 6600.
            var suppliers = await new Supplier_Framework().BulkLoadAsync(PostedFile.Xlsx(
                new[] { "Company", "Nombre", "Apellido", "Tel_compania", "Tel_contacto", "Direccion", "Ciudad", "Estado", "CP", "Pais", "Pagina_web", "Notas", "Email", "Activo" },
                new[] { "Proveedora", "Ana", "Ruiz", "1", "2", "Calle", "Ciudad", "Estado", "06600", "México", null, null, "a@x.com", "true" }));
            Assert.True(suppliers.Success, suppliers.Message);

            // A two-sheet workbook, with the order header on the first sheet and its lines on the
            // second. No product T-100 or T-200 is saved beforehand, yet each line is expected to
            // end up on a product with that item, T-100 with the manufacturer 5 from the loads
            // above.
            var orders = await new OrderIn_Framework().BulkLoadAsync(PostedFile.Workbook(
                new[] { new[] { "NOTAS", "FECHA_DE_CREACION", "LINEA_TRANSPORTE" }, new[] { "Primera", "2026-03-04", "Fletes" } },
                new[] { new[] { "NOTAS_PRODUCTO", "CANTIDAD", "ITEM", "CATEGORIA", "FABRICANTE" }, new[] { "caja", "3", "T-100", null, "5" }, new[] { null, "2", "T-200", null, null } }), 1);
            Assert.True(orders.Success, orders.Message);

            using (var context = new ServerDbContext())
            {
                // The discounts are expected to be 5 and 7, the values in the first column of the
                // catalogue rows.
                Assert.Equal(new[] { 5, 7 }, context.CustomerDisc.OrderBy(x => x.Id).Select(x => x.Discount));
                // An explicit false disables the manufacturer, and a missing Activo value leaves
                // it enabled.
                Assert.Equal(new[] { false, true }, context.Manufacturer.Where(x => x.Name == "5" || x.Name == "7").OrderBy(x => x.Id).Select(x => x.Enable));
                Assert.Equal(6600, context.Supplier.Single().PostalCode);
                // The two loaded warehouses are expected to be the only ones with ids above 3.
                Assert.Equal(2, context.Warehouse.Count(x => x.Id > 3));
                var order = context.OrderIn.Include("OrderDetails.Product.Manufacturer").Single();
                // The date text on the header sheet is expected to come back as the order date,
                // and the order starts at status 1.
                Assert.Equal(new DateTime(2026, 3, 4), order.Date);
                Assert.Equal(1, order.OrderStatus.Id);
                // Each line reads item:requested:manufacturer; T-200 has no manufacturer, so the
                // null-conditional leaves the last part empty.
                Assert.Equal(new[] { "T-100:3:5", "T-200:2:" }, order.OrderDetails.OrderBy(x => x.Id).Select(x => x.Product.Item + ":" + x.RequestedAmount + ":" + x.Product.Manufacturer?.Name));
            }
        }
    }
}
