/*
 * Wraps one ServerDbContext to list, create, edit and delete AttributeEnable rows, and to
 * bulk-insert them from an uploaded Excel sheet. All methods share the context built in the
 * constructor, so entities stay tracked across calls, and queries handed back must be enumerated
 * before Dispose. Bulk load saves the upload through GenericExcelDataReader, turns its rows into
 * entities, stores them with one SaveChangesAsync call and deletes the saved file before each
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class AttributeEnable_Framework : IDisposable
    {
        /// <summary>
        /// One context per instance; every method reads and writes through it, and Dispose(true)
        /// releases it.
        /// </summary>
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;
        /// <summary>
        /// Marks that Dispose has already run, so repeat calls are ignored.
        /// </summary>
        private bool dispose = false;

        public AttributeEnable_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            string fullFilePath = string.Empty;

            try
            {
                // When SaveFile hands back a null or empty path, the upload is treated as not
                // saved and nothing is read.
                fullFilePath = _excelData.SaveFile(postedFileBase);
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse()
                    {
                        Success = false,
                        Message = "Error al procesar el archivo."
                    };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // Each row must have columns headed Nombre, Descripcion and Activo, otherwise the
                // lookup throws and the catch answers. An empty Activo cell (DBNull) makes Enable
                // true; text Convert.ToBoolean cannot parse throws FormatException. ToList maps
                // every row at once.
                var categories = dataTable.Select(dataRow => new AttributeEnable()
                    {
                        Name= Convert.ToString(dataRow["Nombre"]),
                        Description= Convert.ToString(dataRow["Descripcion"]),
                        Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"])
                    }
                ).ToList();

                // A sheet with no data rows leaves the list empty; the file is deleted and the
                // database is untouched.
                if (categories.Count <= 0 || categories == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse()
                    {
                        Success = false,
                        Message = "El archivo no contiene información."
                    };
                }

                // One SaveChangesAsync call stores the whole batch inside a single Entity
                // Framework transaction, so one bad row rolls back all of them; the added entities
                // remain tracked by _context after a failure.
                _context.AttributeEnable.AddRange(categories);  
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse()
                {
                    Success = true,
                    Message = "Carga completada correctamente."
                };
            }
            catch (Exception ex)
            {
                // Cleans up the saved upload on any failure and returns the exception inside the
                // response rather than throwing it.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse()
                {
                    Success = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public async Task<IEnumerable<Basic_DataTable>> GetListAttributeEnableDataTable()
        {
            // Unlike the AdjustmentTypes table view, Description is copied as well. The query is
            // only built here and runs on _context when the caller enumerates it.
            return await Task.Run(() => _context.AttributeEnable.Select(attributeEnable => new Basic_DataTable()
            {
                Id = attributeEnable.Id,
                Name = attributeEnable.Name,
                Description = attributeEnable.Description,
                Register = attributeEnable.SystemFields.CreationDate,
                LastUpdate = attributeEnable.SystemFields.ModificationDate,
                Enable = attributeEnable.Enable,
            }));
        }

        public async Task<IQueryable<AttributeEnable>> ListAttributeEnable()
        {
            // Filters to Enable true; the query is deferred until enumeration.
            return await Task.Run(() => _context.AttributeEnable.Where(attributeEnable => attributeEnable.Enable == true));
        }

        public async Task<IQueryable<AttributeEnable>> GetList()
        {
            return await Task.Run(() => _context.AttributeEnable.Select(AttributeEnable => AttributeEnable));
        }

        public async Task Create(AttributeEnable attributeEnable)
        {
            _context.AttributeEnable.Add(attributeEnable);
            await _context.SaveChangesAsync();
        }

        public async Task<AttributeEnable> Details(int id)
        {
            // Gives null when the id matches no row.
            return await _context.AttributeEnable.Where(attributeEnable => attributeEnable.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(AttributeEnable attributeEnable)
        {
            // Setting Modified attaches a detached entity and makes SaveChangesAsync write all of
            // its mapped columns.
            _context.Entry(attributeEnable).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Fetches the entity first since Remove works only on an entity tracked by _context.
            AttributeEnable attributeEnable = await Details(id);
            _context.AttributeEnable.Remove(attributeEnable);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The dispose flag makes repeat calls no-ops; when called from the finalizer with false,
        /// _context is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
            }
            this.dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        ~AttributeEnable_Framework()
        {
            Dispose(false);
        }
    }
}
