/*
 * Renders the site's error pages and explains the failure to the user. Index reads the status code
 * from a posted view model, puts the matching message into ViewBag, and passes the model on to its
 * view. Oops takes the status code as the route id, sets a title and message, writes a log entry,
 * and then sends that same code as the HTTP status. Both actions are open to anonymous users.
 */
using System;
using System.Web;
using System.Web.Mvc;
using GS1Mx.Framework.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Errors;
using System.Web.Hosting;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Anonymous access lets an unauthenticated user still reach the 401 page.
    /// </summary>
    [AllowAnonymous]
    public class ErrorPageController : Controller
    {
        #region [Fields]
        private readonly Logger _Logger;
        #endregion [Fields]

        #region [Ctors]
        public ErrorPageController()
        {
            // MapPath turns the app-relative log path into a physical file path for the logger.
            _Logger = new GS1Mx.Framework.Generic.Logger(HostingEnvironment.MapPath("~/Logs/SystemErrorLog.txt"));
        }
        #endregion [Ctors]

        // GET: ErrorPage
        [AllowAnonymous]
        public ActionResult Index(Error_ViewModel viewModel)
        { 
            // Any code other than 401, 404 or 500 leaves the message null, so the view must cope
            // with a missing message.
            switch (viewModel.StatusCode)
            {
                case 401:  //Unauthorized HTTP
                    ViewBag.ErrorMessage = "The page you have requested can't authorized.";
                    break;
                case 404:
                    ViewBag.ErrorMessage = "Sorry but the page you are looking for does not exist, have been removed. Name changed or is temporarily unavailable.";
                    break;
                case 500:
                    ViewBag.ErrorMessage = "The server encountered something unexpected that does not allow you to complete the request. We apologize.";
                    break;
                default:
                    ViewBag.ErrorMessage = null;
                    break;
            }
            // The model is passed through so the view can still read StatusCode.
            return View(viewModel);
        }

        [AllowAnonymous]
        public ActionResult Oops(int id)
        {
            switch (id)
            {
                case 401:  //Unauthorized HTTP
                    ViewBag.ErrorTitle = "Unauthorized";
                    ViewBag.ErrorMessage = "The page you have requested can't authorized.";
                    // For id 404 and a signed-out user, the log entry reads "Error 404", then
                    // "User: Anonymous", then the message, each on its own line.
                    _Logger.LogTexto("Error " + id.ToString() + Environment.NewLine + "User: " + (User.Identity.IsAuthenticated ? User.Identity.Name : "Anonymous") + Environment.NewLine + ViewBag.ErrorMessage + Environment.NewLine);
                    break;
                case 404:
                    ViewBag.ErrorTitle = "Page Not Found";
                    ViewBag.ErrorMessage = "Sorry but the page you are looking for does not exist, have been removed. Name changed or is temporarily unavailable.";
                    _Logger.LogTexto("Error " + id.ToString() + Environment.NewLine + "User: " + (User.Identity.IsAuthenticated ? User.Identity.Name : "Anonymous") + Environment.NewLine + ViewBag.ErrorMessage + Environment.NewLine);
                    break;
                case 500:
                    ViewBag.ErrorTitle = "Internal Server Error.";
                    ViewBag.ErrorMessage = "The server encountered something unexpected that does not allow you to complete the request. We apologize.";
                    _Logger.LogTexto("Error " + id.ToString() + Environment.NewLine + "User: " + (User.Identity.IsAuthenticated ? User.Identity.Name : "Anonymous") + Environment.NewLine + ViewBag.ErrorMessage + Environment.NewLine);
                    break;
                // ErrorTitle is not set here, so the view gets no title for unlisted codes.
                default:
                    ViewBag.ErrorMessage = "Something went wrong. :(";
                    _Logger.LogTexto("Error " + id.ToString() + Environment.NewLine + "User: " + (User.Identity.IsAuthenticated ? User.Identity.Name : "Anonymous") + Environment.NewLine + ViewBag.ErrorMessage + Environment.NewLine);
                    break;
            }

            // The route id becomes the response status, so /ErrorPage/Oops/404 returns a real 404
            // rather than 200.
            Response.StatusCode = id;
            return View();
        }
    }
}
