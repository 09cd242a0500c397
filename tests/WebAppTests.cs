/*
 * Checks sign-in through AccountController and the home dashboard figures, each on a fresh
 * database with identity registered. A successful sign-in is proven by copying the response's
 * authentication cookie into a new WebContext and authenticating that request, which should
 * restore the user's name, id and roles.
 */
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web.Mvc;
using lorvaVex.Facade.UI.Web.SS.InventorySystem;
using lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using Microsoft.AspNet.Identity;
using Microsoft.Owin.Security;
using Xunit;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    [Collection("Database")]
    public class WebAppTests
    {
        public WebAppTests()
        {
            TestDatabase.Fresh();
            MvcApplication.RegisterIdentity();
        }

        [Fact]
        public async Task SignInWithTheRightPasswordSetsTheCookieOfTheUserAndRoles()
        {
            var http = new WebContext(method: "POST");
            var result = await http.Run(new AccountController()).Login("admin", "Admin.2026", null);

            // A successful sign-in redirects to the Index action.
            Assert.Equal("Index", ((RedirectToRouteResult)result).RouteValues["action"]);
            var next = new WebContext();
            // Only the cookie is carried over, so the user's name, id and role below come from the
            // cookie alone.
            next.Request.Cookies.Add(http.Response.Cookies[CookieAuthentication.CookieName]);
            CookieAuthentication.Authenticate(next);
            Assert.Equal("admin", next.User.Identity.Name);
            Assert.Equal("a0000000-0000-0000-0000-000000000001", next.User.Identity.GetUserId());
            Assert.True(next.User.IsInRole("Admin"));
        }

        [Fact]
        public async Task SignInWithAWrongPasswordShowsTheFormAgain()
        {
            var http = new WebContext(method: "POST");
            // With a wrong password the return URL plays no part: the form comes back with the
            // error and no cookie is set.
            var result = await http.Run(new AccountController()).Login("admin", "wrong", "/Reports");

            var view = Assert.IsType<ViewResult>(result);
            Assert.Equal("Usuario o contraseña incorrectos.", view.ViewBag.Error);
            Assert.Null(http.Response.Cookies[CookieAuthentication.CookieName]);
        }

        [Fact]
        public void LandingPageShowsTheDashboardFiguresOfTheSavedRows()
        {
            using (var context = new ServerDbContext())
            {
                var warehouse = context.Warehouse.Find(1);
                // Only A has stock. B has a warehouse row with Qty 0 and a higher average price
                // that must not count.
                var stocked = new Product { Item = "A", BarCode = "1", Enable = true, AveragePrice = 2.5 };
                stocked.ProductWarehouse.Add(new ProductWarehouse { Qty = 4, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = warehouse });
                var empty = new Product { Item = "B", BarCode = "2", Enable = true, AveragePrice = 9 };
                empty.ProductWarehouse.Add(new ProductWarehouse { Qty = 0, IsInWarehouse = true, IsDefaultWarehouse = true, Warehouse = warehouse });
                context.Product.Add(stocked);
                context.Product.Add(empty);
                // One order has status 1 and two have status 3. These are the pending and canceled
                // counts the dashboard reports.
                context.OrderOut.Add(new OrderOut { Date = System.DateTime.Now, OrderStatus = context.OrderStatus.Find(1) });
                context.OrderOut.Add(new OrderOut { Date = System.DateTime.Now, OrderStatus = context.OrderStatus.Find(3) });
                context.OrderOut.Add(new OrderOut { Date = System.DateTime.Now, OrderStatus = context.OrderStatus.Find(3) });
                context.SaveChanges();
            }

            // HomeController is used without a web context.
            var model = (Home_ViewModel)((ViewResult)new HomeController().Index()).Model;

            Assert.Equal(2, model.NumProducts);
            Assert.Equal(1, model.NumProductsInStock);
            // Inventory value is quantity times average price: 4 × 2.5 = 10, plus 0 × 9 = 0 for B.
            Assert.Equal(10m, model.InventoryValue);
            Assert.Equal(1, model.OrdersOutPending);
            Assert.Equal(2, model.OrdersOutCanceled);
            // No employee is added here, so the 1 is the employee the schema seeds.
            Assert.Equal(1, model.NumEmployes);
        }
    }
}
