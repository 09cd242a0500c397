/*
 * Manages CustomerDisc records through a ServerDbContext owned by the instance, and bulk-imports
 * them from an uploaded Excel file. BulkLoadAsync saves the upload with GenericExcelDataReader,
 * reads it into a DataTable, maps each row to a CustomerDisc and inserts them all in one
 * SaveChangesAsync. It deletes the file once a path is known and reports the outcome as a
 * JsonResponse instead of throwing. The query methods return deferred IQueryables over the
 * context, so callers must enumerate them before disposing. Create, Edit and Delete save at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class CustomerDisc_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;

        private bool dispose = false;

        public CustomerDisc_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        /// <summary>
        /// The sheet must have the columns "Nombre", "Descripcion" and "Activo".
        /// </summary>
        public async Task<JsonResponse> BulkLoadAsync(System.Web.HttpPostedFileBase postedFileBase)
        {
            var fullFilePath = string.Empty;
            try
            {

                fullFilePath = _excelData.SaveFile(postedFileBase);
                // An empty path means the upload was not stored, so there is no file to delete.
                if (string.IsNullOrEmpty(fullFilePath)) return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);


                // "Nombre" is converted to the integer Discount and "Descripcion" becomes Name,
                // while an empty "Activo" defaults to enabled. For example, a row of "10", "Gold"
                // and empty gives Discount 10, Name "Gold" and Enable true, and a non-numeric
                // "Nombre" throws and ends up in the catch.
                var categories = dataTable.Select(dataRow => new CustomerDisc
                {
                    Discount = Convert.ToInt32(dataRow["Nombre"]),
                    Name = Convert.ToString(dataRow["Descripcion"]),
                    Enable = Convert.ToBoolean(dataRow["Activo"] is System.DBNull ? true : dataRow["Activo"])
                }).ToList();

                if (categories.Count <= 0 || categories == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                _context.CustomerDisc.AddRange(categories);

                // Inserts all rows in one SaveChangesAsync, so if that save fails none of the rows
                // are stored.
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);

                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }

            catch (Exception ex)
            {
                // Any failure while reading, converting or saving lands here; the file is removed
                // and the exception is returned along with its message.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        /// <summary>
        /// Shapes discounts for the shared data table: the discount number as text goes into Name,
        /// the discount's Name into Description, and the dates come from SystemFields.
        /// </summary>
        public async Task<IQueryable<Basic_DataTable>> GetListCustomerDiscDataTable()
        {
            return await Task.Run(() =>
            {
                return from customerDisc in _context.CustomerDisc
                       select new Basic_DataTable
                       {
                           Id = customerDisc.Id,
                           Name = customerDisc.Discount.ToString(),
                           Description = customerDisc.Name,
                           Register = customerDisc.SystemFields.CreationDate,
                           LastUpdate = customerDisc.SystemFields.ModificationDate,
                           Enable = customerDisc.Enable
                       };
            });
        }

        /// <summary>
        /// Returns only enabled discounts, still as a deferred query.
        /// </summary>
        public async Task<IQueryable<CustomerDisc>> ListCustom()
        {
            return await Task.Run(() =>
            {
                return from customerDisc in _context.CustomerDisc
                       where customerDisc.Enable == true
                       select customerDisc;
            });
        }      
        public async Task Create(CustomerDisc customerDisc)
        {
            _context.CustomerDisc.Add(customerDisc);
            await _context.SaveChangesAsync();
        }

        public async Task<CustomerDisc> Details(int id)
        {
            return await _context.CustomerDisc
                .Where(customerDisc => customerDisc.Id == id)
                .FirstOrDefaultAsync();
        }

        public async Task Edit(CustomerDisc customerDisc)
        {
            _context.Entry(customerDisc).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Loads the entity through this same context so that Remove works on a tracked object.
            var customerDisc = await Details(id);
            _context.CustomerDisc.Remove(customerDisc);
            await _context.SaveChangesAsync();
        }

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

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes false so that the finalizer does not touch the context.
        /// </summary>
        ~CustomerDisc_Framework()
        {
            Dispose(false);
        }
    }
}
