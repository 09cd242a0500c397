/*
 * Serves the VelvoNo product screens: a searchable, sorted, paged grid of product totals per
 * prefix, barcode images and multi-page PDF labels sent back as base64 inside JSON, serial lookups
 * that decide whether a scanned copier may join an entry, shipping or transfer, and product
 * editing with location and image updates. Every action works through the framework objects the
 * constructor creates and holds in readonly fields; nothing else is shared between requests.
 * PrintLabel depends on CreatePDFFromHtml, SearchProductBySerie builds its rows with
 * viewModelTransferDetails, and the two Edit actions go through viewModelProducts and
 * viewModelProductsUpdate.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    [ActionAuthorize]
    public class LZProductsController : Controller
    {
        /// <summary>
        /// Writes to Logs/Log.txt under the site root. It is used in the catch blocks of
        /// CreatePDFFromHtml, Edit (POST), ProductDetails, ShowProductInfo and UpdateProductImage.
        /// GetListProducts, GenerateBarcode and SearchProductBySerie have no catch, so their
        /// exceptions leave the action.
        /// </summary>
        readonly Logger _Logger;

        private readonly SaveImages _saveImages;
        private readonly SortDataTable _sortDataTable;
        private readonly Products_Framework _productsFramework;
        private readonly ProductWarehouse_Framework _productWarehouse;
        private readonly Prefix_Framework _prefixFramework;
        private readonly ProductConditions_Framework _productConditionsFramework;

        /// <summary>
        /// Read from appSettings while the controller is built, and used by viewModelProducts for
        /// products without UrlImage. The key must exist: a missing key gives null, ToString
        /// throws, and the controller cannot be created.
        /// </summary>
        private readonly string DefaultProductImage = ConfigurationManager.AppSettings["DefaultProductImage"].ToString();

        /// <summary>
        /// Each collaborator is built with no arguments, so every controller instance gets its own
        /// set. MapPath resolves the log file relative to the application root.
        /// </summary>
        public LZProductsController()
        {
            _Logger = new Logger(HostingEnvironment.MapPath("~/Logs/Log.txt"));

            _saveImages = new SaveImages();
            _productsFramework = new Products_Framework();
            _prefixFramework = new Prefix_Framework();
            _sortDataTable = new SortDataTable();
            _productWarehouse = new ProductWarehouse_Framework();
            _productConditionsFramework = new ProductConditions_Framework();
        }

        //[GET] /LZProducts/GetListProducts
        [ActionAuthorize]
        public async Task<JsonResult> GetListProducts(IDataTablesRequest request)
        {
            // Loads all prefix totals and then filters, sorts and pages them in memory. Each row
            // carries the Name, Description and Total used by the search below.
            var data = await _prefixFramework.TotalProductsByPrefix();

            // Case-insensitive substring search over Name and Description; a null field counts as
            // empty. Total is matched on its text, so the search "12" also matches a total of 112.
            // An empty search value matches every row, because Contains("") is true. filteredData
            // is a lazy query and is evaluated again by the sort and by each Count.
            var filteredData = data.Where(_item =>
                (_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.Total.ToString().Contains(request.Search.Value.ToLower()));

            // Sorting follows the column order sent by DataTables, and only then is the page cut.
            // For example, Start 20 and Length 10 return sorted rows 21 to 30.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The unfiltered count and the filtered count both go back, so the grid can show how
            // many rows the search left out of the full list.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        //[GET] /LZProducts/PrintLabel?barcode={barcode}
        [ActionAuthorize]
        public async Task<JsonResult> PrintLabel(string barcode)
        {
            // CreatePDFFromHtml logs its own failures and returns null.
            // Convert.ToBase64String(null) then throws ArgumentNullException, and this catch turns
            // that into IsValid false with the exception message.
            try
            {
                var bytes = await CreatePDFFromHtml(barcode);

                // The PDF is not streamed as a file. Its bytes travel base64-encoded in the
                // PdfBase64 field of the JSON, and the client must decode them.
                var base64 = Convert.ToBase64String(bytes);
                var pdfBase64 = base64;

                Response.AppendHeader("content-disposition", "inline; filename=PrintLabel.pdf");

                return Json(new { IsValid = true, PdfBase64 = pdfBase64 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { IsValid = false, message = ex.Message }, JsonRequestBehavior.AllowGet);

            }
        }

        //[GET] /LZProducts/GenerateBarcode?barcode={string}
        [ActionAuthorize]
        public async Task<JsonResult> GenerateBarcode(string barcode)
        {
            // The barcode comes back as a System.Drawing image and is encoded as JPEG. The field
            // is named PdfBase64 here, but it holds JPEG bytes, not a PDF.
            var imgBarcode = await _productsFramework.GenerateBarcodeImage(barcode);

            string base64String = string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                imgBarcode.Save(ms, ImageFormat.Jpeg);
                byte[] imageBytes = ms.ToArray();
                base64String = Convert.ToBase64String(imageBytes);
            }

            return Json(new { PdfBase64 = base64String }, JsonRequestBehavior.AllowGet);
        }

        #region Move Products

        /// <summary>
        /// These numbers are compared against Item1 of the tuple that FindSearialInOrderDetails
        /// returns, so they must match the codes it produces. Error_OrderTypeNotValid (3) and
        /// FoundInEntryOrder (5) have no case in SearchProductBySerie and end at its return null.
        /// </summary>
        private enum ReturnTypeWhenSearchingSerialNumber
        {
            Error_NotFoundSerial = 1,
            Error_SerialAlreadyExist = 2,
            Error_OrderTypeNotValid = 3,
            NotFoundInOrderDetails = 4,
            FoundInEntryOrder = 5,
            FoundInShippingOrder = 6,
            FoundInTransferOrder = 7,
            FoundSerialDeleted = 8,
        }

        //[GET] /LZProducts/SearchProductBySerie/{0}
        [ActionAuthorize]
        public async Task<JsonResult> SearchProductBySerie(string barcode, bool IsEntry, int orderType, int fromWarehouse = 0)
        {
            // Item1 is the result code from the enum above, Item2 a message for the user, and
            // Item3 the product found for the serial.
            Tuple<int, string, Models.Models.Product> enumTypeWhenSearchingSerie = null;

            //Buscar la serie en entradas o envios si se quiere crear un traspaso
            switch (orderType)
            {
                // Only order types 3, 4 and 5 assign the tuple. Any other orderType leaves it
                // null, and reading Item1 below then throws a NullReferenceException, which is not
                // caught in this action.
                case (int)OrderDetailsType.EntryCopier:
                    // The source warehouse only matters for a transfer, so the other two pass 0.
                    enumTypeWhenSearchingSerie = await _productsFramework.FindSearialInOrderDetails(barcode, (int)OrderDetailsType.EntryCopier, 0);
                    break;

                case (int)OrderDetailsType.ShippingCopiers:
                    enumTypeWhenSearchingSerie = await _productsFramework.FindSearialInOrderDetails(barcode, (int)OrderDetailsType.ShippingCopiers, 0);
                    break;

                case (int)OrderDetailsType.Transfer:
                    enumTypeWhenSearchingSerie = await _productsFramework.FindSearialInOrderDetails(barcode, (int)OrderDetailsType.Transfer, fromWarehouse);
                    break;
            }

            //Validar el retorno de los datos
            switch (enumTypeWhenSearchingSerie.Item1)
            {
                //La serie ya existe
                case (int)ReturnTypeWhenSearchingSerialNumber.Error_SerialAlreadyExist:
                    // An existing serial is answered with IsValid true and only the lookup's
                    // message, without product details.
                    return Json(new { IsValid = true, IsEntry = IsEntry, Message = enumTypeWhenSearchingSerie.Item2 }, JsonRequestBehavior.AllowGet);

                //Se encontro en los envios
                case (int)ReturnTypeWhenSearchingSerialNumber.FoundInShippingOrder:
                    // A serial already on a shipping order is rejected, and the lookup's message
                    // is passed on to the client.
                    return Json(new { IsValid = false, IsEntry = IsEntry, Message = enumTypeWhenSearchingSerie.Item2 }, JsonRequestBehavior.AllowGet);

                //Se encontro en los traspaso
                case (int)ReturnTypeWhenSearchingSerialNumber.FoundInTransferOrder:
                    // Transfers are rejected the same way as shipping orders, with the lookup's
                    // message.
                    return Json(new { IsValid = false, IsEntry = IsEntry, Message = enumTypeWhenSearchingSerie.Item2 }, JsonRequestBehavior.AllowGet);

                //Se encontró en las copiadoras físicas
                case (int)ReturnTypeWhenSearchingSerialNumber.NotFoundInOrderDetails:
                    // A serial that is not tied to any order detail is accepted only if the
                    // VelvoNo stock holds at least 1 unit for that product.
                    var validateStock = await _productsFramework.ValidateStockVelvoNo(enumTypeWhenSearchingSerie.Item3.Id, 1);
                    // On success, the product is turned into one transfer-detail row with Qty 1,
                    // ready for the client to add to its list.
                    if (validateStock) return Json(new { IsValid = true, IsEntry = IsEntry, viewModelTransferDetail = viewModelTransferDetails(enumTypeWhenSearchingSerie.Item3) }, JsonRequestBehavior.AllowGet);
                    else return Json(new { IsValid = false, IsEntry = IsEntry, Message = "Stock por debajo de la cantidad." }, JsonRequestBehavior.AllowGet);

                //Serie no encontrada
                case (int)ReturnTypeWhenSearchingSerialNumber.Error_NotFoundSerial:
                    // For an entry, the reply carries only IsValid false and no Message. For
                    // shipping and transfer, the lookup's message is passed on.
                    if (orderType == (int)OrderDetailsType.EntryCopier) return Json(new { IsValid = false, IsEntry = IsEntry }, JsonRequestBehavior.AllowGet);
                    return Json(new { IsValid = false, IsEntry = IsEntry, Message = enumTypeWhenSearchingSerie.Item2 }, JsonRequestBehavior.AllowGet);

                //Para cuando existe pero fue eliminado (solo pueden entrar a las copiadoras físicas, no a las unidades de recogida ni a entradas, ni a traspasos
                case (int)ReturnTypeWhenSearchingSerialNumber.FoundSerialDeleted:
                    // IsEntry is forced to false here, whatever the request sent, and the
                    // product's row is returned for use.
                    return Json(new { IsValid = true, IsEntry = false, viewModelTransferDetail = viewModelTransferDetails(enumTypeWhenSearchingSerie.Item3) }, JsonRequestBehavior.AllowGet);
            }

            // Reached only for result codes that have no case above, such as 3 or 5. The action
            // then returns null instead of JSON.
            return null;
        }
        #endregion

        //[GET] /LZProducts/CreatePDFFromHtml/{0}
        [ActionAuthorize]
        public async Task<byte[]> CreatePDFFromHtml(string barcode)
        {
            // Any failure here, whether in the lookup, the images or the PDF writing, is logged
            // and turned into a null result. Callers must check for null.
            try
            {
                byte[] bytes;

                using (var memoryStream = new MemoryStream())
                {
                    //Get Product By Barcode
                    var product = await _productsFramework.SearchByBarcode(barcode);

                    //Generate barcode
                    var imageBase64 = await _productsFramework.GenerateBarcodeImage(barcode);

                    //iTextSharp image logo
                    var ImageLogo = HostingEnvironment.MapPath("~/Content/images/IST_original.png");
                    // The logo is loaded from the site's content folder and fixed at 140 by 80
                    // points. The same instance is reused on every page.
                    var _imageLogo = Image.GetInstance(ImageLogo);
                    _imageLogo.ScaleAbsolute(140f, 80f);

                    //iTextSharp image barcode
                    Image image;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        imageBase64.Save(ms, ImageFormat.Jpeg);
                        // The base64 round trip gives back the same JPEG bytes. The step that
                        // matters is Image.GetInstance, which turns those bytes into an iTextSharp
                        // image.
                        var imageBytes = Convert.FromBase64String(Convert.ToBase64String(ms.ToArray()));

                        image = Image.GetInstance(imageBytes);
                    }

                    // At 390 by 140 points, the barcode stays inside the 500-point page width.
                    image.ScaleAbsolute(390f, 140f);

                    //Create PDF dimension
                    var document = new Document(new Rectangle(500f, 660f), 0, 0, 40, 40);
                    // The writer sends the PDF into memoryStream. The document must be opened
                    // before content is added and closed before the bytes are read at the end.
                    var writer = PdfWriter.GetInstance(document, memoryStream);

                    document.AddAuthor("VelvoNo");
                    document.AddTitle("VelvoNo - Print Label");

                    document.Open();

                    // Runs ProductPart.Count() + 1 times: one page for the product and one for
                    // each part. Two parts give 3 pages. Every page prints the same product
                    // details; only the page counter changes.
                    for (int i = 1; i <= product.ProductPart.Count() + 1; i++)
                    {
                        document.NewPage();

                        //create a glue using a vertical position mark in iTextSharp.text namespace
                        //by adding this to a paragraph created with a chunk, we can right align the text
                        Chunk glue = new Chunk(new VerticalPositionMark());

                        //create a string of text to add to our paragraph
                        BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                        // Helvetica with CP1252 and embedding off. The fonts are rebuilt on each
                        // pass of the loop.
                        var font = new Font(bf, 14, Font.NORMAL);
                        var detailsFont = new Font(bf, 16, Font.NORMAL);
                        var fontBold = new Font(bf, 14, Font.BOLD);

                        #region Firtst row
                        //Create a table definition for the form
                        PdfPTable table = new PdfPTable(3) { HorizontalAlignment = Element.ALIGN_CENTER };

                        // Add a paragraph that includes the logo and the creation date.
                        Paragraph p = new Paragraph();
                        // The logo goes in as an inline chunk. The glue chunk then pushes the page
                        // counter to the right edge of the same line.
                        p.Add(new Chunk(_imageLogo, 0, 0, true));
                        p.Add(new Chunk(glue));
                        // With 0 parts the counter reads "1 of 1". With 2 parts it reads "1 of 3"
                        // through "3 of 3". Both branches give Count + 1, because 0 + 1 is 1.
                        p.Add(new Phrase($"{i} of {(product.ProductPart.Count == 0 ? 1 : product.ProductPart.Count + 1)}", new Font(bf, 18, Font.NORMAL)));

                        //Create a cell that lets us define a border
                        //We assign the paragraph as its content and set the alignment
                        PdfPCell cell = new PdfPCell(p)
                        {
                            Colspan = 3,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            VerticalAlignment = Element.ALIGN_MIDDLE,
                            PaddingLeft = 10,
                            PaddingRight = 10,
                            BorderWidth = 2,
                            BorderWidthBottom = 0,
                            BorderColor = BaseColor.Black
                        };

                        //Add the cell to the table
                        table.AddCell(cell);

                        #endregion

                        #region Second Row

                        //Second Row (Description: Accesories, Meter)
                        PdfPTable tableDescription = new PdfPTable(2);
                        // The inner table spans the whole cell and its own borders are off, so
                        // only the outer cell's frame is drawn.
                        tableDescription.WidthPercentage = 100;
                        tableDescription.DefaultCell.BorderWidth = 0;
                        tableDescription.DefaultCell.HasBorder(0);

                        //Row 1
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            Phrase = new Phrase("", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });
                        // Cells fill the two-column table left to right, so each pair of AddCell
                        // calls forms one row. This is the right half of row 1. The date comes
                        // from the first order detail's entry order and is blank when there is no
                        // detail or no entry order.
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_RIGHT,
                            Phrase = new Phrase($"Fecha de Recibo: {(product.LZOrderDetails.FirstOrDefault()?.LZEntryOrder == null ? "" : product.LZOrderDetails.FirstOrDefault().LZEntryOrder.Date.ToShortDateString())}", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });


                        //Row 2
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            Phrase = new Phrase($"Modelo: {(product.Prefix == null ? "" : product.Prefix.Description)}", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });
                        // This empty right cell leaves the model on a row of its own.
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_RIGHT,
                            Phrase = new Phrase("", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });

                        //Row 3
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            Phrase = new Phrase($"Meter: {product.Meter.ToString()}", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });
                        // The right column of row 3 prints Accesories with no label.
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_RIGHT,
                            Phrase = new Phrase($"{product.Accesories}", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });

                        //Row 4
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            Phrase = new Phrase($"Condiciones {(product.ProductConditions == null ? "" : product.ProductConditions.Name)}", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });
                        // The right column of row 4 prints Accesories again. After it, the single
                        // Accesorios cell and the blank "\n\n" cell make ten cells, so the table
                        // ends with five full rows.
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_RIGHT,
                            Phrase = new Phrase($"{product.Accesories}", detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });

                        //Row 5
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            Phrase = new Phrase("Accesorios: " + product.Accesories, detailsFont),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });

                        //Create extra row
                        tableDescription.AddCell(new PdfPCell
                        {
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            Phrase = new Phrase("\n\n"),
                            BorderColor = BaseColor.White,
                            BorderWidth = 0
                        });

                        //Create a cell that lets us define a border
                        cell = new PdfPCell(new Paragraph(new Phrase("\n\n"))) // \n is important in second and consecutive rows to avoid a NullPointerException
                        {
                            // The side borders of 2 points line up with the 2-point frame of the
                            // logo row above. MinimumHeight keeps this block at a steady height
                            // even when fields are empty.
                            Colspan = 3,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingLeft = 10,
                            PaddingRight = 10,
                            BorderWidthRight = 2,
                            BorderWidthLeft = 2,
                            BorderColor = BaseColor.Black,
                            MinimumHeight = 190,
                        };
                        // The whole description table is nested inside the framed cell as one
                        // element.
                        cell.AddElement(tableDescription);

                        //Add the cell to the table
                        table.AddCell(cell);

                        #endregion

                        #region third row

                        //Create first empty row
                        Phrase FirstEmptyRow = new Phrase("\n\n\n");

                        //Span image barcode
                        Phrase barcodeRow = new Phrase(new Chunk(image, 0, 0, true));

                        //Create second empty row
                        Phrase SecondEmptyRow = new Phrase("\n\n\n\n", font);

                        //Assembling paragraphs
                        p = new Paragraph();
                        // Blank lines before and after give the barcode room above and below
                        // inside its framed cell.
                        p.Add(FirstEmptyRow);
                        p.Add(barcodeRow);
                        p.Add(SecondEmptyRow);

                        //Create a cell that lets us define a border
                        //We assign the paragraph as its content and set the alignment
                        cell = new PdfPCell(p)
                        {
                            Colspan = 3,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderWidth = 2,
                            BorderColor = BaseColor.Black
                        };

                        //Add the cell to the table
                        table.AddCell(cell);

                        #endregion Third row

                        #region fourth row

                        //Create Notes paragraph
                        Phrase pNotes = new Paragraph();
                        // Notes_VelvoNo is printed after a fixed label. The trailing newlines and
                        // MinimumHeight 80 keep a writing area at the bottom of the label.
                        pNotes.Add(new Phrase("Notas: " + product.Notes_VelvoNo, font));
                        pNotes.Add(new Phrase("\n\n\n\n"));

                        //Create a cell that lets us define a border
                        //We assign the paragraph as its content and set the alignment
                        cell = new PdfPCell(pNotes)
                        {
                            Colspan = 3,
                            MinimumHeight = 80,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderWidthRight = 2,
                            BorderWidthLeft = 2,
                            BorderWidthBottom = 2,
                            BorderColor = BaseColor.Black
                        };

                        //Add the cell to the table
                        table.AddCell(cell);

                        #endregion

                        // Finally, add the table to the document
                        document.Add(table);
                    };

                    // Close the document
                    document.Close();

                    // Close a writer
                    writer.Close();

                    // Close it
                    memoryStream.Close();

                    // The generated output
                    bytes = memoryStream.ToArray();
                }

                // The bytes are copied out after the stream is closed. MemoryStream.ToArray still
                // works on a closed stream, so the finished PDF is returned whole.
                return bytes;
            }
            catch (Exception ex)
            {
                // Message, source and stack trace are logged, and null is returned instead of
                // rethrowing.
                _Logger.LogTexto("LZProductsController : CreatePDFFromHtml => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return null;
            }
        }

        #region Edit Product

        /// <summary>
        /// These values are compared with OrderType.Id on order details and also arrive as the
        /// orderType argument, so they must match the stored ids. Only EntryCopier, ShippingCopiers
        /// and Transfer are used in this controller.
        /// </summary>
        private enum OrderDetailsType
        {
            OrderIn = 1,
            OrderOut = 2,
            EntryCopier = 3,
            ShippingCopiers = 4,
            Transfer = 5
        }

        /// <summary>
        /// Only Pending (1) and Confirmed (5) are used, in viewModelProductOrders, to decide which
        /// order still counts as open.
        /// </summary>
        private enum StatusOrder
        {
            Pending = 1,
            Shipped = 2,
            Canceled = 3,
            Expired = 4,
            Confirmed = 5,
            Exception = 6,
            InTransit = 7,
            Delivered = 8
        }

        /// <summary>
        /// VelvoNo (2) picks the product's warehouse row whose SubLocation the Edit POST updates.
        /// </summary>
        private enum WarehouseName
        {
            Wauconda = 1,
            VelvoNo = 2,
            Otro = 3
        }

        //[GET] /LZProducts
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        //[GET] /LZProducts/Edit/{0}
        [ActionAuthorize]
        public async Task<ActionResult> Edit(int id)
        {
            // When no product is found, the action returns JSON instead of the partial view, so
            // the caller has to handle both kinds of response.
            Models.Models.Product product = await _productsFramework.Details(id);

            if (product == null) return Json(new { IsValid = false, message = "El contenido no está disponible." }, JsonRequestBehavior.AllowGet);

            // The conditions dropdown of the _Edit partial reads this list from ViewBag, with Id
            // as the value and Name as the text.
            ViewBag.productConditions = new SelectList(await _productConditionsFramework.GetList(), "Id", "Name");
            return PartialView("_Edit", viewModelProducts(product));
        }

        //[POST] /LZProducts/Edit
        [HttpPost]
        [ActionAuthorize]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Edit(ProductVelvoNo_ViewModel viewModel)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The stored product is loaded first and then overwritten field by field. For
                    // users who are neither Admin nor UserAdmin, the stored price is copied back
                    // into the view model, so the price they submitted is dropped.
                    Models.Models.Product product = await _productsFramework.Details(viewModel.Product_Id);

                    //Solo el admin y el useradmin, pueden actualizar precios.
                    if (User.IsInRole("Admin") || User.IsInRole("UserAdmin")) viewModel.Price = viewModel.Price;
                    else viewModel.Price = product.Price;

                    // Must run before the product Edit call below, because that call saves the
                    // entity exactly as it stands after these field copies.
                    viewModelProductsUpdate(product, viewModel); //View Model //System View Model

                    // Saved before the warehouse row. If the location update then throws, this
                    // product change is already stored.
                    await _productsFramework.Edit(product); //Update Product

                    // The location is kept on the product's VelvoNo warehouse row, not on the
                    // product, so it needs its own update after the product is saved.
                    var productWarehouse = await _productWarehouse.GetListLocationByWarehouse((int)WarehouseName.VelvoNo, product.Id);
                    productWarehouse.SubLocation = viewModel.Location;
                    await _productWarehouse.EditLZ(productWarehouse); //Update Product Warehouse

                    return Json(new { IsValid = true, message = "¡El producto ha sido editado correctamente!", JsonRequestBehavior.AllowGet });
                }

                // An invalid model returns the same JSON shape with a fixed message, and nothing
                // is saved.
                return Json(new { IsValid = false, message = "Asegúrese de completar los datos.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                // Logs the failure and sends back the raw exception message.
                _Logger.LogTexto("LZProductsController : Edit => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { IsValid = false, message = ex.Message }, JsonRequestBehavior.DenyGet);

            }
        }

        //[GET] /LZProducts/ProductDetails/{0}
        [ActionAuthorize]
        public async Task<ActionResult> ProductDetails(int id)
        {
            try
            {
                //Get Product By Id
                var product = await _productsFramework.Details(id);

                // Renders a full view rather than a partial. If Details finds nothing,
                // viewModelProducts throws on the null product, and the catch below answers with
                // the serial-not-found message.
                return View("_ProductDetails", viewModelProducts(product));
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("LZProductsController : ProductDetails => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { IsValid = false, message = "No se pudo encontrar el número de serie." }, JsonRequestBehavior.AllowGet);
            }
        }

        //[GET] /LZProducts/ShowProductInfo/{0}
        [ActionAuthorize]
        public async Task<ActionResult> ShowProductInfo(int id)
        {
            try
            {
                //Get Product By Id
                Models.Models.Product product = await _productsFramework.Details(id);

                // Same pattern as ProductDetails: a missing product throws inside
                // viewModelProductOrders and ends in the JSON error below.
                return View("_ProductInfo", viewModelProductOrders(product));
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("LZProductsController : ShowProductInfo => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { IsValid = false, message = "No se pudo encontrar el número de serie." }, JsonRequestBehavior.AllowGet);
            }
        }

        //[POST] /LZProducts/UpdateProductImage
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async Task<JsonResult> UpdateProductImage(HttpPostedFileBase productImage, string serie)
        {
            try
            {
                // Checked against the ContentType the browser sends with the upload, not against
                // the file's contents.
                var validImageTypes = new string[] { "image/gif", "image/jpeg", "image/pjpeg", "image/png" };

                if (productImage != null)
                {
                    if (!validImageTypes.Contains(productImage.ContentType))
                        return Json(new { IsValid = false, message = "Por favor, seleccione un formato de imagen válido.", JsonRequestBehavior.DenyGet });

                    // The file is stored before the product is looked up. If SearchByBarcode then
                    // fails, the saved image stays stored and the product keeps its old URL.
                    string productImageUrl = await _saveImages.SaveProductImage(productImage);

                    //Get Product
                    var product = await _productsFramework.SearchByBarcode(serie);

                    product.UrlImage = productImageUrl;

                    //Update Product Image
                    await _productsFramework.EditOnlyProductImage(product);

                    return Json(new { IsValid = true }, JsonRequestBehavior.DenyGet);
                }

                // A missing upload gets the same message as a file of the wrong type.
                return Json(new { IsValid = false, message = "Por favor, seleccione un formato de imagen válido.", JsonRequestBehavior.DenyGet });
            }
            catch (Exception ex)
            {
                _Logger.LogTexto("LZProductsController : UpdateProductImage => " + ex.Message + " : " + ex.Source + " : " + ex.StackTrace);
                return Json(new { IsValid = false, message = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        /// <summary>
        /// Builds one transfer-detail row per serial with Qty always 1. A missing prefix or
        /// condition maps to 0 and an empty string, so the client always gets values it can use.
        /// </summary>
        private OrderTransferDetails_ViewModel viewModelTransferDetails(Models.Models.Product product)
        {
            var viewModelToRedirect = new OrderTransferDetails_ViewModel()
            {
                Product_Id = product.Id,
                Serial = product.BarCode,
                Prefix_Id = product.Prefix == null ? 0 : product.Prefix.Id,
                PrefixDescrion = product.Prefix == null ? "" : product.Prefix.Description,
                ProductConditions_Id = product.ProductConditions == null ? 0 : product.ProductConditions.Id,
                Meter = product.Meter == null ? null : (decimal?)product.Meter,
                Accesories = product.Accesories,
                Qty = 1,
                Notes = product.Notes_VelvoNo
            };

            return viewModelToRedirect;
        }

        private ProductVelvoNo_ViewModel viewModelProducts(Models.Models.Product product)
        {
            // Takes the first warehouse row of the product, whichever warehouse it belongs to, for
            // the Location field. The Edit POST, by contrast, writes to the VelvoNo row.
            var ProductWarehouse = product.ProductWarehouse.FirstOrDefault(x => x.Product.Id == product.Id);

            //Contar los días en la bodega
            decimal timeSpan = (DateTime.Now.Date - (product.SystemFields.CreationDate).Value.Date).Days;

            // Convert.ToInt32 rounds a fractional Meter to the nearest integer, with halves going
            // to the even number (2.5 becomes 2), and a null Meter becomes 0. Products without
            // UrlImage get the configured default image.
            ProductVelvoNo_ViewModel viewModelToRedirect = new ProductVelvoNo_ViewModel()
            { 
                Product_Id = product.Id,
                BarCode = product.BarCode,
                Location = ProductWarehouse == null ? "" : ProductWarehouse.SubLocation,
                Meter = Convert.ToInt32(product.Meter),
                Price = product.Price, 
                Accesories = product.Accesories,
                Prefix_Id = product.Prefix == null ? 0 : product.Prefix.Id,
                Prefix_Name = product.Prefix == null ? "" : product.Prefix.Description,
                Conditions_Id = product.ProductConditions == null ? 0 : product.ProductConditions.Id,
                Conditions_Name = product.ProductConditions == null ? "" : product.ProductConditions.Name,
                NotesVelvoNo = product.Notes_VelvoNo,
                Register = product.SystemFields.CreationDate,
                LastUpdate = product.SystemFields.ModificationDate,
                DaysOnWarehouse = (int)timeSpan,
                ProductImageUrl = product.UrlImage == null ? DefaultProductImage : product.UrlImage,
                ProductWarehouse_ViewModel = product.ProductWarehouse.ToList().Select(x => new ProductWarehouse_ViewModel
                {
                    ProductWarehouse_Id = x.Id,
                    Product_Id = x.Product.Id,
                    Warehouse_Id = x.Warehouse.Id,
                    Qty = x.Qty,
                    SubLocation = x.SubLocation,
                    IsInWarehouse = x.IsInWarehouse
                }).ToList(),
                ProductParts = product.ProductPart.ToList().Select(x => new ProductPart_ViewModel()
                {
                    ProductPart_Id = x.Id,
                    Name = x.Name,
                    Description = x.Description
                }).ToList()
            };

            return viewModelToRedirect;
        }

        private ProductOrder_ViewModel viewModelProductOrders(Models.Models.Product product)
        {
            // Entry and shipping orders come from LZOrderDetails and transfers from
            // OrderTransferDetails, each filtered by its type id. Details with no linked order are
            // dropped.
            var orderLZEntry = product.LZOrderDetails.Where(x => x.OrderType.Id == (int)OrderDetailsType.EntryCopier && x.LZEntryOrder != null).Select(x => x.LZEntryOrder).ToList();
            var orderLZShipping = product.LZOrderDetails.Where(x => x.OrderType.Id == (int)OrderDetailsType.ShippingCopiers && x.LZShippingOrder != null).Select(x => x.LZShippingOrder).ToList();            
            var orderTransfer = product.OrderTransferDetails.Where(x => x.OrderType.Id == (int)OrderDetailsType.Transfer && x.OrderTransfer != null).Select(x => x.OrderTransfer).ToList();

            // Each slot holds the first order of its kind that is Pending or Confirmed, or null if
            // there is none. The view therefore sees at most one open order per kind.
            var upDateLZShip = new ProductOrder_ViewModel()
            {
                LZEntryOrder = orderLZEntry.FirstOrDefault(x => x.OrderStatus.Id == (int)StatusOrder.Pending || x.OrderStatus.Id == (int)StatusOrder.Confirmed),
                LZShippingOrder = orderLZShipping.FirstOrDefault(x => x.OrderStatus.Id == (int)StatusOrder.Pending || x.OrderStatus.Id == (int)StatusOrder.Confirmed),
                OrderTransfer = orderTransfer.FirstOrDefault(x => x.OrderStatus.Id == (int)StatusOrder.Pending || x.OrderStatus.Id == (int)StatusOrder.Confirmed),
            };

            return upDateLZShip;
        }

        /// <summary>
        /// Copies the editable fields onto the loaded entity. UrlImage is taken from the form, so
        /// the posted view model must carry the current image URL, or the stored link is replaced.
        /// </summary>
        private void viewModelProductsUpdate(Models.Models.Product product, ProductVelvoNo_ViewModel viewModel)
        {
            product.BarCode = viewModel.BarCode;
            product.Meter = viewModel.Meter;
            product.Price = viewModel.Price;
            product.Accesories = viewModel.Accesories;
            product.Notes_VelvoNo = viewModel.NotesVelvoNo;
            product.UrlImage = viewModel.ProductImageUrl;
            // Prefix and ProductConditions are replaced with new objects that carry only the
            // chosen Id. Category and Manufacturer are rebuilt the same way with their current Id,
            // or 0 when they are missing.
            product.Prefix = new Prefix { Id = viewModel.Prefix_Id };
            product.ProductConditions = new ProductConditions { Id = viewModel.Conditions_Id };
            product.Category = new Category { Id = product.Category == null ? 0 : product.Category.Id };
            product.Manufacturer = new Manufacturer { Id = product.Manufacturer == null ? 0 : product.Manufacturer.Id };
        }
        #endregion
    }
}
