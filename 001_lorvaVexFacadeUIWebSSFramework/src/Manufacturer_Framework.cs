/*
 * Manages manufacturer records through one ServerDbContext kept for the object's lifetime: bulk
 * import from an uploaded spreadsheet, listing as queries or table rows, and create, read, update
 * and delete of single records. The bulk path saves the upload to disk, reads it into a table,
 * maps each row to a Manufacturer, inserts them all with one save and deletes the file afterwards.
 * Disposing the object disposes the context, so returned queries must be enumerated before then.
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
    public class Manufacturer_Framework : IDisposable
    {
        #region VARIABLES

        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;
        /// <summary>
        /// Set once Dispose has run, so later calls do not dispose the context again.
        /// </summary>
        private bool dispose = false;

        #endregion VARIABLES

        #region CONSTRUCTORS

        public Manufacturer_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        #endregion CONSTRUCTORS

        #region METHODS

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            // Starts empty so the catch block has a value to pass to DeleteFile even when SaveFile
            // throws.
            var fullFilePath = string.Empty;
            try
            {
                fullFilePath = _excelData.SaveFile(postedFileBase);
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // The sheet must have the columns Nombre, Descripcion and Activo; an empty Activo
                // cell (DBNull) becomes true, so a row with no Activo value is imported as
                // enabled.
                var manufacturers = dataTable
                                    .Select(dataRow => new Manufacturer
                                    {
                                        Name = Convert.ToString(dataRow["Nombre"]),
                                        Description = Convert.ToString(dataRow["Descripcion"]),
                                        Enable = Convert.ToBoolean((dataRow["Activo"] is System.DBNull) ? true : dataRow["Activo"]),
                                    }).ToList();
                // An empty sheet removes the saved file and returns a failure without touching the
                // database.
                if (manufacturers.Count <= 0 || manufacturers == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows are added before one SaveChangesAsync call, so they are written in a
                // single save.
                _context.Manufacturer.AddRange(manufacturers);
                await _context.SaveChangesAsync();
                _excelData.DeleteFile(fullFilePath);

                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                // A missing column, a non-boolean Activo value or a database error ends up here
                // and is returned as Success false rather than thrown.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }
        /// <summary>
        /// Task.Run only builds the query; rows are read when the caller enumerates it, using this
        /// object's context.
        /// </summary>
        public async Task<IEnumerable<Basic_DataTable>> GetListManufacturersDataTable() => await Task.Run(() => bdg());
        public async Task<IQueryable<Manufacturer>>ListManufacturers() => await Task.Run(()=> _context.Manufacturer.Where(manufacturer => manufacturer.Enable == true));
        public async Task<IQueryable<Manufacturer>> GetList() => await Task.Run(() => _context.Manufacturer.Select(manufacturer => manufacturer));
		public async Task Create(Manufacturer manufacturer)
        {
            _context.Manufacturer.Add(manufacturer);
            await _context.SaveChangesAsync();
        }
		/// <summary>
		/// Returns null when no manufacturer has the given id.
		/// </summary>
		public async Task<Manufacturer> Details(int id) 
            => await _context.Manufacturer.Where(manufacturer => manufacturer.Id == id).FirstOrDefaultAsync();
		public async Task Edit(Manufacturer manufacturer)
        {
            // Marks the whole entity as Modified, so every mapped property is written, not only
            // the changed ones.
            _context.Entry(manufacturer).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
		public async Task Delete(int id)
        {
            var manufacturer = await Details(id);
            _context.Manufacturer.Remove(manufacturer);
            await _context.SaveChangesAsync();
        }

        #endregion METHODS

        #region DISPOSE AND OVERRIDES

        /// <summary>
        /// True, from Dispose(), releases the context; false, from the finalizer, only sets the
        /// flag.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }
            }
            dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Manufacturer_Framework()
        {
            Dispose(false);
        }

        #endregion DISPOSE AND OVERRIDES

        #region PRIVATE METHODS

        /// <summary>
        /// Projects each manufacturer to a table row, taking the register and update dates from
        /// SystemFields; the result stays a query until enumerated.
        /// </summary>
        private IQueryable<Basic_DataTable> bdg() => _context.Manufacturer
            .Select(manufacturer => new Basic_DataTable
            {
                Id = manufacturer.Id,
                Name = manufacturer.Name,
                Description = manufacturer.Description,
                Register = manufacturer.SystemFields.CreationDate,
                LastUpdate = manufacturer.SystemFields.ModificationDate,
                Enable = manufacturer.Enable
            });

        #endregion PRIVATE METHODS
    }
}
