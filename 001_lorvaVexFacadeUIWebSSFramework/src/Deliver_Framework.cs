/*
 * Manages Deliver records through a ServerDbContext. It offers a bulk import that turns an
 * uploaded spreadsheet into Deliver rows, along with list, create, read, edit and delete
 * operations. BulkLoadAsync stores the upload through GenericExcelDataReader, reads it into rows
 * and maps each row to a Deliver. It adds them all in one SaveChangesAsync and deletes the stored
 * file on every path after storing. The list methods return deferred queries bound to the
 * instance's context, so callers must enumerate them before disposing this object.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Deliver_Framework : IDisposable
    {
        #region Attributes
        /// <summary>
        /// One context shared by every method; entities loaded by Details stay tracked here, which
        /// Delete relies on.
        /// </summary>
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;
        private bool dispose = false;
        #endregion

        #region Constructor
        public Deliver_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }
        #endregion

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            var fullFilePath = string.Empty;
            try
            {
                // A null or empty path ends the load before any reading, with no stored file to
                // remove.
                fullFilePath = _excelData.SaveFile(postedFileBase);
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse() { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);

                var manufacturers = dataTable.Select(dataRow =>
                {
                    var company = new Deliver();
                    company.CompanyName = Convert.ToString(dataRow["Nombre"]);
                    company.Description = Convert.ToString(dataRow["Descripcion"]);
                    // An empty Activo cell (DBNull) defaults to enabled; otherwise the cell value
                    // is converted, so text "False" gives false and text that is not a boolean
                    // throws into the catch below.
                    company.Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"]);

                    return company;
                }).ToList();

                if (manufacturers.Count <= 0 || manufacturers == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse() { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows go in through one SaveChangesAsync, so if any row fails none are saved
                // and the catch reports the error.
                _context.Deliver.AddRange(manufacturers);
                await _context.SaveChangesAsync();
                _excelData.DeleteFile(fullFilePath);

                return new JsonResponse() { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                // The file is also deleted on failure, and the exception is returned inside the
                // JsonResponse instead of being rethrown.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse() { Success = false, Exception = ex, Message = ex.Message };
            }
        }
        public async Task<IEnumerable<Basic_DataTable>> GetListDeliversDataTable()
        {
            // Task.Run only builds the query; it runs against the database when the caller
            // enumerates it, taking the register and update dates from SystemFields.
            return await Task.Run(() =>
            {
                return from delivers in _context.Deliver
                       select new Basic_DataTable()
                       {
                           Id = delivers.Id,
                           Name = delivers.CompanyName,
                           Description = delivers.Description,
                           Register = delivers.SystemFields.CreationDate,
                           LastUpdate = delivers.SystemFields.ModificationDate,
                           Enable = delivers.Enable
                       };
            });
        }

        public async Task<IQueryable<Deliver>> List()
        {
            return await Task.Run(() => from deliver in _context.Deliver select deliver);
        }
        public async Task<IQueryable<Deliver>> GetList()
        {
            // Unlike List, which returns every row, this keeps only enabled Deliver rows.
            return await Task.Run(() => from deliver in _context.Deliver where deliver.Enable == true select deliver);
        }

        public async Task Create(Deliver deliver)
        {
            _context.Deliver.Add(deliver);
            await _context.SaveChangesAsync();
        }

        public async Task<Deliver> Details(int id)
        {
            return await _context.Deliver.Where(deliver => deliver.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(Deliver deliver)
        {
            // Attaches a possibly detached entity and marks every property modified, so all
            // columns are overwritten with the passed values.
            _context.Entry(deliver).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Loaded first so the context tracks the entity before Remove.
            var deliver = await Details(id);
            _context.Deliver.Remove(deliver);
            await _context.SaveChangesAsync();
        }

        protected virtual void Dispose(bool disposed)
        {
            // The flag makes repeated calls do nothing; the context is disposed only on the
            // explicit path, since from the finalizer other managed objects may already be
            // finalized.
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
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path skips disposing the context and only sets the flag.
        /// </summary>
        ~Deliver_Framework() => Dispose(false);
    }
}
