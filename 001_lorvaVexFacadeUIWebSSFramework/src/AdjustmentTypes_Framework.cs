/*
 * Wraps one ServerDbContext to list, create, edit and delete AdjustmentTypes rows, and to
 * bulk-insert them from an uploaded Excel sheet. Every method uses the same context opened in the
 * constructor, so an instance keeps tracked entities between calls and should be disposed only
 * after its returned queries have been enumerated. Bulk load goes through GenericExcelDataReader:
 * it saves the upload to disk, reads it into rows, maps each row to an entity, stores them all
 * with one SaveChangesAsync call and removes the saved file on each return path.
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
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class AdjustmentTypes_Framework : IDisposable
    {
        /// <summary>
        /// Created per instance, shared by every method, and released only by Dispose(true).
        /// </summary>
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;
        /// <summary>
        /// Set once Dispose has run, so a later call does nothing.
        /// </summary>
        private bool dispose = false;

        public AdjustmentTypes_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        public async Task<IEnumerable<Basic_DataTable>> GetListAdjustmentTypesDataTable()
        {
            // Task.Run only builds the projection; the SQL runs when the caller enumerates the
            // result, still on _context, so enumerate it before disposing this object.
            return await Task.Run(() => _context.AdjustmentTypes.Select(adjustmentTypes => new Basic_DataTable()
            {
                Id = adjustmentTypes.Id,
                Name = adjustmentTypes.Name,
                Register = adjustmentTypes.SystemFields.CreationDate,
                LastUpdate = adjustmentTypes.SystemFields.ModificationDate,
                Enable = adjustmentTypes.Enable,
            }));
        }

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            string fullFilePath = string.Empty;

            try
            {
                // A null or empty path from SaveFile counts as a failed save, and the method
                // returns before reading anything.
                fullFilePath = _excelData.SaveFile(postedFileBase);
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse()
                    {
                        Success = false,
                        Message = "Error al procesar el archivo."
                    };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // Cells are looked up by the headers Nombre, Descripcion and Activo, so a missing
                // column throws and ends in the catch. A blank Activo cell (DBNull) gives Enable
                // true, while text Convert.ToBoolean cannot parse throws FormatException. ToList
                // reads every row before the count check.
                var manufacturers = dataTable.Select(dataRow => new AdjustmentTypes()
                    {
                        Name= Convert.ToString(dataRow["Nombre"]),
                        Description= Convert.ToString(dataRow["Descripcion"]),
                        Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"])
                    }
                ).ToList();

                // A sheet with headers but no data rows gives an empty list; the file is removed
                // and nothing is written.
                if (manufacturers.Count <= 0 || manufacturers == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse()
                    {
                        Success = false,
                        Message = "El archivo no contiene información."
                    };
                }

                // All entities go in through one SaveChangesAsync, which Entity Framework runs in
                // a single transaction, so a failure on any row writes none of them; the added
                // entities stay tracked by _context afterwards.
                _context.AdjustmentTypes.AddRange(manufacturers);  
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
                // The saved upload is removed here too when mapping or saving fails, and the
                // exception is handed back in the response instead of being rethrown.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse()
                {
                    Success = false,
                    Exception = ex,
                    Message = ex.Message
                };
            }
        }

        public async Task<IQueryable<AdjustmentTypes>> ListAdjustments()
        {
            // Only rows with Enable true; as with GetList, the query runs when the caller
            // enumerates it.
            return await Task.Run(() => _context.AdjustmentTypes.Where(adjustmentTypes => adjustmentTypes.Enable == true));
        }

        public async Task<IQueryable<AdjustmentTypes>> GetList()
        {
            return await Task.Run(() => _context.AdjustmentTypes.Select(adjustmentTypes => adjustmentTypes));
        }

        public async Task Create(AdjustmentTypes adjustmentTypes)
        {
            _context.AdjustmentTypes.Add(adjustmentTypes);
            await _context.SaveChangesAsync();
        }

        public async Task<AdjustmentTypes> Details(int id)
        {
            // Returns null when no row has this id.
            return await _context.AdjustmentTypes.Where(adjustmentTypes => adjustmentTypes.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(AdjustmentTypes adjustmentTypes)
        {
            // Marking the entity Modified attaches it if it is detached and makes SaveChangesAsync
            // update every mapped column, not only the changed ones.
            _context.Entry(adjustmentTypes).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Loads the row first because Remove needs an entity tracked by _context.
            AdjustmentTypes adjustmentTypes = await Details(id);
            _context.AdjustmentTypes.Remove(adjustmentTypes);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The flag stops a second call from disposing again; from the finalizer, disposed is false
        /// and _context is not touched.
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
            // Tells the runtime the finalizer no longer needs to run, since cleanup is done.
            GC.SuppressFinalize(this);
        }

        ~AdjustmentTypes_Framework()
        {
            Dispose(false);
        }
    }
}
