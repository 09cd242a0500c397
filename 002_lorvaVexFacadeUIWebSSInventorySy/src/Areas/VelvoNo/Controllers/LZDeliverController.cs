/*
 * Serves the VelvoNo delivery-service page, a JSON list of services as Id/Text pairs, and a JSON
 * create action. Creation validates the posted view model, marks it enabled with the current time,
 * maps it onto a new Deliver and stores it through Deliver_Framework; errors are logged and
 * returned as JSON.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Data.Entity.Infrastructure;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZDeliverController : Controller
    {
        #region Declaración Global de Variables

        private Logger _Logger;
        private readonly Deliver_Framework _deliverFramework;

        #endregion

        #region Constructor

        public LZDeliverController()
        {
            // The log file path is resolved against the site root, so logging depends on the app
            // running under ASP.NET hosting.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
            _deliverFramework = new Deliver_Framework();
        }

        #endregion

        #region Métodos Acción - Vistas Parciales
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        #endregion

        #region Métodos - Procesos CRUD
        [ActionAuthorize]
        public async Task<JsonResult> GetListDelivers()
        {
            var devlist = await _deliverFramework.GetList();

            // Each service becomes its Id plus its company name as Text; GET must be allowed
            // explicitly because JsonResult rejects GET requests by default.
            return Json(devlist.Select(x => new { x.Id, Text = x.CompanyName }), JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> CreateJson(Deliver_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    Deliver deliver = new Deliver();

                    // A new service always starts enabled; this value reaches the entity through
                    // the mapping call below.
                    viewModel.Enable = true;
                    viewModel.Register = DateTime.Now;

                    ViewModelDeliverCreateUpdate(deliver, viewModel);

                    await _deliverFramework.Create(deliver);
                    return Json(new { success = true, Id = deliver.Id, mensaje = "¡El servicio de entrega ha sido creado correctamente!", JsonRequestBehavior.AllowGet });
                }
                else
                {
                    return Json(new { success = false, mensaje = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
                }
            }
            catch (Exception ex)
            {
                // The message, source and stack trace go to the log, while the client receives
                // only the message with success set to false.
                _Logger.LogTexto("LZDeliverController : CreateJson => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, mensaje = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        #endregion

        #region Métodos - Lógica del Negocio
        /// <summary>
        /// Copies only CompanyName and Enable from the view model onto the entity, so any other
        /// field the entity should receive must be added here.
        /// </summary>
        private void ViewModelDeliverCreateUpdate(Deliver deliver, Deliver_ViewModel viewModel)
        {
            deliver.CompanyName = viewModel.CompanyName;
            deliver.Enable = viewModel.Enable;
        }

        #endregion
    }
}
