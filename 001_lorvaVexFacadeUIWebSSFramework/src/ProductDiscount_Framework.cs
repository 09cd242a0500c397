/*
 * Bulk-loads product discounts from an uploaded spreadsheet and offers the usual read, create,
 * edit and delete operations on them through one owned ServerDbContext. BulkLoadAsync saves the
 * upload with GenericExcelDataReader, reads it into rows and maps each row's "Nombre",
 * "Descripcion" and "Activo" columns to a ProductDiscount. It then saves them all at once and
 * deletes the stored file on each exit after saving, whether the load succeeded, found no rows or
 * threw. Results and errors come back as a JsonResponse rather than as exceptions. The list
 * methods return deferred queries that must be enumerated before Dispose.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models;
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using System.Web;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using System.Data;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ProductDiscount_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;
        /// <summary>
        /// Handles saving, reading and deleting the uploaded file for BulkLoadAsync.
        /// </summary>
        private readonly GenericExcelDataReader _excelData;


        public ProductDiscount_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            // Declared before try so the catch block can delete whatever file was saved.
            string fullFilePath = string.Empty;

            try
            {
                fullFilePath = _excelData.SaveFile(postedFileBase);

                // An empty path means the upload was not stored, so there is no file to delete
                // before returning.
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse() { Success = false, Message = "Error al procesar el archivo." };
                       
                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // Column names must match the sheet's headers exactly. An empty Activo cell
                // arrives as DBNull and is stored as enabled; any other value goes through
                // Convert.ToBoolean, so a cell reading "False" gives a disabled discount.
                var ProductDiscount = dataTable.Select(dataRow => new ProductDiscount {
                    Name = Convert.ToString(dataRow["Nombre"]),
                    Description = Convert.ToString(dataRow["Descripcion"]),
                    Enable = Convert.ToBoolean(dataRow["Activo"] is System.DBNull ? true : dataRow["Activo"]),
                }).ToList();

                // A sheet with headers but no data rows gets here; the file is deleted and nothing
                // is saved.
                if (ProductDiscount.Count <= 0 || ProductDiscount == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse() { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows go in with one SaveChangesAsync, so a failing row stops the whole batch
                // from being saved.
                _context.ProductDiscount.AddRange(ProductDiscount);
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse() { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception e)
            {
                // Any failure, including a missing column or an unconvertible Activo value, also
                // removes the stored file, and the exception is returned in the response.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse() { Success = false, Exception = e, Message = e.Message };
            }
        }

        public async Task<IEnumerable<Basic_DataTable>> GetListProductDiscountDataTable()
        {
            return await Task.Run(() =>
            {
                // Unlike GetList, this includes disabled discounts. It maps the CreationDate and
                // ModificationDate of SystemFields to Register and LastUpdate.
                return _context.ProductDiscount.Select(ProductDiscount => new Basic_DataTable
                {
                    Id = ProductDiscount.Id,
                    Name = ProductDiscount.Name,
                    Description = ProductDiscount.Description,
                    Register = ProductDiscount.SystemFields.CreationDate,
                    LastUpdate = ProductDiscount.SystemFields.ModificationDate,
                    Enable = ProductDiscount.Enable
                });
            });
        }

        /// <summary>
        /// Get the enabled product discount list
        /// </summary>
        /// <returns>a list of enabled product discount objects</returns>
        public async Task<IQueryable<ProductDiscount>> GetList()
        {
            return await Task.Run(() =>
            {
                // Only discounts with Enable set to true are returned.
                return _context.ProductDiscount.Where(productDiscount => productDiscount.Enable == true);
            });
        }

        public async Task Create(ProductDiscount productDiscount)
        {
            _context.ProductDiscount.Add(productDiscount);
            await _context.SaveChangesAsync();
        }

        public async Task<ProductDiscount> Details(int id)
        {
            return await _context.ProductDiscount.Where(productDiscount => productDiscount.Id == id)
                .FirstOrDefaultAsync();
        }

        public async Task Edit(ProductDiscount productDiscount)
        {
            // The whole entity is written back, so every scalar field must hold its intended
            // value, not only the changed ones.
            _context.Entry(productDiscount).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Loaded through Details so the tracked instance is removed. An Id with no row gives
            // null here.
            var productDiscount  = await Details(id);
            _context.ProductDiscount.Remove(productDiscount);
            await _context.SaveChangesAsync();
        }

        #region Los metodos para cerrar
        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposed"> a boolean value that indicate if it is managed by Application or not</param>
        protected virtual void Dispose(bool disposed)
        {
            // Guards against disposing the context twice.
            if (!dispose)
            {
                //metodos a cerrar que están manejados 
                if (disposed)
                    _context.Dispose();

                dispose = true;
            }

        }

        /// <summary>
        /// Implementation of the dispose method from the IDisposable interface
        /// </summary>
        /// <implements />
        public void Dispose()
        {

            // Disposes the context and suppresses the finalizer, which has nothing left to
            // release.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //implementacion del destructor por si el valor de disposed es false al entrar en garbage collector
        ~ProductDiscount_Framework()
        {
            // Runs only if Dispose was never called and leaves the context to its own cleanup.
            Dispose(false);
        }
        #endregion

    }
}
