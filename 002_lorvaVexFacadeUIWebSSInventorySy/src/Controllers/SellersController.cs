namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using DataTables.AspNet.Core;
    using DataTables.AspNet.Mvc5;
    using lorvaVex.Facade.UI.Web.SS.Models.Models;
    using lorvaVex.Facade.UI.Web.SS.Models.Generic;
    using lorvaVex.Facade.UI.Web.SS.Framework;
    using lorvaVex.Facade.UI.Web.SS.Framework.Util;
    using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
    using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;

    /// <summary>
    ///     Controlador de los vendedores del sistema
    /// </summary>
    public class SellersController : Controller
    {
        private readonly SortDataTable _sortDataTable;
        private readonly Seller_Framework _sellers_Framework;

        /// <summary>
        /// Unlike the discount controller this one has no logger, so failures in Create and Edit
        /// are only reported back to the client.
        /// </summary>
        public SellersController()
        {
            _sortDataTable = new SortDataTable();
            _sellers_Framework = new Seller_Framework();
        }

        /// <summary>
        /// Invoca la funcion del framework que consulta la información para mostrarse en los datatables, posterior a esto se realiza 
        /// el filtrado de información, ordenamiento y paginación para finalmente regresar la información a la vista para mostrarse.
        /// </summary>
        /// <param name="request">petición hecha a la base de datos con los parametros de filtrado, ordenamiento y paginación</param>
        /// <returns>JsonResult data</returns>
        public async Task<JsonResult> GetDataTable(IDataTablesRequest request)
        {

            // Invoca el framework Seller_Framework, para consultar los Sellers
            var data = await _sellers_Framework.GetListSelleresDataTable();

            // Filtra el dataset en base a los parametros solicitados en la busqueda en el datatable, cuando se escibe en el input de busqueda 
            IQueryable<Supplier_DataTable> filteredData = data.Where(_item =>
                    (_item.ContactName ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Notes ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    _item.Email.ToLower().Contains(request.Search.Value.ToLower()) ||
                    _item.BusinessPhone.ToLower().Contains(request.Search.Value.ToLower()) ||
                    _item.Enable.ToString().ToLower().Contains(request.Search.Value.ToLower())
            );

            // Ordena la respuesta filtrada segun la peticion solicitada
            IEnumerable<Supplier_DataTable> dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);

            // Realiza la paginación en base al limite solicitado y permite saltar indices con el start de la peticion como Startindex
            IEnumerable<Supplier_DataTable> dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // Arma la respuesta de la petición trasnfiriendo los parametros de paginación y 
            // datos para llenar el datatable en base a la table_items
            DataTablesResponse response = DataTablesResponse.Create(request,
                                                                    data.Count(),
                                                                    filteredData.Count(),
                                                                    dataPage);

            // Retorna la respuesta del servidor con los datos
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Función que formatea el archivo cargado a traves de l controlador y envía el "File" relaciondado
        /// a la función que lo guarda en base al formato solicitado en el modelo
        /// </summary>
        /// <param name="file">Documento o Archivo para cargar a la base de datos</param>
        /// <returns>JsonResult</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> BulkLoad(HttpPostedFileBase file)
        {
            // Exceptions from the framework become a JSON reply carrying only the message, so the
            // upload dialog always gets a success flag.
            try
            {
                // Comprueba que el archivo no esté vacío
                if (file != null && file.ContentLength > 0)
                {
                    // Establece los tipos de archivos que puede recibir
                    string[] validFileTypes = new[] { "csv", "xlsx", "xls", "application/vnd.ms-excel", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" };

                    // Same MIME-only check as in the discount controller: the upload is accepted
                    // only when the reported content type is literally one of these strings.
                    if (!validFileTypes.Contains(file.ContentType) && !validFileTypes.Contains(System.IO.Path.GetExtension(file.FileName).TrimStart('.').ToLower()))
                    {
                        // Controla que el archivo cargado tenga el formato correcto
                        return Json(new { success = false, response = "El formato del archivo no es válido." }, JsonRequestBehavior.DenyGet);
                    }

                    // Sí el archivo cumple con las caracteristicas de la validación
                    // Se envía un objeto tipo archivo a la función para procesarlo a través del framework.
                    JsonResponse response = await _sellers_Framework.BulkLoadAsync(file);

                    // Sí el archivo fué cargado correctamente y sin errores les indica la cantidad de registros ingresados en base a la función BulkLoadAsync
                    if (response.Success)
                        return Json(new { success = response.Success, response = response.Message }, JsonRequestBehavior.DenyGet);
                    else
                        return Json(new { success = response.Success, response = response.Message }, JsonRequestBehavior.DenyGet);
                }
                // Reached for a missing or empty upload.
                return Json(new { success = false, response = "No se ha seleccionado ningún archivo." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // En caso de algún error muestra el mensaje de este
                return Json(new { success = false, response = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        // GET: /Sellers/Create
        public ActionResult Create()
        {
            return PartialView("_Create");
        }

        // POST: Sellers/Create 
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(Seller_ViewModel viewModel)
        {
            // The catch returns the exception text without logging it, so the cause of a failed
            // create is visible only in the client response.
            try
            {
                if (ModelState.IsValid)
                {
                    Seller seller = new Seller();

                    // Fills every editable field of the new seller from the form before it is sent
                    // to the framework.
                    viewModelSellerCreateUpdate(seller, viewModel);

                    await _sellers_Framework.Create(seller);

                    // The JsonRequestBehavior value is serialized as a field of the anonymous
                    // object and does not change the GET policy of the result.
                    return Json(new { success = true, responseText = "¡El vendedor ha sido creado correctamente!" , JsonRequestBehavior.AllowGet });
                }
                return Json(new { success = false, responseText = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, responseText = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }


        // GET: Sellers/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }
        // GET: Sellers/Edit/5
        public async Task<ActionResult> Edit(int id)
        {
            Seller seller = await _sellers_Framework.Details(id);

            // A missing seller yields JSON rather than the partial view; the caller has to handle
            // both response types.
            if (seller == null)
            {
                return Json(new { success = false, responseText = "El contenido no está disponible."  }, JsonRequestBehavior.AllowGet);
            }

            return PartialView("_Edit", viewModelSeller(seller));
        }

        ///  POST: Sellers/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(Seller_ViewModel viewModel)
        {
            try
            {
                //  Sí todos los datos ingresados en el formulario son válidos
                if (ModelState.IsValid)
                {
                    // The stored seller is loaded first so the id and system fields survive the
                    // edit; only the form fields are overwritten below.
                    Seller seller = await _sellers_Framework.Details(viewModel.Seller_Id);

                    // A seller id that no longer exists makes this line throw, and the catch turns
                    // it into a failure reply.
                    viewModelSellerCreateUpdate(seller, viewModel);

                    await _sellers_Framework.Edit(seller);
                    return Json(new { success = true, responseText = "¡El vendedor ha sido actualizado!" , JsonRequestBehavior.AllowGet });
                }
                return Json(new { success = false, responseText = "Asegúrese de completar los datos." , JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, responseText = ex.Message , JsonRequestBehavior.DenyGet });
            }
        }

        // GET: Sellers/Delete/5
        public ActionResult Delete()
        {
            return View();
        }

        // POST: Sellers/Delete/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(Seller_ViewModel viewModel)
        {
            return View();
        }

        /// Convertimos el objeto usado en la DB a nuestro objeto del ViewModel <summary>
        /// Asignación de la información a vista del vendedor.
        /// </summary>
        /// <param name="seller">Modelo del vendedor</param>
        /// <returns>Retorna la información a la vista del lado del front-end</returns>
        private Seller_ViewModel viewModelSeller(Seller seller)
        {
            // Register and LastUpdate come from the stored system fields and are shown read-only;
            // SystemFields must be populated or this mapping throws.
            Seller_ViewModel viewModel = new Seller_ViewModel
            {
                Seller_Id = seller.Id,
                Name = seller.Name,
                LastName = seller.LastName,
                Email = seller.Email,
                BirthDay = seller.BirthDay,
                Phone = seller.Phone,
                MobilePhone = seller.MobilePhone,
                Address = seller.Address,
                Address2 = seller.Address2,
                City = seller.City,
                State_Province = seller.State_Province,
                PostalCode = seller.PostalCode,
                Country_Region = seller.Country_Region,
                Register = seller.SystemFields.CreationDate,
                LastUpdate = seller.SystemFields.ModificationDate,
                Enable = seller.Enable
            };
            return viewModel;
        }

        /// Convertimos el objeto viewModel a nuestro objeto del modelo para actualizar el sistema <summary>
        /// Asignación de la información al Modelo del vendedor.
        /// </summary>
        /// <param name="seller">Modelo del vendedor</param>
        /// <param name="viewModel">ViewModel del vendedor</param>
        private void viewModelSellerCreateUpdate(Seller seller, Seller_ViewModel viewModel)
        {
            // Every editable seller field is overwritten, including with null or empty values from
            // the form, so a field missing from the posted form clears the stored value.
            seller.Name = viewModel.Name;
            seller.LastName = viewModel.LastName;
            seller.Email = viewModel.Email;
            seller.BirthDay = viewModel.BirthDay;
            seller.Phone = viewModel.Phone;
            seller.MobilePhone = viewModel.MobilePhone;
            seller.Address = viewModel.Address;
            seller.Address2 = viewModel.Address2;
            seller.City = viewModel.City;
            seller.State_Province = viewModel.State_Province;
            seller.PostalCode = viewModel.PostalCode;
            seller.Country_Region = viewModel.Country_Region;
            seller.Enable = viewModel.Enable;
        }
    }
}
