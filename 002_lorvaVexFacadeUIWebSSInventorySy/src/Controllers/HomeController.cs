using System.Web.Mvc;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// The landing page: the dashboard figures of Home_Framework.
    /// </summary>
    [ActionAuthorize]
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            // The lists of the dashboard are read while the view renders, so the framework's context
            // stays open, as in the other controllers.
            return View(new Home_Framework().Details());
        }
    }
}
