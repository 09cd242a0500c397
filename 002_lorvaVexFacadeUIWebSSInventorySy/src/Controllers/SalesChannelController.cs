/*
 * Backs the sales channel screens in ASP.NET MVC. It serves a DataTables JSON feed that loads
 * every channel from SalesChannel_Framework and then searches, sorts and pages it in memory, and
 * it forwards uploaded CSV or Excel files to the framework's bulk load. It also serves the create
 * and edit partial views and their posts, which copy the editable view-model fields onto an entity
 * before calling the framework. Replies are JSON with a success flag and a message; BulkLoad names
 * the flag "status", while Create and Edit name it "estatus". Exceptions in BulkLoad, Create and
 * Edit are caught and their message is returned, and Create and Edit also write them to a text
 * log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    public class SalesChannelController : Controller
    {

        /// <summary>
        /// Set once in the constructor and reused by every action of this controller instance.
        /// </summary>
        readonly Logger _Logger;
        readonly SortDataTable _sortDataTable;
        readonly SalesChannel_Framework _salesChannelFramework;

        public SalesChannelController()
        {
            // MapPath resolves the log file relative to the application root, so logging from
            // Create and Edit lands in the site's Logs folder.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _sortDataTable = new SortDataTable();
            _salesChannelFramework = new SalesChannel_Framework();
        }

        public async Task<JsonResult> GetDataTable(IDataTablesRequest request)
        {
            // The whole list is fetched on each call, and the search, sort and paging below run in
            // memory.
            IEnumerable<Basic_DataTable> data = await _salesChannelFramework.GetListSalesChannelDataTable();
            // Case-insensitive substring match over the text form of each column; a null Name or
            // Description counts as empty, and an empty search value matches every row because
            // Contains("") is true. Enable prints as "True" or "False", so typing "true" keeps the
            // enabled channels.
            IEnumerable<Basic_DataTable> filteredData = data.Where(_item => ((_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower())
                                                                || (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower())
                                                                || _item.Register.ToString().ToLower().Contains(request.Search.Value.ToLower())
                                                                || _item.LastUpdate.ToString().ToLower().Contains(request.Search.Value.ToLower())
                                                                || _item.Enable.ToString().ToLower().Contains(request.Search.Value.ToLower())
            ));
            // Ordering follows the column and direction the DataTables request carries;
            // SortDataTable decides how.
            IEnumerable<Basic_DataTable> dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Start is the zero-based row offset and Length the page size; with Start 20 and
            // Length 10 the reply holds rows 21 to 30 of the sorted result.
            IEnumerable<Basic_DataTable> dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The first count is the unfiltered total and the second the total after the search,
            // which DataTables uses to show "filtered from" figures.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        // GET: SalesChannel
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> BulkLoad(HttpPostedFileBase file)
        {
            try
            {
                if (file != null && file.ContentLength > 0)
                {
                    // File extensions and MIME types share one list, since both checks below look
                    // in it.
                    string[] validFileTypes = { "csv", "xlsx", "xls", "application/vnd.ms-excel", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" };
                    // Either a matching MIME type or a matching extension is enough; the extension
                    // is lowercased and stripped of its dot, so "Canales.XLSX" becomes "xlsx".
                    if (validFileTypes.Contains(file.ContentType) || validFileTypes.Contains(System.IO.Path.GetExtension(file.FileName).TrimStart('.').ToLower()))
                    {
                        JsonResponse response = await _salesChannelFramework.BulkLoadAsync(file);

                        // Both branches return the same shape, so the client reads the outcome
                        // from status and Message.
                        if (response.Success) return Json(new { status = response.Success, Message = response.Message }, JsonRequestBehavior.DenyGet);
                        else return Json(new { status = response.Success, Message = response.Message }, JsonRequestBehavior.DenyGet);
                    }
                    else
                    {
                        return Json(new { status = false, Message = "El formato del archivo no es válido." }, JsonRequestBehavior.DenyGet);
                    }
                }
                else
                {
                    return Json(new { status = false, Message = "No se ha seleccionado ningún archivo." }, JsonRequestBehavior.DenyGet);
                }
            }
            catch (Exception ex) { return Json(new { status = false, Message = ex.Message }, JsonRequestBehavior.DenyGet); }
        }
        // GET: SalesChannel/Create
        public ActionResult Create()
        {
            return PartialView("_Create");
        }

        // POST: SalesChannel/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(SalesChannel_ViewModel viewModel)
        {
            try
            {
                // Validity comes from model binding of SalesChannel_ViewModel; an invalid form
                // returns a failure reply without touching the framework.
                if (ModelState.IsValid)
                {
                    SalesChannel salesChannel = new SalesChannel();
                    // Only Name, Description and Enable are copied; the Id and system dates are
                    // left for the framework to fill.
                    viewModelSalesChannelCreateUpdate(salesChannel, viewModel);

                    await _salesChannelFramework.Create(salesChannel);
                    return Json(new { estatus = true, Message = "¡El canal de ventas ha sido creado!", JsonRequestBehavior.AllowGet });
                }
                else
                {
                    return Json(new { estatus = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                // Message, source and stack trace are joined with " : " into a single log line
                // tagged with the controller and action.
                _Logger.LogTexto("SalesChannelController : Create => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { estatus = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        // GET: SalesChannel/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        // GET: SalesChannel/Edit/5
        public async Task<ActionResult> Edit(int id)
        {
            SalesChannel salesChannel = await _salesChannelFramework.Details(id);
            // An unknown id yields a JSON failure instead of the partial view, so the caller must
            // handle both kinds of response.
            if (salesChannel == null) return Json(new { estatus = false, Message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);

            return PartialView("_Edit", viewModelSalesChannel(salesChannel));
        }

        // POST: SalesChannel/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(SalesChannel_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The stored entity is reloaded first so fields the form does not carry, such
                    // as the system dates, keep their saved values.
                    SalesChannel salesChannel = await _salesChannelFramework.Details(viewModel.SalesChannel_Id);
                    viewModelSalesChannelCreateUpdate(salesChannel, viewModel);

                    await _salesChannelFramework.Edit(salesChannel);
                    return Json(new { estatus = true, Message = "¡Tu canal de ventas ha sido editado correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                {
                    return Json(new { estatus = false, Message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("SalesChannelController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { estatus = false, Message = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        #region Helper

        /// <summary>
        /// Builds the edit form's model; Register and LastUpdate come from the entity's
        /// SystemFields creation and modification dates.
        /// </summary>
        SalesChannel_ViewModel viewModelSalesChannel(SalesChannel salesChannel)
            => new SalesChannel_ViewModel
            {
                SalesChannel_Id = salesChannel.Id,
                Name = salesChannel.Name,
                Description = salesChannel.Description,
                Register = salesChannel.SystemFields.CreationDate,
                LastUpdate = salesChannel.SystemFields.ModificationDate,
                Enable = salesChannel.Enable
            };

        /// <summary>
        /// Shared by Create and Edit so both posts change the same three fields.
        /// </summary>
        void viewModelSalesChannelCreateUpdate(SalesChannel salesChannel, SalesChannel_ViewModel viewModel)
        {
            salesChannel.Name = viewModel.Name;
            salesChannel.Description = viewModel.Description;
            salesChannel.Enable = viewModel.Enable;
        }

        #endregion
    }
}
