/*
 * Serves the screens for TypeEgreso records: a server-side DataTables listing, a value/text list
 * for dropdowns, and partial-view forms whose posts create or update a record through
 * TypeEgreso_Framework. The constructor builds a framework, a sorter and a logger for each
 * controller instance. Posted forms are answered with JSON carrying success and a message. Two
 * private helpers map between entity and view model, and only Name, Description and Enable are
 * copied from the form back to the entity.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic.Attributes;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.IO;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Drawing.Imaging;
using System.Data.Entity;
using System.Data;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using GS1Mx.Framework.Generic;
using System.Web.Hosting;
using System.Linq.Expressions;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    public class TypeEgresoController : Controller
    {
        private readonly TypeEgreso_Framework typeEgreso_Framework;
        private readonly SortDataTable _sortDataTable;
        private readonly Logger _Logger;
        public TypeEgresoController()
        {
            typeEgreso_Framework = new TypeEgreso_Framework();
            _sortDataTable = new SortDataTable();

            // MapPath resolves the path against the application root, so every instance writes to
            // the same Logs/Log.txt.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }


        [ActionAuthorize]
        public async Task<JsonResult> GetDataTable(IDataTablesRequest request)
        {
            var data = await typeEgreso_Framework.GetListTypeEgreso();
            // Search is a case-insensitive substring match across five columns; a null Name or
            // Description becomes an empty string so ToLower is never called on null, and the
            // dates and the Enable flag are matched on their ToString text.
            var filteredData = data.Where(_item => ((_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower())
                                                        || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                                                        || _item.Register.ToString().ToLower().Contains(request.Search.Value.ToLower())
                                                        || _item.LastUpdate.ToString().ToLower().Contains(request.Search.Value.ToLower())
                                                        || _item.Enable.ToString().ToLower().Contains(request.Search.Value.ToLower()))
                                                     );
            // Sorting runs on the filtered rows, before paging, so the order holds across pages.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Paging uses the offset and size sent by DataTables: with 12 matches, Start 10 and
            // Length 10 give the 11th and 12th sorted rows.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The first count is the unfiltered total and the second the number of matches; Where
            // is deferred, so counting filteredData runs the filter again.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }


        [ActionAuthorize]
        public async Task<JsonResult> SelectListEgreso()
        {
            // GetList, not GetListTypeEgreso, feeds this list, and each item is reduced to value =
            // Id and text = Name.
            return Json(
                   (await typeEgreso_Framework.GetList()).Select(
                       x => new
                       {
                           value = x.Id,
                           text = x.Name,
                       }),
                   JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }
        [ActionAuthorize]
        public ActionResult Details(int id)
        {
            // The id argument is not passed to the view.
            return View();
        }

        // GET: TypeEgreso/Create
        public ActionResult Create()
        {
            // Returns only the form fragment, not a full page layout.
            return PartialView("_Create");
        }

        // POST: TypeEgreso/Create
        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(TypeEgreso_ViewModel viewModel)
        {
            try
            {
                // An invalid model returns a failure message without calling the framework.
                if (ModelState.IsValid)
                {
                    TypeEgreso typeegreso = new TypeEgreso();
                    // The new entity gets only Name, Description and Enable from the form; its Id
                    // and system dates are not set here.
                    viewModelTypeEgresosCreateUpdate(typeegreso, viewModel);
                    await typeEgreso_Framework.Create(typeegreso);
                    return Json(new { success = true, message = "¡El Egreso ha sido creado correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // The log gets message, source and stack trace, while the client receives only
                // ex.Message.
                _Logger.LogTexto("EgressoController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        // GET: TypeEgreso/Edit/5
        [ActionAuthorize]
        public async Task<ActionResult> Edit(int id)
        {
            TypeEgreso typeegreso = await typeEgreso_Framework.Details(id);
            // A missing record is answered with JSON instead of the partial view, so the caller
            // has to handle both response kinds.
            if (typeegreso == null)
                return Json(new { success = false, message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);
            return PartialView("_Edit", viewModelTypeEgreso(typeegreso));
        }

        // POST: TypeEgreso/Edit/5
        [ActionAuthorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(TypeEgreso_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The entity is read again by the posted id and then overwritten field by
                    // field, so fields that are not on the form keep their stored values.
                    TypeEgreso egreso = await typeEgreso_Framework.Details(viewModel.TypeEgreso_Id);
                    viewModelTypeEgresosCreateUpdate(egreso, viewModel);
                    await typeEgreso_Framework.Edit(egreso);
                    return Json(new { success = true, message = "¡El egreso ha sido actualizado correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("TypeegresoController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }


        private void viewModelTypeEgresosCreateUpdate(TypeEgreso typeEgreso, TypeEgreso_ViewModel viewModel)
        {
            typeEgreso.Name = viewModel.Name;
            typeEgreso.Description = viewModel.Description;
            typeEgreso.Enable = viewModel.Enable;
        }

        private TypeEgreso_ViewModel viewModelTypeEgreso(TypeEgreso egreso)
        {

            // Register and LastUpdate come from SystemFields, which must be non-null on the loaded
            // entity or this initializer throws.
            TypeEgreso_ViewModel viewModel = new TypeEgreso_ViewModel
            {
                TypeEgreso_Id = egreso.Id,
                Name = egreso.Name,
                Description = egreso.Description,
                Register = egreso.SystemFields.CreationDate,
                LastUpdate = egreso.SystemFields.ModificationDate,
                Enable = egreso.Enable
            };
            return viewModel;
        }
    }
}
