/*
 * Manages Seller rows over one ServerDbContext owned by each instance, plus a
 * GenericExcelDataReader used only for bulk import. Reads come back as deferred queries: all
 * sellers, only enabled sellers, or a projection into Supplier_DataTable rows. BulkLoadAsync saves
 * the uploaded workbook to disk, turns each sheet row into a Seller, inserts them with one
 * SaveChangesAsync and tries to delete the saved file on every exit after saving, including
 * failures. Create, Edit and Delete each write one row and save immediately.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Seller_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData = new GenericExcelDataReader();

        public Seller_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Maps sellers onto the supplier grid shape: first and last name joined with a space into
        /// ContactName, and Address shown as Notes; the projection runs as SQL when enumerated.
        /// </summary>
        public async Task<IQueryable<Supplier_DataTable>> GetListSelleresDataTable()
        {
            return await Task.Run(() => from seller in _context.Seller
                                        select new Supplier_DataTable()
                                        {
                                            Id = seller.Id,
                                            ContactName = seller.Name + " " + seller.LastName,
                                            BusinessPhone = seller.Phone,
                                            Email = seller.Email,
                                            Notes = seller.Address,
                                            Enable = seller.Enable
                                        });
        }

        public async Task<IQueryable<Seller>> ListSeller()
        {
            // Keeps only sellers whose Enable is true; the filter runs when the query is
            // enumerated.
            return await Task.Run(() => from seller in _context.Seller
                                        where seller.Enable == true
                                        select seller);
        }

        /// <summary>
        /// Loads sellers from the first sheet of an Excel file with the columns Nombre, Apellido,
        /// Email, Telefono, Celular, Direccion, Ciudad, Estado, CP, Pais and Activo, as
        /// Supplier_Framework does for suppliers; a blank CP is stored as null and a blank Activo as true.
        /// </summary>
        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            // Declared before the try so the catch can delete whatever file was saved; it stays
            // empty if SaveFile itself throws.
            var fullFilePath = string.Empty;
            try
            {
                fullFilePath = _excelData.SaveFile(postedFileBase);
                if (string.IsNullOrEmpty(fullFilePath)) return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                // Columns are read by header name, so a sheet missing any of them throws and ends
                // in the catch; Convert.ToString turns a blank text cell into an empty string
                // rather than null, and a CP holding non-numeric text makes Convert.ToInt32 throw,
                // failing the whole upload.
                var sellers = _excelData.ExcelToDataTable(fullFilePath).Select(dataRow => new Seller()
                {
                    Name = Convert.ToString(dataRow["Nombre"]),
                    LastName = Convert.ToString(dataRow["Apellido"]),
                    Email = Convert.ToString(dataRow["Email"]),
                    Phone = Convert.ToString(dataRow["Telefono"]),
                    MobilePhone = Convert.ToString(dataRow["Celular"]),
                    Address = Convert.ToString(dataRow["Direccion"]),
                    City = Convert.ToString(dataRow["Ciudad"]),
                    State_Province = Convert.ToString(dataRow["Estado"]),
                    PostalCode = dataRow["CP"] is DBNull ? (int?)null : Convert.ToInt32(dataRow["CP"]),
                    Country_Region = Convert.ToString(dataRow["Pais"]),
                    Enable = Convert.ToBoolean((dataRow["Activo"] is DBNull) ? true : dataRow["Activo"])
                }).ToList();

                // A count can't be negative, so this only catches a sheet with headers but no data
                // rows.
                if (sellers.Count <= 0)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows go in through one SaveChangesAsync, which runs in a single transaction,
                // so a database error leaves none of them saved.
                _context.Seller.AddRange(sellers);
                await _context.SaveChangesAsync();
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                // Reached on a read, conversion or save failure alike; the exception is returned
                // inside the JsonResponse instead of being rethrown.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        public async Task<IQueryable<Seller>> GetList()
        {
            return await Task.Run(() => from seller in _context.Seller
                                        select seller);
        }

        public async Task Create(Seller seller)
        {
            _context.Seller.Add(seller);
            await _context.SaveChangesAsync();
        }

        public async Task<Seller> Details(int id) =>
            await _context.Seller.Where(seller => seller.Id == id).FirstOrDefaultAsync();

        public async Task Edit(Seller seller)
        {
            // The whole entity is marked modified, so every column is overwritten with the values
            // passed in.
            _context.Entry(seller).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // If no seller has this id, Details returns null and Remove throws.
            var seller = await Details(id);
            _context.Seller.Remove(seller);
            await _context.SaveChangesAsync();
        }

        private bool dispose = false;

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

        ~Seller_Framework() => Dispose(false);
    }
}
