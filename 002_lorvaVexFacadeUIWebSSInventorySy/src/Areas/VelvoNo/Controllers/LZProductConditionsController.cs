/*
 * Serves the product-conditions page and, for its client script, a JSON list of conditions fetched
 * asynchronously from ProductConditions_Framework and reshaped into value/text pairs.
 */
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorizeAttribute]
    public class LZProductConditionsController : Controller
    {
        private ProductConditions_Framework _productConditionsFramework;
        public LZProductConditionsController()
        {
            _productConditionsFramework = new ProductConditions_Framework();
        }

        [ActionAuthorizeAttribute]
        public async Task<JsonResult> GetListProductConditions()
        {
            var list = await _productConditionsFramework.GetList();
            // Each condition becomes { value = Id, text = Name }, a shape suited to filling a
            // dropdown, and AllowGet lets a plain GET request receive the JSON.
            return Json(list.Select(x => new { value = x.Id, text = x.Name }).ToList(), JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorizeAttribute]
        public ActionResult Index()
        {
            return View();
        }
    }
}
