/*
 * Manages supplier rows through one Entity Framework context and bulk-imports suppliers from an
 * uploaded spreadsheet. BulkLoadAsync saves the upload to disk through the Excel reader and reads
 * it into rows. It maps each row's named columns to a Supplier and inserts them all in one
 * SaveChanges. Once it has a file path, it deletes the saved file whether the load succeeds, finds
 * no rows or throws. Lookups return null when nothing matches, and several list methods return
 * queries that have not run yet, which must be enumerated before Dispose. Password-change state is
 * read and written by AspNetUserId rather than by the numeric Id.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Supplier_Framework : IDisposable
    {
        /// <summary>
        /// Saves uploads to disk and reads spreadsheets. Dispose does not release it; only the
        /// context is disposed.
        /// </summary>
        private readonly GenericExcelDataReader _excelData;
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public Supplier_Framework()
        {
            _excelData = new GenericExcelDataReader();
            _context = new ServerDbContext();
        }

        public async Task<IEnumerable<Supplier_DataTable>> GetListSuppliersDataTable()
        {
            return await Task.Run(() =>
            {
                // The concatenation is translated to SQL, so a first name and a last name become
                // "first last" in the single ContactName column. Task.Run only builds the query;
                // it runs when the caller enumerates it.
                return _context.Supplier
                .Select(supplier => new Supplier_DataTable
                {
                    Id = supplier.Id,
                    Company = supplier.Company,
                    ContactName = (supplier.FirstName + " " + supplier.LastName),
                    BusinessPhone = supplier.BusinessPhone,
                    FaxNumber = supplier.FaxNumber,
                    Notes = supplier.Notes,
                    Enable = supplier.Enable,
                    Email = supplier.Email
                });
            });
        }

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            var fullFilePath = string.Empty;

            try
            {
                // An empty path ends the load before any read, and in that case no file exists to
                // delete.
                fullFilePath = _excelData.SaveFile(postedFileBase);

                if (string.IsNullOrEmpty(fullFilePath)) return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };
                EnumerableRowCollection<DataRow> dataTable = _excelData.ExcelToDataTable(fullFilePath);

                // Column names must match the sheet headers exactly, because a missing column
                // makes the DataRow indexer throw and sends the load to the catch block. An empty
                // CP cell becomes 0, and an empty Activo cell becomes true, so an imported row
                // with no Activo value is enabled.
                List<Supplier> customers = dataTable.Select(dataRow => new Supplier()
                {
                    Company = Convert.ToString(dataRow["Company"]),
                    FirstName = Convert.ToString(dataRow["Nombre"]),
                    LastName = Convert.ToString(dataRow["Apellido"]),
                    BusinessPhone = Convert.ToString(dataRow["Tel_compania"]),
                    MobilePhone = Convert.ToString(dataRow["Tel_contacto"]),
                    Address = Convert.ToString(dataRow["Direccion"]),
                    City = Convert.ToString(dataRow["Ciudad"]),
                    State_Province = Convert.ToString(dataRow["Estado"]),
                    PostalCode = Convert.ToInt32((dataRow["CP"] is DBNull) ? 0 : dataRow["CP"]),
                    Country_Region = Convert.ToString(dataRow["Pais"]),
                    WebPage = Convert.ToString(dataRow["Pagina_web"]),
                    Notes = Convert.ToString(dataRow["Notas"]),
                    Email = Convert.ToString(dataRow["Email"]),
                    Enable = Convert.ToBoolean((dataRow["Activo"] is DBNull) ? true : dataRow["Activo"])
                }).ToList();

                if (customers.Count <= 0 || customers == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows are inserted in one SaveChanges. A failure on any row therefore stores
                // none of them, and the catch block reports it.
                _context.Supplier.AddRange(customers);
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);

                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };


            }
            catch (Exception ex)
            {
                // fullFilePath is still empty here if SaveFile itself threw. The exception and its
                // message go back in the response instead of propagating to the caller.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        public async Task<IQueryable<Supplier>> ListSuppliers()
        {
            return await Task.Run(() =>
            {
                // Unlike GetList, this keeps only enabled suppliers, and the query does not run
                // until it is enumerated.
                return _context.Supplier.Where(supplier => supplier.Enable == true);
            });
        }

        public async Task<IQueryable<Supplier>> GetList()
        {
            return await Task.Run(() =>
            {
                return _context.Supplier.Select(supplier => supplier);
            });
        }

        public async Task Create(Supplier supplier)
        {
            _context.Supplier.Add(supplier);
            await _context.SaveChangesAsync();
        }

        public async Task<Supplier> FindSupplierByAspNetUserId(string aspNetUser_Id)
        {
            return await _context.Supplier.Where(supplier => supplier.AspNetUserId == aspNetUser_Id).FirstOrDefaultAsync();
        }

        public async Task<Supplier> FindSupplierByEmial(string email)
        {
            return await _context.Supplier.Where(supplier => supplier.Email == email).FirstOrDefaultAsync();
        }

        public async Task<bool> SupplierHasChangedPassword(string aspNetUser_Id) {
            // Returns false when no supplier has this AspNetUserId, since false is the default
            // value of bool.
            return await _context.Supplier.Where(supplier => supplier.AspNetUserId == aspNetUser_Id).Select(supplier => supplier.PasswordChanged).FirstOrDefaultAsync();
        }

        public async Task<Supplier> Details(int id)
        {
            return await _context.Supplier.Where(supplier => supplier.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(Supplier supplier)
        {
            _context.Entry(supplier).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// supplierId is matched against AspNetUserId, not the numeric Id. The entity found is
        /// already tracked, so marking it Modified writes all of its columns, not just
        /// PasswordChanged.
        /// </summary>
        public async Task UpdtePassword(string supplierId, bool isChanged)
        {
            var Supplier = await FindSupplierByAspNetUserId(supplierId);
            Supplier.PasswordChanged = isChanged;

            _context.Entry(Supplier).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            Supplier supplier = await Details(id);
            _context.Supplier.Remove(supplier);
            await _context.SaveChangesAsync();
        }


        #region MÉTODOS PARA DISPOSE
        /// <summary>
        /// Repeated calls do nothing after the first. The context is released only on the Dispose
        /// path, never from the finalizer, where managed objects may already have been finalized.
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

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Supplier_Framework()
        {
            Dispose(false);
        }
        #endregion
    }
}
