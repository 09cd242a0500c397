/*
 * Keeps a per-user working list of product parts in session state, so the client can build the
 * list up step by step. DetailsItemParts seeds the list from the parts stored for a product,
 * AddItemPart appends to it, and RemovetemPart drops an entry by name. Each of these actions
 * returns the whole current list as JSON. When add or remove fails, the exception is written to
 * the text log and returned as success false with its message.
 */
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Hosting;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorizeAttribute]
    public class LZProductPartController : Controller
    {
        private GS1Mx.Framework.Generic.Logger _Logger;
        private lorvaVex.Facade.UI.Web.SS.Framework.ProductPart_Framework _productPartFramework;

        /// <summary>
        /// Backed by the session key "ListItemParts", which DetailsItemParts also clears directly;
        /// the getter returns null until a list has been stored.
        /// </summary>
        public virtual List<ItemParts> ListProductParts
        {
            get { return (List<ItemParts>)Session["ListItemParts"]; }
            set { Session["ListItemParts"] = value; }
        }

        public LZProductPartController()
        {
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _productPartFramework = new ProductPart_Framework();
        }

        [ActionAuthorizeAttribute]
        public JsonResult AddItemPart(ItemParts viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var newItemPart = new List<ItemParts>() { new ItemParts { NamePart = viewModel.NamePart, DescriptionPart = viewModel.DescriptionPart } };
                    // On the first add the session holds nothing, so the one-item list becomes the
                    // session list; later adds append a new copy to the existing list.
                    if (ListProductParts != null)
                    {
                        ListProductParts.Add(new ItemParts { NamePart = viewModel.NamePart, DescriptionPart = viewModel.DescriptionPart });
                    }
                    else
                    {
                        ListProductParts = newItemPart;
                    }

                    // Either branch leaves the session list set, so this returns the accumulated
                    // list, for example two parts after two successful adds.
                    return Json(new { success = true, data = (ListProductParts != null) ? ListProductParts : newItemPart}, JsonRequestBehavior.AllowGet);
                }

                return Json(new { success = false, message = "Asegúrese de completar los datos."}, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Se guarda en el log de errores
                _Logger.LogTexto("LZProductPartController : AddItemPart => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [ActionAuthorizeAttribute]
        public async Task<JsonResult> DetailsItemParts(int product_Id)
        {
            var itemParts = await _productPartFramework.Details(product_Id);
            // A product with no stored parts clears the session list, so a following AddItemPart
            // starts a fresh list instead of extending the previous product's parts.
            if (itemParts.Count() > 0)
            {
                var itemPartList = new List<ItemParts>();
                foreach (ProductPart itemPart in itemParts)
                {
                    itemPartList.Add(new ItemParts { NamePart = itemPart.Name, DescriptionPart = itemPart.Description });
                }

                // Replaces, rather than merges with, whatever list the session held.
                ListProductParts = itemPartList;
            }
            else
            {
                Session["ListItemParts"] = null;
            }

            return Json(new { success = true, data = (ListProductParts != null) ? ListProductParts : null }, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorizeAttribute]
        public JsonResult RemovetemPart(ItemParts viewModel)
        {      
            try
            {
                // Matches by NamePart only, so with duplicate names only the first is removed. If
                // no name matches, Remove gets null and the list stays unchanged. Without a
                // session list this throws and ends in the catch.
                var itemPart = (ListProductParts.FirstOrDefault(x => x.NamePart == viewModel.NamePart));
                ListProductParts.Remove(itemPart);

                return Json(new { success = true, data = (ListProductParts != null) ? ListProductParts : null }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Se guarda en el log de errores
                _Logger.LogTexto("LZProductPartController : RemovetemPart => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [ActionAuthorizeAttribute]
        public ActionResult Index()
        {
            return View();
        }
    }
}
