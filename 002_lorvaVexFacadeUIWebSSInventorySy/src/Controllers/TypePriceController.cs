/*
 * Serves the screens for TypePrice records: a server-side DataTables listing, a bulk upload of
 * spreadsheet or CSV files, and partial-view forms whose posts create or update a record through
 * TypePrice_Framework. The constructor builds a database context, the framework, a sorter and a
 * logger for each controller instance. Listing requests are filtered by the search text, sorted by
 * SortDataTable and then paged. Posted actions answer with JSON carrying a success flag and a
 * message. The bulk upload checks the file before handing it to the framework, and two private
 * helpers map between entity and view model.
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

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    public class TypePriceController : Controller
    {
        private readonly TypePrice_Framework _typePrice;
        private readonly SortDataTable _sortDataTable;
        private readonly Logger _Logger;
        private readonly ServerDbContext _context;

        public TypePriceController()
        {
            _context = new ServerDbContext();
            _typePrice = new TypePrice_Framework();
            _sortDataTable = new SortDataTable();

            // MapPath resolves the path against the application root, so every instance writes to
            // the same Logs/Log.txt.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        public async Task<JsonResult> GetDataTable(IDataTablesRequest request)
        {
            var data = await _typePrice.GetListTypePriceDataTable();
            // Search is a case-insensitive substring match across five columns; a null Name or
            // Description is replaced by an empty string before ToLower, and the dates and Enable
            // are compared on their ToString text.
            var filteredData = data.Where(_item => ((_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower())
                                                        || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                                                        || _item.Register.ToString().ToLower().Contains(request.Search.Value.ToLower())
                                                        || _item.LastUpdate.ToString().ToLower().Contains(request.Search.Value.ToLower())
                                                        || _item.Enable.ToString().ToLower().Contains(request.Search.Value.ToLower()))
                                                     );
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // With 25 matches, Start 20 and Length 10 return sorted rows 21 to 25, because Take
            // stops at the end of the sequence.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The unfiltered total and the match count are both reported; Where is deferred, so
            // counting filteredData evaluates the filter again.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> BulkLoad(System.Web.HttpPostedFileBase file)
        {
            try
            {
                // A missing or zero-length upload skips validation and falls through to the
                // no-file message below.
                if (file != null && file.ContentLength > 0)
                {
                    // File extensions and MIME types share one list, so the same Contains call
                    // checks both the content type and the extension.
                    var validFileTypes = new string[]{
                        "csv", "xlsx", "xls",
                        "application/vnd.ms-excel",
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
                    };

                    // The file is rejected only when both checks fail: "Precios.XLSX" sent as
                    // application/octet-stream passes because its extension, with the dot trimmed
                    // and lowercased, is "xlsx", while "data.txt" sent as text/plain is rejected.
                    if (!validFileTypes.Contains(file.ContentType) && !validFileTypes.Contains(System.IO.Path.GetExtension(file.FileName).TrimStart('.').ToLower()))
                        return Json(new { success = false, message = "El formato del archivo no es válido." }, JsonRequestBehavior.DenyGet);

                    // Parsing and saving belong to the framework; this action only relays its
                    // Success and Message.
                    var response = await _typePrice.BulkLoadAsync(file);
                    if (response.Success)
                        return Json(new { response.Success, response.Message }, JsonRequestBehavior.DenyGet);
                    else
                        return Json(new { success = response.Success, message = response.Message }, JsonRequestBehavior.DenyGet);
                }
                return Json(new { success = false, message = "No se ha seleccionado ningún archivo." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // Exceptions here are not written to the log; only the message reaches the client.
                return Json(new { success = false, message = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        public ActionResult Create()
        {
            return PartialView("_Create");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(TypePrice_ViewModel viewModel)
        {
            try
            {
                // An invalid model returns a failure message without calling the framework.
                if (ModelState.IsValid)
                {
                    TypePrice typePrice = new TypePrice();
                    // Only Name, Description and Enable are copied from the form; the Id and
                    // system dates of the new entity are not set here.
                    viewModelTypePriceCreateUpdate(typePrice, viewModel);
                    await _typePrice.Create(typePrice);
                    return Json(new { success = true, message = "Tipo de Precio ha sido creado correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // The log gets message, source and stack trace, while the client receives only
                // ex.Message.
                _Logger.LogTexto("BoxContitionsController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        public async Task<ActionResult> Edit(int id)
        {
            TypePrice typePrice = await _typePrice.Details(id);

            // A missing record is answered with JSON instead of the partial view, so the caller
            // must handle either response.
            if (typePrice == null)
                return Json(new { success = false, message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);
            else
                return PartialView("_Edit", viewModelTypePrice(typePrice));
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(TypePrice_ViewModel viewModel)
        {

            try
            {
                if (ModelState.IsValid)
                {
                    // The stored entity is read again by the posted id and only the editable
                    // fields are overwritten, so any other column keeps its stored value.
                    TypePrice typePrice = await _typePrice.Details(viewModel.TypePrice_Id);
                    viewModelTypePriceCreateUpdate(typePrice, viewModel);
                    await _typePrice.Edit(typePrice);
                    return Json(new { success = true, message = "¡Tipo de Precio ha sido actualizadas correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("BoxConditionsController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        private TypePrice_ViewModel viewModelTypePrice(TypePrice typePrice)
        {

            // Register and LastUpdate are read from SystemFields, which must be non-null on the
            // loaded entity or this initializer throws.
            TypePrice_ViewModel viewModel = new TypePrice_ViewModel
            {
                TypePrice_Id = typePrice.Id,
                Name = typePrice.Name,
                Description = typePrice.Description,
                Register = typePrice.SystemFields.CreationDate,
                LastUpdate = typePrice.SystemFields.ModificationDate,
                Enable = typePrice.Enable
            };
            return viewModel;
        }

        /// <summary>
        /// Shared by Create and Edit so both write exactly the same three fields.
        /// </summary>
        private void viewModelTypePriceCreateUpdate(TypePrice typePrice, TypePrice_ViewModel viewModel)
        {
            typePrice.Name = viewModel.Name;
            typePrice.Description = viewModel.Description;
            typePrice.Enable = viewModel.Enable;
        }
    }
}
