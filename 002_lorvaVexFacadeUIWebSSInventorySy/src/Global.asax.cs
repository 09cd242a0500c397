/*
 * Prepares the application at start: the App_Data database, then areas, routes, the DataTables
 * binding and the per-request sign-in objects. Each request then runs under
 * RequestSynchronizationContext and is authenticated from its cookie.
 */
using System.Security.Claims;
using System.Threading;
using System.Web;
using System.Web.Helpers;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using lorvaVex.Models.Identity.DBContext;
using lorvaVex.Models.Identity.Identity;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Stubs.SqlServer;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            SchemaScript.EnsureDatabase(HostingEnvironment.MapPath("~/App_Data/inventory.db"));
            // Areas are registered before the Default route because routes match in order.
            // Otherwise "{controller}/{action}/{id}" would take Sales/... URLs, with "Sales" read
            // as the controller.
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            DataTables.AspNet.Mvc5.Configuration.RegisterDataTables();
            RegisterIdentity();
            // The antiforgery token is tied to the signed-in user's id claim.
            AntiForgeryConfig.UniqueClaimTypeIdentifier = ClaimTypes.NameIdentifier;
        }

        /// <summary>
        /// The sign-in service's objects, made once per request.
        /// </summary>
        public static void RegisterIdentity()
        {
            // The order follows the dependencies: the user manager's Create reads this context,
            // and the sign-in manager's Create reads the user manager.
            OwinContext.CreatePerOwinContext(context => IdentityAppDbContext.Create());
            OwinContext.CreatePerOwinContext<ApplicationUserManager>(ApplicationUserManager.Create);
            OwinContext.CreatePerOwinContext<ApplicationSignInManager>(ApplicationSignInManager.Create);
        }

        protected void Application_BeginRequest()
        {
            // Set before any controller code runs, so each await in the request resumes with
            // HttpContext.Current.
            RequestSynchronizationContext.Begin(Context);
        }

        protected void Application_AuthenticateRequest()
        {
            // ASP.NET runs the authenticate step before authorization and the handler.
            CookieAuthentication.Authenticate(new HttpContextWrapper(Context));
        }
    }
}
