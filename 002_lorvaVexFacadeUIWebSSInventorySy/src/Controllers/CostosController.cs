/*
 * Serves the screens and JSON endpoints for listing, creating and editing costs. GetDataTable
 * feeds a DataTables grid: it loads every cost, narrows by creation-date range and by class,
 * applies the grid's search text, then sorts and pages the result. The form actions fill the Tipo
 * and Egresos drop-downs, copy form fields onto a stored cost, and hand it to the cost framework.
 * The form POSTs report their outcome as JSON objects carrying success and message, including any
 * caught exception's message.
 */
using lorvaVex.Facade.UI.Web.SS.Framework;
using GS1Mx.Framework.Generic.Attributes;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using System.Threading.Tasks;
using System.Linq;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// Each instance builds its own framework helpers and logger in the constructor, so the actions
    /// share no state across requests.
    /// </summary>
    public class CostosController : Controller
    {
        private readonly Costos_Framework costos_Framework;
        private readonly TypeEgreso_Framework typeegresos;
        private readonly SortDataTable _sortDataTable;
        /// <summary>
        /// Writes text entries for exceptions caught in the create and edit POSTs.
        /// </summary>
        private readonly GS1Mx.Framework.Generic.Logger _Logger;

        public CostosController()
        {
            typeegresos = new TypeEgreso_Framework();
            costos_Framework = new Costos_Framework();
            _sortDataTable = new SortDataTable();
            // MapPath turns the app-relative log path into a physical file path, which needs the
            // web hosting environment to be running.
            _Logger = new GS1Mx.Framework.Generic.Logger(System.Web.Hosting.HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }

        [GS1Mx.Framework.Generic.Attributes.ActionAuthorizeAttribute]
        public async Task<JsonResult> GetDataTable(IDataTablesRequest request, int? tipo = 0, string startdate = "", string endate = "")
        {
            // Every cost is fetched first; all filtering, sorting and paging below happens on the
            // returned sequence.
            var data = await costos_Framework.GetListCostos();
            IEnumerable<lorvaVex.Facade.UI.Web.SS.Models.ViewModels.Costos_ViewModel> dataFilterDates = data;
            // The date filter only applies when both bounds are given; with one missing, no date
            // filtering happens.
            if (startdate != "" && endate != "")
            {
                // Convert.ToDateTime parses with the current culture and throws on text it cannot
                // read.
                DateTime newStartDate = Convert.ToDateTime(startdate);
                DateTime newEndDate = Convert.ToDateTime(endate);
                // A cost with no creation date is outside any date range.
                dataFilterDates = data.Where((x) => x.CreationDate.HasValue && x.CreationDate.Value.Date >= newStartDate.Date && x.CreationDate.Value.Date <= newEndDate.Date);
            }

            // A null tipo fails this test, so null and 0 both mean every class. Tipo 2 keeps costs
            // whose ClassCosto is the string "2", the value Index and the forms give Venta.
            if (tipo > 0)
                dataFilterDates = dataFilterDates.Where(x => x.ClassCosto == tipo.ToString());
            // Case-insensitive substring search over name, description, notes and the text of the
            // amount and creation date. An empty search value matches every row, since
            // Contains("") is true.
            var filteredData = dataFilterDates.Where(_item =>
                    (_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower())
                    || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                    || (_item.Notes ?? "").ToString().ToLower().Contains(request.Search.Value.ToLower())
                    || (_item.Valor.ToString() ?? "").ToString().ToLower().Contains(request.Search.Value.ToLower())
                    || (_item.CreationDate.ToString() ?? "").ToString().ToLower().Contains(request.Search.Value.ToLower())

            );

            // Sorting follows the column and direction in the DataTables request and is done on
            // the search-filtered rows, before paging.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Start and Length come from the grid. With Start 20 and Length 10, rows 21 to 30 of
            // the sorted list are returned.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The total count is taken after the date and class filters, not over all costs, so
            // the grid's total reflects the chosen range and class.
            var response = DataTablesResponse.Create(request, dataFilterDates.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        // GET: Costos
        public async Task<ActionResult> Index()
        {


            // The values "1" and "2" are the class codes GetDataTable compares with tipo.
            ViewBag.Costos = new SelectList(new List<SelectListItem>
            {
            new SelectListItem { Text = "Compra", Value = "1"},
            new SelectListItem { Text = "Venta", Value = "2"},
            }, "Value", "Text");

            return View();
        }




        // GET: Costos/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        // GET: Costos/Create
        public async Task<ActionResult> Create()
        {
            // Egresos options use each item's Id as value and Name as text; the posted Id becomes
            // TypeEgreso_Id.
            ViewBag.Egresos = new SelectList(await typeegresos.GetList(), "Id", "Name");

            ViewBag.Tipo = new SelectList(new List<SelectListItem>
            {
            new SelectListItem { Text = "Compra", Value = "1"},
            new SelectListItem { Text = "Venta", Value = "2"},
            }, "Value", "Text");

            // Returned as a partial, so the page hosting it supplies the surrounding layout.
            return PartialView("_Create");
        }

        // POST: Costos/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(lorvaVex.Facade.UI.Web.SS.Models.ViewModels.Costos_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    var data = new lorvaVex.Facade.UI.Web.SS.Models.Models.Costos();

                    // Int32.Parse throws on a null or non-numeric ClassCosto; the catch below
                    // turns that into a failed JSON reply.
                    data.ClassCosto = Int32.Parse(viewModel.ClassCosto);
                    data.CreationDate = viewModel.CreationDate;
                    data.Description = viewModel.Description;
                    data.Name = viewModel.Name;
                    data.Notes = viewModel.Notes;
                    // Only the Id of the expense type is set; its other fields are left empty.
                    data.TypeEgreso = new lorvaVex.Facade.UI.Web.SS.Models.Models.TypeEgreso { Id = viewModel.TypeEgreso_Id };
                    data.Valor = viewModel.Valor;

                    await costos_Framework.Create(data);

                    return Json(new
                    {
                        success = true,
                        message = "¡El costo ha sido creado correctamente!",
                        JsonRequestBehavior.AllowGet
                    });
                }
                else
                {
                    // Model validation failed, so nothing is saved.
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                // The log keeps the message, source and stack trace, while the reply carries only
                // the message.
                _Logger.LogTexto($"dataContitionsController : Create => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }


        // GET: Costos/Edit/5
        public async Task<ActionResult> Edit(int id)
        {
            // Details returns null when no cost matches, which the check below turns into a JSON
            // failure.
            var data = await costos_Framework.Details(id);
            ViewBag.Egresos = new SelectList(await typeegresos.GetList(), "Id", "Name");

            ViewBag.Tipo = new SelectList(new List<SelectListItem>
            {
            new SelectListItem { Text = "Compra", Value = "1"},
            new SelectListItem { Text = "Venta", Value = "2"},
            }, "Value", "Text");

            // AllowGet is passed to Json here, so this GET can return the failure object;
            // otherwise the partial form is sent.
            if (data == null)
                return Json(new
                {
                    success = false,
                    message = "El contenido no está disponible.",
                    JsonRequestBehavior.AllowGet
                }, JsonRequestBehavior.AllowGet);
            else
                return PartialView("_Edit", viewModelCostos(data));
        }

        /// <summary>
        /// Copies a stored cost into the form model. TypeEgreso must be loaded, since its Name and
        /// Id are read here; a cost stored without one gets none.
        /// </summary>
        private lorvaVex.Facade.UI.Web.SS.Models.ViewModels.Costos_ViewModel viewModelCostos(lorvaVex.Facade.UI.Web.SS.Models.Models.Costos data)
        {
            var newData = new lorvaVex.Facade.UI.Web.SS.Models.ViewModels.Costos_ViewModel
            {
                Costos_Id = data.Id,
                ClassCosto = data.ClassCosto.ToString(),
                CreationDate = data.CreationDate,
                Description = data.Description,
                Name = data.Name,
                Notes = data.Notes,
                TypeEgresoname = data.TypeEgreso?.Name,
                TypeEgreso_Id = data.TypeEgreso?.Id ?? 0,
                Valor = data.Valor
            };
            return newData;
        }
        // POST: Costos/Edit/5 
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(lorvaVex.Facade.UI.Web.SS.Models.ViewModels.Costos_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The stored record is loaded and updated in place. If no cost has this Id,
                    // the first assignment below throws and the catch reports it.
                    var data = await costos_Framework.Details(viewModel.Costos_Id);

                    data.ClassCosto = Int32.Parse(viewModel.ClassCosto);
                    data.CreationDate = viewModel.CreationDate;
                    data.Description = viewModel.Description;
                    data.Name = viewModel.Name;
                    data.Notes = viewModel.Notes;
                    // The expense type is replaced by a new object holding only the chosen Id.
                    data.TypeEgreso = new lorvaVex.Facade.UI.Web.SS.Models.Models.TypeEgreso { Id = viewModel.TypeEgreso_Id };
                    data.Valor = viewModel.Valor;

                    // The record keeps the Id loaded above, which selects the cost that Edit
                    // updates.
                    await costos_Framework.Edit(data);

                    return Json(new
                    {
                        success = true,
                        message = "¡El costo ha sido actualizado correctamente!",
                        JsonRequestBehavior.AllowGet
                    });
                }
                else
                {
                    return Json(new { success = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                // Same handling as the create POST: log full detail, reply with the message only.
                _Logger.LogTexto($"dataConditionsController : Edit => {ex.Message} : {ex.Source} : {ex.StackTrace}");
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        // GET: Costos/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Costos/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // Redirects to Index, which rebuilds the list page.
                return RedirectToAction(nameof(Index));
            }
            catch
            {
                return View();
            }
        }
    }
}
