/*
 * Loads product conditions from an uploaded spreadsheet into the database and offers list, lookup,
 * create, edit and delete operations on them. One database context and one spreadsheet reader are
 * created in the constructor and shared by every method, so entities tracked by one call stay
 * tracked for later saves on the same instance. BulkLoadAsync saves the upload, reads it into
 * rows, maps the rows to entities and saves them, then deletes the file. Query methods return
 * deferred queries that run on the shared context, so callers must enumerate them before calling
 * Dispose.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ProductConditions_Framework : IDisposable
    {
        /// <summary>
        /// Shared by all methods and owned by this instance; it is released only through Dispose.
        /// </summary>
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;
        /// <summary>
        /// Guards Dispose(bool) so the context is disposed at most once, even if Dispose is called
        /// repeatedly.
        /// </summary>
        private bool dispose = false;
        
        /// <summary>
        /// ProductConditions_Framework Constructor.
        /// </summary>
        public ProductConditions_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        /// <summary>
        /// Bulk Load Async.
        /// </summary>
        /// <param name="postedFileBase">Uploaded spreadsheet.</param>
        /// <returns>The <see cref="JsonResponse"/>.</returns>
        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            // Declared outside the try so the catch block can pass the same path to DeleteFile; it
            // stays empty if SaveFile throws.
            string fullFilePath = string.Empty;

            try
            {
                fullFilePath = _excelData.SaveFile(postedFileBase);

                // A null or empty path means the upload was not stored, so the method fails before
                // reading anything.
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // Each row becomes one entity, read by the column headers "Nombre", "Descripcion"
                // and "Activo"; a missing column throws and is handled by the catch. A blank
                // Activo cell (DBNull) defaults to enabled. Otherwise Convert.ToBoolean is used,
                // so "True" or "false" parse, a numeric 0 gives false, and other text throws
                // FormatException.
                var manufacturers = dataTable.Select(dataRow =>
                {
                    return new ProductConditions
                    {
                        Name = Convert.ToString(dataRow["Nombre"]),
                        Description = Convert.ToString(dataRow["Descripcion"]),
                        Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"]),
                    };
                }).ToList();

                // With no rows, the file is deleted and nothing is written to the database.
                if (manufacturers.Count <= 0 || manufacturers == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows are added first and then written in a single SaveChangesAsync call. Any
                // exception goes to the catch, which returns the error message.
                _context.ProductConditions.AddRange(manufacturers);
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);
                
                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                // Failures are returned as a response carrying the exception rather than rethrown,
                // and the saved file is removed on this path too.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        /// <summary>
        /// List Async.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<IQueryable<ProductConditions>> List()
        {
            // Task.Run only builds the query; no rows are read until the caller enumerates it on
            // the shared context.
            return await Task.Run(() => _context.ProductConditions.Select(productConditions => productConditions));
        }

        /// <summary>
        /// GetListProductConditionsDataTable.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<IEnumerable<Basic_DataTable>> GetListProductConditionsDataTable()
        {
            // Projects each row to the grid model, taking the register and last-update dates from
            // SystemFields; the query is also deferred.
            return await Task.Run(() => _context.ProductConditions.Select(productConditions => new Basic_DataTable
            {
                Id = productConditions.Id,
                Name = productConditions.Name,
                Description = productConditions.Description,
                Enable = productConditions.Enable,
                Register = productConditions.SystemFields.CreationDate,
                LastUpdate = productConditions.SystemFields.ModificationDate
            }));
        }

        /// <summary>
        /// GetList.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<IQueryable<ProductConditions>> GetList()
        {
            // Returns only enabled conditions, again as a deferred query.
            return await Task.Run(() => _context.ProductConditions.Where(productConditions => productConditions.Enable == true));
        }

        /// <summary>
        /// Create async.
        /// </summary>
        /// <param name="productConditions">to create.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Create(ProductConditions productConditions)
        {
            _context.ProductConditions.Add(productConditions);
            await _context.SaveChangesAsync();
        }
        /// <summary>
        /// Gets the details asynchronous.
        /// </summary>
        /// <param name="id">Entity's identifier.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<ProductConditions> Details(int id)
        {
            // Returns null when no row has the given Id.
            return await _context.ProductConditions.Where(productConditions => productConditions.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Edit the entity asynchronous.
        /// </summary>
        /// <param name="productConditions">Entity to edit.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Edit(ProductConditions productConditions)
        {
            // Marking the entity Modified makes the save write every mapped column, not just
            // changed ones. This lets a detached object received from a form be saved directly.
            _context.Entry(productConditions).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Delete the entity asynchronous.
        /// </summary>
        /// <param name="id">Entity's identifier.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Delete(int id)
        {
            // Loads the tracked entity through Details so that Remove acts on an instance the
            // context tracks.
            var destination = await Details(id);
            _context.ProductConditions.Remove(destination);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// True (from Dispose) releases the context; false (from the finalizer) skips it, because
        /// managed objects may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
                dispose = true;
            }
        }

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Prevents the finalizer from running again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ProductConditions_Framework destructor.
        /// </summary>
        ~ProductConditions_Framework()
        {
            Dispose(false);
        }

    }

}
