namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Hosting;
    using System.Web.Mvc;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using DataTables.AspNet.Core;
    using DataTables.AspNet.Mvc5;
    using GS1Mx.Framework.Generic;
    using lorvaVex.Facade.UI.Web.SS.Models.Models;
    using lorvaVex.Facade.UI.Web.SS.Models.Generic;
    using lorvaVex.Facade.UI.Web.SS.Framework;
    using lorvaVex.Facade.UI.Web.SS.Framework.Util;
    using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
    using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;

    /// <summary>
    ///     Controlador del tipo de Descuentos
    /// </summary>
    public class ProductDiscountController : Controller
    {
        /// <summary>
        /// A new framework, sorter and logger are created per controller instance, which MVC builds
        /// once per request, so none of these fields hold state across requests.
        /// </summary>
        private readonly ProductDiscount_Framework _productdiscount;
        private readonly SortDataTable _sortDataTable;
        private readonly Logger _Logger;
        
        public ProductDiscountController()
        {
            _productdiscount = new ProductDiscount_Framework();
            _sortDataTable = new SortDataTable();
            // The log path is resolved against the application root on every construction, so
            // every request shares the same Logs/Log.txt file.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }
        /// <summary>
        /// Invoca la funcion del framework que consulta la información para mostrarse en los datatables, posterior a esto se realiza 
        /// el filtrado de información, ordenamiento y paginación para finalmente regresar la información a la vista para mostrarse.
        /// </summary>
        /// <param name="request">petición hecha a la base de datos con los parametros de filtrado, ordenamiento y paginación</param>
        /// <returns>JsonResult data</returns>
        public async Task<JsonResult> GetDataTable(IDataTablesRequest request)
        {
            // Invoca el framework ProductDiscount_Framework, para consultar el tipo de Descuento
            IEnumerable<Basic_DataTable> data = await _productdiscount.GetListProductDiscountDataTable();

            // Filtra el dataset en base a los parametros solicitados en la busqueda en el datatable, cuando se escibe en el input de busqueda 
            IEnumerable<Basic_DataTable> filteredData = data.Where(_item =>
                    (_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    _item.Register.ToString().ToLower().Contains(request.Search.Value.ToLower()) ||
                    _item.LastUpdate.ToString().ToLower().Contains(request.Search.Value.ToLower()) ||
                    _item.Enable.ToString().ToLower().Contains(request.Search.Value.ToLower())
            );

            // Ordena la respuesta filtrada segun la peticion solicitada
            IEnumerable<Basic_DataTable> dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);

            // Realiza la paginación en base al limite solicitado y permite saltar indices con el start de la peticion como Startindex
            IEnumerable<Basic_DataTable> dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // Arma la respuesta de la petición trasnfiriendo los parametros de paginación y 
            // datos para llenar el datatable en base a la table_items
            DataTablesResponse response = DataTablesResponse.Create(request, 
                                                                    data.Count(), 
                                                                    filteredData.Count(),
                                                                    dataPage);

            // Retorna la respuesta del servidor con los datos
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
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
            // Any exception thrown while reading or storing the upload is caught below and its
            // message is returned to the client as the response text; nothing from BulkLoad is
            // written to the log.
            try
            {
                // Comprueba que el archivo no esté vacío
                if (file != null && file.ContentLength > 0)
                {
                    // Establece los tipos de archivos que puede recibir
                    string[] validFileTypes = new[] { "csv", "xlsx", "xls", "application/vnd.ms-excel", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" };

                    // The MIME types are matched to the type the browser reported and the bare
                    // extensions to the file's own, so a .csv sent as "text/csv" is taken.
                    if (!validFileTypes.Contains(file.ContentType) && !validFileTypes.Contains(System.IO.Path.GetExtension(file.FileName).TrimStart('.').ToLower()))
                    {
                        // Controla que el archivo cargado tenga el formato correcto
                        return Json(new { success = false, response = "El formato del archivo no es válido." }, JsonRequestBehavior.DenyGet);
                    }

                    // Sí el archivo cumple con las caracteristicas de la validación
                    // Se envía un objeto tipo archivo a la función para procesarlo a través del framework.
                    JsonResponse response = await _productdiscount.BulkLoadAsync(file);

                    // Sí el archivo fué cargado correctamente y sin errores les indica la cantidad de registros ingresados en base a la función BulkLoadAsync
                    if (response.Success)
                        return Json(new { success = response.Success, response = response.Message }, JsonRequestBehavior.DenyGet);
                    else
                        return Json(new { success = response.Success, response = response.Message }, JsonRequestBehavior.DenyGet);
                }
                // Reached when no file was posted or the posted file has zero length.
                return Json(new { success = false, response = "No se ha seleccionado ningún archivo." }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // En caso de algún error muestra el mensaje de este
                return Json(new { success = false, response = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }
        // GET: /ProductDiscount/Create <summary>
        /// Cargar la vista parcial para la creacion del tipo de Descuentos
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult Create()
        {
            return PartialView("_Create");
        }

        // POST: ProductDiscount/Create <summary>
        /// Post a la base de datos la información de la forma para agregar el tipo de Descuentos
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns>ActionResult</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Create(ProductDiscount_ViewModel viewModel)
        {
            // Failures from the framework are logged with source and stack trace and only the
            // message is sent back, so the pop-up form always receives a JSON object with success
            // and responseText.
            try
            {
                // When validation fails nothing is created and the form is told to complete the
                // data.
                if (ModelState.IsValid)
                {
                    //Instancia el tipo de Descuento para asignar los valores.
                    ProductDiscount productDiscount = new ProductDiscount();

                    // Asigna los valores del viewmodel al modelo de tipos de Descuentos
                    viewModelProductDiscountCreateUpdate(productDiscount, viewModel);

                    // Envia el modelo tipo componente para registrarlo en el framework y base de datos.
                    await _productdiscount.Create(productDiscount);

                    // JsonRequestBehavior inside the anonymous object becomes a serialized
                    // property, not the GET policy; Json(object) keeps its default that refuses
                    // GET, which is harmless here because this action accepts only POST.
                    return Json(new { success = true, responseText = "El tipo de Descuento ha sido Agregado", JsonRequestBehavior.AllowGet });
                }
                return Json(new { success = false, responseText = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });    
            }
            catch (Exception ex)
            {
                // The log prefix names a different controller, so search the log for that text
                // when tracing failures of this action.
                _Logger.LogTexto("BoxContitionsController : Create => " + ex.Message + " : " + ex.Source + " : "+ ex.StackTrace);
                return Json(new { success = false, responseText = ex.Message, JsonRequestBehavior.DenyGet });
            }
        }

        /// GET: ProductDiscount
        public ActionResult Index()
        {
            return View();
        }

        /// GET: ProductDiscount/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }


        // GET: ProductDiscount/Edit/5 <summary>
        /// Muestra la información del tipo de Descuentos segun el id seleccionado en la vista parcial.
        /// </summary>
        /// <param name="id">Soporta el parametro id de tipo entero para identificar el contenido segun su clase.</param>
        /// <returns>ActionResult</returns>
        public async Task<ActionResult> Edit(int id)
        {
            ProductDiscount productDiscount = await _productdiscount.Details(id);

            // A missing id answers with JSON instead of the partial view, so the client must check
            // which kind of response came back before inserting it into the modal.
            if (productDiscount == null) return Json(new { success = false, responseText = "El contenido no está disponible."  }, JsonRequestBehavior.AllowGet);

            // The view model carries the creation and modification dates for display only; they
            // are not copied back when the form is posted.
            return PartialView("_Edit", viewModelProductDiscount(productDiscount));
        }

        // POST: ProductDiscount/Edit/5 <summary>
        /// Post a la base de datos la información del formulario para editar el tipo de Descuento
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns>ActionResult</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(ProductDiscount_ViewModel viewModel)
        {
            try
            {
                //  Sí todos los datos ingresados en el formulario son válidos
                if (ModelState.IsValid)
                {
                    // The stored record is reloaded by id and only the editable fields are
                    // overwritten, so audit fields and anything not on the form keep their stored
                    // values.
                    ProductDiscount productDiscount = await _productdiscount.Details(viewModel.ProductDiscount_Id);

                    // Asigna los valores del viewmodel al modelo del tipo de Descuentos
                    viewModelProductDiscountCreateUpdate(productDiscount, viewModel); 
                    
                    // If Details returned null the mapping above throws and the catch returns the
                    // exception message.
                    await _productdiscount.Edit(productDiscount);
                    return Json(new { success = true, responseText = "¡El tipo de Descuento ha sido editado correctamente!" , JsonRequestBehavior.AllowGet });
                }
                return Json(new { success = false, responseText = "Asegúrese de completar los datos." , JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // Same log format as Create; the prefix again names a different controller.
                _Logger.LogTexto("BoxConditionsController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, responseText = ex.Message , JsonRequestBehavior.DenyGet });
            }
        }

        // GET: ProductDiscount/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: ProductDiscount/Delete/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(ProductDiscount_ViewModel viewModel)
        {
            return View();
        }

        /// Convertimos el objeto usado en la DB a nuestro objeto del ViewModel <summary>
        /// Asignación de la información a vista del tipo de Descuentos.
        /// </summary>
        /// <param name="productDiscount">Modelo del tipo de Descuentos</param>
        /// <returns>Retorna la información a la vista del lado del front-end</returns>
        private ProductDiscount_ViewModel viewModelProductDiscount(ProductDiscount productDiscount)
        {
            ProductDiscount_ViewModel viewModel = new ProductDiscount_ViewModel
            {
                ProductDiscount_Id = productDiscount.Id,
                Name = productDiscount.Name,
                Description = productDiscount.Description,
                Register = productDiscount.SystemFields.CreationDate,
                LastUpdate = productDiscount.SystemFields.ModificationDate,
                Enable = productDiscount.Enable
            };
            return viewModel;
        }

        /// Convertimos el objeto viewModel a nuestro objeto del modelo para actualizar el sistema <summary>
        /// Asignación de la información a la vista del tipo de Descuentos.
        /// </summary>
        /// <param name="productDiscount">Modelo del tipo de Descuentos</param>
        /// <param name="viewModel">ViewModel del tipo de Descuentos</param>
        private void viewModelProductDiscountCreateUpdate(ProductDiscount productDiscount, ProductDiscount_ViewModel viewModel)
        {
            // Only Name, Description and Enable are copied; the Id and system dates stay as
            // loaded, or unset for a new record so the framework can assign them.
            productDiscount.Name = viewModel.Name;
            productDiscount.Description = viewModel.Description;
            productDiscount.Enable = viewModel.Enable;
        }
    }
}
