/*
 * Signs users in with the sign-in manager kept in the OWIN context and signs them out through its
 * authentication manager. A failed sign-in shows the form again, with an error and the same return
 * URL.
 */
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using lorvaVex.Models.Identity.Identity;
using Microsoft.AspNet.Identity.Owin;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Sign-in with user name and password, and sign-out.
    /// </summary>
    [AllowAnonymous]
    public class AccountController : Controller
    {
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Login(string userName, string password, string returnUrl)
        {
            // Null fields are passed as empty strings. Failed attempts never trigger a lockout,
            // and the cookie is not persistent, so it ends with the browser session.
            var status = await HttpContext.GetOwinContext().Get<ApplicationSignInManager>()
                .PasswordSignInAsync(userName ?? "", password ?? "", isPersistent: false, shouldLockout: false);
            // A return URL is followed only if it is local, so the form cannot send the user to
            // another site. Otherwise the dashboard opens.
            if (status == SignInStatus.Success)
                return Url.IsLocalUrl(returnUrl) ? (ActionResult)Redirect(returnUrl) : RedirectToAction("Index", "Home");
            ViewBag.ReturnUrl = returnUrl;
            ViewBag.Error = "Usuario o contraseña incorrectos.";
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult LogOff()
        {
            HttpContext.GetOwinContext().Authentication.SignOut();
            return RedirectToAction("Login");
        }
    }
}
