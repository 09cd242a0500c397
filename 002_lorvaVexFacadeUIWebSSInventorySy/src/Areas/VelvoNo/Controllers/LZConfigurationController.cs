/*
 * Renders the configuration page of the VelvoNo area through a single authorized action that
 * returns its default view.
 */
using System.Web.Mvc;
using GS1Mx.Framework.Generic.Attributes;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZConfigurationController : Controller
    {
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }
    }
}
