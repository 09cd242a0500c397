/*
 * Serves prefix screens and JSON endpoints, all backed by one Prefix_Framework that the
 * constructor creates. The two lookups lowercase the incoming code, query the framework, and
 * return only Id and Description for each match. CreateJson copies the posted Name and Description
 * into a new Prefix and saves it through the framework. It answers with an ok flag and a Spanish
 * message. On any exception it writes the details to the log file and returns the exception
 * message in the same shape.
 */
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZPrefixController : Controller
    {
        private Prefix_Framework _prefixFramework;
        private Logger _Logger;

        public LZPrefixController()
        {
            _prefixFramework = new Prefix_Framework();

            // MapPath resolves the log path against the application root, so the file sits under
            // the site's Logs folder.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        /// <summary>
        /// Get list of models by prefix.
        /// </summary>
        /// <param name="code">Prefix code to search.</param>
        /// <returns>List of matching models.</returns>
        [ActionAuthorize]
        public async Task<JsonResult> GetListModelsByPrefix(string code)
        {
            // The code is lowercased before the search, so callers may send any casing. A null
            // code throws a NullReferenceException here, before the framework is called.
            var listPrefix = await _prefixFramework.GetListByPrefix(code.ToLower());

            // Projecting to an anonymous Id/Description object keeps the other Prefix fields out
            // of the JSON. AllowGet lets a GET request receive the JsonResult.
            return Json(listPrefix.Select(x => new { x.Id, x.Description }).ToList(), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get list of models by serie.
        /// </summary>
        /// <param name="code">Serie code to search.</param>
        /// <returns>List of matching models.</returns>
        [ActionAuthorize]
        public async Task<JsonResult> GetListModelsBySerie(string code)
        {
            var listPrefix = await _prefixFramework.GetListBySerie(code.ToLower());

            return Json(listPrefix.Select(x => new { x.Id, x.Description }).ToList(), JsonRequestBehavior.AllowGet);
        }

        // GET: Prefix
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        // GET: Prefix/Create
        [ActionAuthorize]
        public ActionResult Create()
        {
            return View();
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<ActionResult> CreateJson(Prefix_ViewModel viewModel)
        {
            try
            {
                // When validation fails, nothing is saved and the client gets ok = false with a
                // prompt to complete the data.
                if (ModelState.IsValid)
                {
                    var prefix = new Prefix();
                    // Only Name and Description are copied, so the Id is not taken from the posted
                    // view model.
                    viewModelPrefixCreateUpdate(prefix, viewModel);

                    await _prefixFramework.Create(prefix);

                    return Json(new { ok = true, message = "¡El prefijo ha sido creado correctamente!", JsonRequestBehavior.AllowGet });
                }

                return Json(new { ok = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // The log line carries the message, source and stack trace, prefixed with the
                // controller and action name.
                _Logger.LogTexto("PrefixController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { ok = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// <summary>
        /// Builds a view model from an entity, the reverse of viewModelPrefixCreateUpdate. It also
        /// carries the entity Id as Prefix_Id.
        /// </summary>
        private Prefix_ViewModel viewModelPrefix(Prefix prefix)
        {
            Prefix_ViewModel viewModel = new Prefix_ViewModel()
            {
                Prefix_Id = prefix.Id,
                Name = prefix.Name,
                Description = prefix.Description,
            };

            return viewModel;
        }

        /// <summary>
        /// Changes the passed entity in place rather than returning a new one.
        /// </summary>
        private void viewModelPrefixCreateUpdate(Prefix prefix, Prefix_ViewModel viewModel)
        {
            prefix.Name = viewModel.Name;
            prefix.Description = viewModel.Description;
        }
    }
}
