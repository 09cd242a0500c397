/*
 * Drives the catalogue controllers through their jobs on a fresh database: expense types, price
 * types, sales channels, product discounts, sellers and costs are created, edited, searched and
 * listed. Catalogues are bulk-loaded from Excel and CSV files, a profile is edited and its
 * password changed, and error pages are shown. Writes go through a signed-in POST context, and
 * reads go through the grid helpers. The success flag sits under a different JSON key for
 * different controllers, for example "success", "estatus", "status", "Success" and "isValid".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Errors;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Facade.UI.Web.SS.InventorySystem;
using lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers;
using Xunit;
using static lorvaVex.Facade.UI.Web.SS.Tests.WebContext;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// The catalogue, cost, profile and error-page jobs through their controllers.
    /// </summary>
    [Collection("Database")]
    public class WebCatalogueTests
    {
        public WebCatalogueTests()
        {
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
        }

        private static T Post<T>(T controller) where T : Controller => SignedIn("POST").Run(controller);

        [Fact]
        public async Task ExpenseTypesAreCreatedSearchedSortedEditedAndListed()
        {
            // The two expense types get ids 1 and 2.
            foreach (var name in new[] { "Renta", "Luz" })
                Assert.Equal(true, Json(await Post(new TypeEgresoController()).Create(new TypeEgreso_ViewModel { Name = name, Description = "mensual", Enable = true }), "success"));
            var missing = Post(new TypeEgresoController());
            // Without a Name the create fails.
            Assert.Equal(false, Json(await missing.Create(Posted(missing, new TypeEgreso_ViewModel { Description = "sin nombre" })), "success"));

            var edit = (TypeEgreso_ViewModel)((PartialViewResult)await SignedIn().Run(new TypeEgresoController()).Edit(1)).Model;
            edit.Name = "Renta local";
            Assert.Equal(true, Json(await Post(new TypeEgresoController()).Edit(edit), "success"));

            // Sorting on name with the flag true puts Renta local before Luz, which is descending
            // order.
            var rows = Rows<Basic_DataTable>(await SignedIn().Run(new TypeEgresoController()).GetDataTable(Grid("", ("name", true))));
            Assert.Equal(new[] { "Renta local", "Luz" }, rows.Select(x => x.Name));
            // The search matches regardless of case: "LUZ" finds Luz.
            Assert.Equal(new[] { "Luz" }, Rows<Basic_DataTable>(await SignedIn().Run(new TypeEgresoController()).GetDataTable(Grid("LUZ"))).Select(x => x.Name));
            // The select list already carries the edited name.
            Assert.Contains("Renta local", Newtonsoft.Json.JsonConvert.SerializeObject(((JsonResult)await SignedIn().Run(new TypeEgresoController()).SelectListEgreso()).Data));
        }

        [Fact]
        public async Task PriceTypesChannelsDiscountsAndSellersAreCreatedEditedAndListed()
        {
            Assert.Equal(true, Json(await Post(new TypePriceController()).Create(new TypePrice_ViewModel { Name = "Mayoreo", Enable = true }), "success"));
            // The sales channel controller reports its flag under "estatus".
            Assert.Equal(true, Json(await Post(new SalesChannelController()).Create(new SalesChannel_ViewModel { Name = "Tienda", Enable = true }), "estatus"));
            Assert.Equal(true, Json(await Post(new ProductDiscountController()).Create(new ProductDiscount_ViewModel { Name = "Promo", Enable = true }), "success"));
            Assert.Equal(true, Json(await Post(new SellersController()).Create(new Seller_ViewModel { Name = "Ana", LastName = "Ruiz", Email = "a@x.com", Enable = true }), "success"));

            // In the fresh database the channel and the seller each have id 1.
            var channel = (SalesChannel_ViewModel)((PartialViewResult)await SignedIn().Run(new SalesChannelController()).Edit(1)).Model;
            channel.Name = "Tienda centro";
            await Post(new SalesChannelController()).Edit(channel);
            var seller = (Seller_ViewModel)((PartialViewResult)await SignedIn().Run(new SellersController()).Edit(1)).Model;
            seller.City = "León";
            await Post(new SellersController()).Edit(seller);

            // Contains is used because seeded price types are listed alongside the new one. The
            // search on "mayo" ignores case.
            Assert.Contains("Mayoreo", Rows<Basic_DataTable>(await SignedIn().Run(new TypePriceController()).GetDataTable(Grid("mayo"))).Select(x => x.Name));
            Assert.Equal("Tienda centro", Rows<Basic_DataTable>(await SignedIn().Run(new SalesChannelController()).GetDataTable(Grid())).Single().Name);
            Assert.Equal("Promo", Rows<Basic_DataTable>(await SignedIn().Run(new ProductDiscountController()).GetDataTable(Grid())).Single().Name);
            // ContactName joins the seller's first and last names.
            Assert.Equal("Ana Ruiz", Rows<Supplier_DataTable>(await SignedIn().Run(new SellersController()).GetDataTable(Grid("ruiz"))).Single().ContactName);
        }

        [Fact]
        public async Task CostsAreListedByKindAndDates()
        {
            await Post(new TypeEgresoController()).Create(new TypeEgreso_ViewModel { Name = "Renta", Enable = true });
            // Cost kinds 1 and 2 fall in different months, so the kind filter and the date filter
            // each keep one row.
            await Post(new CostosController()).Create(new Costos_ViewModel { Name = "Luz", ClassCosto = "1", TypeEgreso_Id = 1, Valor = 10, CreationDate = new DateTime(2026, 1, 5) });
            await Post(new CostosController()).Create(new Costos_ViewModel { Name = "Flete", ClassCosto = "2", TypeEgreso_Id = 1, Valor = 20, CreationDate = new DateTime(2026, 2, 5) });
            var wrong = Post(new CostosController());
            // A cost with an empty ClassCosto and no expense type is refused.
            Assert.Equal(false, Json(await wrong.Create(new Costos_ViewModel { Name = "Sin tipo", ClassCosto = "" }), "success"));
            // This cost has no expense type and becomes cost 3.
            await Post(new CostosController()).Create(new Costos_ViewModel { Name = "Agua", ClassCosto = "1", Valor = 5 });

            var costs = SignedIn().Run(new CostosController());
            // Kind 2 keeps only Flete. Kind 0 with the January range keeps only Luz.
            Assert.Equal(new[] { "Flete" }, Rows<Costos_ViewModel>(await costs.GetDataTable(Grid(), 2)).Select(x => x.Name));
            Assert.Equal(new[] { "Luz" }, Rows<Costos_ViewModel>(await costs.GetDataTable(Grid(), 0, "2026-01-01", "2026-01-31")).Select(x => x.Name));
            // Cost 2 is Flete, and its type name comes from expense type 1.
            var edit = (Costos_ViewModel)((PartialViewResult)await SignedIn().Run(new CostosController()).Edit(2)).Model;
            Assert.Equal("Renta", edit.TypeEgresoname);
            // Cost 3 has no expense type, so its type name stays null.
            Assert.Null(((Costos_ViewModel)((PartialViewResult)await SignedIn().Run(new CostosController()).Edit(3)).Model).TypeEgresoname);
            edit.Valor = 25;
            Assert.Equal(true, Json(await Post(new CostosController()).Edit(edit), "success"));
            // The search "flete" finds the edited cost with its new value 25.
            Assert.Equal(25, Rows<Costos_ViewModel>(await SignedIn().Run(new CostosController()).GetDataTable(Grid("flete"))).Single().Valor);
        }

        [Fact]
        public async Task CataloguesAreLoadedFromExcelAndCsvFilesOnly()
        {
            // The first row is the header. The same file is loaded for price types and for product
            // discounts.
            var file = PostedFile.Xlsx(new[] { "Nombre", "Descripcion", "Activo" }, new[] { "Lista A", "x", "true" }, new[] { "Lista B", "y", "false" });
            Assert.Equal(true, Json(await Post(new TypePriceController()).BulkLoad(file), "Success"));
            // Null cells in optional columns are accepted.
            Assert.Equal(true, Json(await Post(new SalesChannelController()).BulkLoad(PostedFile.Xlsx(new[] { "Nombre", "Descripcion", "Activo" }, new[] { "Web", null, null })), "status"));
            Assert.Equal(true, Json(await Post(new ProductDiscountController()).BulkLoad(file), "success"));
            Assert.Equal(true, Json(await Post(new SellersController()).BulkLoad(PostedFile.Xlsx(new[] { "Nombre", "Apellido", "Email", "Telefono", "Celular", "Direccion", "Ciudad", "Estado", "CP", "Pais", "Activo" }, new[] { "Luis", "Pérez", "l@x.com", "1", null, null, null, null, "37000", null, "true" })), "success"));
            // A CSV with the same headers and empty fields loads too.
            var csv = new PostedFile("load.csv", "text/csv", System.Text.Encoding.UTF8.GetBytes("Nombre,Descripcion,Activo\nTienda,,\n"));
            Assert.Equal(true, Json(await Post(new SalesChannelController()).BulkLoad(csv), "status"));
            var text = new PostedFile("load.txt", "text/plain", new byte[] { 65 });
            // A plain-text file is refused before any row is read.
            Assert.Equal("El formato del archivo no es válido.", Json(await Post(new TypePriceController()).BulkLoad(text), "message"));

            // 7 rows means 5 were there before the 2 rows of the file.
            Assert.Equal(7, Rows<Basic_DataTable>(await SignedIn().Run(new TypePriceController()).GetDataTable(Grid())).Count);
            // The channels are listed in load order: the Excel row first, then the CSV row.
            Assert.Equal(new[] { "Web", "Tienda" }, Rows<Basic_DataTable>(await SignedIn().Run(new SalesChannelController()).GetDataTable(Grid())).Select(x => x.Name));
            Assert.Equal("Luis Pérez", Rows<Supplier_DataTable>(await SignedIn().Run(new SellersController()).GetDataTable(Grid())).Single().ContactName);
        }

        [Fact]
        public async Task ProfileIsEditedAndThePasswordChangedWhenTheOldOneIsRight()
        {
            var profile = (Employee_ViewModel)((ViewResult)await SignedIn().Run(new ProfileController()).Edit()).Model;
            profile.Phone = "555-1234";
            var edit = Post(new ProfileController());
            // The profile edit is still valid despite this model error on Roles_Id, so the error
            // is not counted.
            edit.ModelState.AddModelError("Roles_Id", "The Roles field is required.");
            Assert.Equal(true, Json(await edit.Edit(Posted(edit, profile)), "isValid"));
            // The left navigation shows the saved phone number.
            var nav = (Employee_ViewModel)((PartialViewResult)await SignedIn().Run(new ProfileController()).LeftNav()).Model;
            Assert.Equal("555-1234", nav.Phone);

            var wrong = new ChangePassword_ViewModel { OldPassword = "nope", NewPassword = "Nueva.2026", ConfirmPassword = "Nueva.2026" };
            // A wrong old password is refused even though the new password and its confirmation
            // match.
            Assert.Equal(false, Json(await Post(new ProfileController()).ChangePassword(wrong), "isValid"));
            var right = new ChangePassword_ViewModel { OldPassword = "Admin.2026", NewPassword = "Nueva.2026", ConfirmPassword = "Nueva.2026" };
            var http = SignedIn("POST");
            Assert.Equal(true, Json(await http.Run(new ProfileController()).ChangePassword(right), "isValid"));
            // A successful password change issues a new authentication cookie.
            Assert.NotNull(http.Response.Cookies[Microsoft.Owin.Security.CookieAuthentication.CookieName]);
            // Signing in with the new password redirects, which proves the new password was
            // stored.
            Assert.IsType<RedirectToRouteResult>(await new WebContext(method: "POST").Run(new AccountController()).Login("admin", "Nueva.2026", null));
        }

        [Fact]
        public void ErrorPagesAnswerWithTheirCode()
        {
            var http = new WebContext();
            // Oops sets the response status to the code it receives and picks the page title for
            // 404.
            var page = http.Run(new ErrorPageController()).Oops(404);
            Assert.Equal(404, http.Response.StatusCode);
            Assert.Equal("Page Not Found", ((ViewResult)page).ViewBag.ErrorTitle);
            // For a status code such as 418 the page gets no ErrorMessage.
            Assert.Null(((ViewResult)new WebContext().Run(new ErrorPageController()).Index(new Error_ViewModel { StatusCode = 418 })).ViewBag.ErrorMessage);
        }
    }
}
