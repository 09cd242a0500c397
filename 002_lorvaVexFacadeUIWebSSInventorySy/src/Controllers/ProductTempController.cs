/*
 * Manages temporary product records for purchase order details marked as new products. One action
 * saves a temporary product from a form. Two others resolve such a detail, either by pairing it
 * with an existing product or by turning its temporary product into a real product with a
 * warehouse row. Every POST action answers with a JSON object carrying a success flag and a
 * message, and any exception is logged to a text file and returned as a failure JSON instead of
 * being rethrown. The matching actions all apply the same gate: the detail must exist, have
 * IsNewProduct set, have ProductIsMatched clear and carry a ProductTemp, so once a detail is
 * matched, later calls get the "not available" answer.
 */
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using GS1Mx.Framework.Generic;
using System;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    [ActionAuthorize]
    public class ProductTempController : Controller
    {
        #region Attributes
            private readonly Logger _Logger;
            private readonly Supplier_Framework _supplierFramework;
            private readonly Category_Framework _categoryFramework;
            private readonly Products_Framework _productsFramework;
            private readonly ProductTemp_Framework _productTempFramework; 
            private readonly ProductWarehouse_Framework _productWarehouse;
            private readonly Manufacturer_Framework _manufacturerFramework;
            private readonly PurchaseOrderDetails_Framework _purchaseOrderDetails;
        #endregion 

        /// <summary>
        /// Creates every framework object and the logger directly, with no injection, so each
        /// controller instance gets its own set.
        /// </summary>
        public ProductTempController()
        {
            _categoryFramework = new Category_Framework();
            _supplierFramework = new Supplier_Framework();
            _productsFramework = new Products_Framework();
            _productTempFramework = new ProductTemp_Framework();
            _productWarehouse = new ProductWarehouse_Framework();
            _manufacturerFramework = new Manufacturer_Framework();
            _purchaseOrderDetails = new PurchaseOrderDetails_Framework();
            // The log path is resolved under the application root once, when the controller is
            // constructed, and every catch block in this controller writes to that same file.
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));
        }
        // [VSTS:Epic vNext:Feature Excepciones - Obsolete Product - Crear nuevo producto]
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }
        // [VSTS:Epic vNext:Feature Excepciones - Obsolete Product - Crear nuevo producto]
        [ActionAuthorize]
        public async Task<ActionResult> CreateProductTemp()
        {
            // Fills three dropdown lists for the create form, each using Id as the value and Name
            // or Company as the text. The view reads them through the ViewBag keys category,
            // supplier and manufacturer.
            ViewBag.category = new SelectList(await _categoryFramework.ListCategory(), "Id", "Name");
            ViewBag.supplier = new SelectList(await _supplierFramework.ListSuppliers(), "Id", "Company");
            ViewBag.manufacturer = new SelectList(await _manufacturerFramework.ListManufacturers(), "Id", "Name");
            return View("_CreateProductTemp");
        }
        // [VSTS:Epic vNext:Feature Excepciones - Obsolete Product - Crear nuevo producto]
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CreateProductTemp(ProductTemp_ViewModel viewModel)
        {
            try
            {
                // Validation runs before the barcode lookup, so an incomplete form never reaches
                // the lookup and gets the "complete the data" message instead.
                if (ModelState.IsValid)
                {
                    // Check barcode
                    if (_productsFramework.SearchCodebar_Item(viewModel.BarCode, viewModel.Item, viewModel.ProductTemp_Id))
                    {
                        // SearchCodebar_Item receives the barcode, the item and the posted
                        // ProductTemp_Id. A true result stops the action before anything is saved.
                        return Json(new { Success = false, Message = "Este código de barras ya está registrado." }, JsonRequestBehavior.AllowGet);
                    }
                    var product = new ProductTemp();
                    // Copies the editable fields onto the new entity. ProductTemp_Id is not
                    // copied, so the new entity keeps its default Id.
                    viewModelProductsCreatePartial(product, viewModel);
                    await _productTempFramework.Create(product);
                    // Clearing ModelState discards the posted values and errors once the save has
                    // succeeded. The saved entity is then returned in the JSON for the client.
                    ModelState.Clear();
                    return Json(new { Success = true, Message = "¡Su producto ha sido añadido!", product, JsonRequestBehavior.DenyGet });
                }
                return Json(new { Success = false, Message = "Asegúrese de completar los datos." }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ProductTempController : CreateProductTemp => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                // Message, source and stack trace are joined into one log line, and the client
                // only receives the message text.
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }
        // [VSTS:Epic R10.2/Historia - Excepciones - Arrivals - Productos laterales/Task - Diseño match].
        [ActionAuthorize]
        public async Task<ActionResult> MatchProduct(Int32 detailsId)
        {
            // Verificamos entrada
            var details = await _purchaseOrderDetails.Details(detailsId);
            // A missing detail answers with JSON rather than the partial view, so the caller must
            // handle both HTML and JSON responses.
            if (details == null)
                return Json(new { Success = false, Message = "Este producto no puede ser completado." }, JsonRequestBehavior.AllowGet);
            // The gate lets only unmatched new-product details that carry a temporary product
            // reach the match screen.
            if (details.IsNewProduct && !details.ProductIsMatched && details.ProductTemp != null)
            {
                var product = await _productTempFramework.Details(details.ProductTemp.Id);
                // The product dropdown uses Id as the value and Item as the text. It is built from
                // GetList called with 0.
                ViewBag.products = new SelectList(await _productsFramework.GetList(0), "Id", "Item");
                // The detail id goes into the view so it can be posted back, together with the
                // chosen product_Id, to the POST overload.
                ViewBag.PurchaseOrderDetails = details.Id;
                return View("_MatchProduct", viewModelProductTemp(product));
            }
            return Json(new { Success = false, Message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);
        }

        // [VSTS:Epic R10.2/Historia - Excepciones - Arrivals - Productos laterales/Task - Implementar modal para Match Arrivals_Match with Product].
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> MatchProduct(Int32 detailsId, Int32 product_Id)
        {
            try
            {
                // Verificamos entrada
                if (ModelState.IsValid)
                {
                    // The detail is read again and the gate is checked again on POST. A detail
                    // matched after the form was shown is therefore refused here.
                    var details = await _purchaseOrderDetails.Details(detailsId);
                    if (details == null)
                        return Json(new { Success = false, Message = "Este producto no puede ser completado." }, JsonRequestBehavior.AllowGet);
                    if (details.IsNewProduct && !details.ProductIsMatched && details.ProductTemp != null)
                    {
                        // Verificamos si el producto existe
                        var product = await _productsFramework.Details(product_Id);
                        // An unknown product_Id gives the same "not available" message as a failed
                        // gate, so the two cases cannot be told apart from the response.
                        if (product != null)
                        {
                            // Only the Id is set on the product reference. This stub, together
                            // with the flipped flag, is what EditFormMatch receives for the
                            // detail.
                            details.Product = new Product() { Id = product.Id };
                            details.ProductIsMatched = true;
                            await _purchaseOrderDetails.EditFormMatch(details);
                            return Json(new { Success = true, Message = "El producto ha sido emparejado correctamente.", JsonRequestBehavior.DenyGet });
                        }
                        return Json(new { Success = false, Message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);

                    }
                    return Json(new { Success = false, Message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);

                }
                // For the int parameters, ModelState is invalid when binding fails, for example
                // when product_Id is missing or not numeric.
                return Json(new { Success = false, Message = "La información introducida no es correcta." }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                // Logs with the same layout as the other catch blocks, tagged with this action's
                // name.
                _Logger.LogTexto("ProductTempController : MatchProduct => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }

        // [VSTS:Historia de Usuario - Excepciones - Arrivals - Productos laterales/Task - Nueva excepción para emparejar el detalle do Orden, generando un producto nuevo]
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> CreateNew(Int32 detailsId)
        {
            try
            {
                // Verificamos entrada
                var details = await _purchaseOrderDetails.Details(detailsId);
                if (details == null)
                    return Json(new { Success = false, Message = "Este producto no puede ser completado." }, JsonRequestBehavior.AllowGet);
                if (details.IsNewProduct && !details.ProductIsMatched && details.ProductTemp != null)
                {
                    // Unlike the POST MatchProduct, this action checks the gate before ModelState,
                    // so a failed gate answers "not available" even when binding failed.
                    if (ModelState.IsValid)
                    {
                        // Check barcode
                        if (_productsFramework.SearchCodebar_Item(details.ProductTemp.BarCode, details.ProductTemp.Item, details.ProductTemp.Id))
                        {
                            // The duplicate check uses the temporary product's own barcode, item
                            // and Id.
                            return Json(new { success = false, message = "Este código de barras ya está registrado.", JsonRequestBehavior.AllowGet });
                        }
                        // The new product takes Item, BarCode, Category_Id and Manufacturer_Id
                        // from the temporary product, but not Description or Notes. It is enabled,
                        // both stock thresholds are set to zero, and Prefix and ProductConditions
                        // are set to Id 0.
                        var product = new Product()
                        {
                            Item = details.ProductTemp.Item,
                            BarCode = details.ProductTemp.BarCode,
                            LowBalance = 0,
                            TargetStockLevel = 0,
                            Enable = true,
                            Prefix = new Prefix() { Id = 0 },
                            ProductConditions = new ProductConditions() { Id = 0 },
                            Category = new Category() { Id = details.ProductTemp.Category_Id },
                            Manufacturer = new Manufacturer() { Id = details.ProductTemp.Manufacturer_Id },
                        };
                        // The next steps read product.Id after this call, so they depend on Create
                        // having set the Id on this same object.
                        await _productsFramework.Create(product);
                        // Links the new product to warehouse Id 1 as its default warehouse with
                        // zero quantity. A null SubLocation is stored as an empty string.
                        var productWarehouse = new ProductWarehouse()
                        {
                            Qty = 0,
                            SubLocation = details.ProductTemp.SubLocation ?? "",
                            IsInWarehouse = true,
                            IsDefaultWarehouse = true,
                            Product = new Product() { Id = product.Id },
                            Warehouse = new Warehouse() { Id = 1 }
                        };
                        // Steps run in a fixed order: the product first, then its warehouse row,
                        // then the detail update. Each step needs the product Id made by the
                        // first.
                        await _productWarehouse.Create(productWarehouse);
                        details.Product = new Product() { Id = product.Id };
                        details.ProductIsMatched = true;
                        await _purchaseOrderDetails.EditFormMatch(details);
                        // The detail now points at the new product and is flagged as matched, so
                        // the gate rejects any repeat call for the same detail.
                        return Json(new { success = true, message = "El producto ha sido emparejado correctamente." }, JsonRequestBehavior.DenyGet);
                    }
                    return Json(new { Success = false, Message = "La información introducida no es correcta." }, JsonRequestBehavior.AllowGet);
                }
                return Json(new { Success = false, Message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("ProductTempController : CreateNew => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { success = false, message = ex.Message, JsonRequestBehavior.AllowGet });
            }
        }

        #region Methods
            // [VSTS:Epic R10.2/Historia - Excepciones - Arrivals - Productos laterales/Task - Diseño match].
            private ProductTemp_ViewModel viewModelProductTemp(ProductTemp productTemp)
            {
                // Maps a stored temporary product to the view model used by the match screen. The
                // entity Id is carried in ProductTemp_Id.
                var viewModelProduct = new ProductTemp_ViewModel()
                {
                    ProductTemp_Id = productTemp.Id,
                    Item = productTemp.Item,
                    BarCode = productTemp.BarCode,
                    Description = productTemp.Description,
                    Notes = productTemp.Notes,
                    SubLocation = productTemp.SubLocation,
                    Category_Id = productTemp.Category_Id,
                    Manufacturer_Id = productTemp.Manufacturer_Id
                };
                return viewModelProduct;
            }
            // [VSTS:Epic R10.2/Historia - Excepciones - Arrivals - Productos laterales/Task - Diseño match].
            private void viewModelProductsCreatePartial(ProductTemp product, ProductTemp_ViewModel viewModel)
            {
                // Mirrors viewModelProductTemp in reverse, field for field, except that the Id is
                // never written back to the entity.
                product.Item = viewModel.Item;
                product.BarCode = viewModel.BarCode;
                product.Description = viewModel.Description;
                product.Notes = viewModel.Notes;
                product.SubLocation = viewModel.SubLocation;
                product.Category_Id = viewModel.Category_Id;
                product.Manufacturer_Id = viewModel.Manufacturer_Id;
            }
        #endregion
    }
}
