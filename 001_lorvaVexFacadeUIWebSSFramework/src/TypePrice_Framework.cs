/*
 * Manages TypePrice rows through a per-instance ServerDbContext and imports them in bulk from an
 * uploaded Excel file through a GenericExcelDataReader. BulkLoadAsync saves the upload, reads it
 * into a table and maps each row to a TypePrice. It inserts all mapped rows with a single
 * SaveChangesAsync and reports the outcome as a JsonResponse instead of throwing. The temporary
 * file is deleted on each exit path once it has been saved. Other methods list enabled entities,
 * list all rows for a table view, and create, fetch, update and delete single rows.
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
    public class TypePrice_Framework : IDisposable
    {
        #region Constructor
        private readonly ServerDbContext _context;
        /// <summary>
        /// Used only by BulkLoadAsync to save, read and delete the uploaded file.
        /// </summary>
        private readonly GenericExcelDataReader _excelData;
        public TypePrice_Framework()
        {
            this._context = new ServerDbContext();
            this._excelData = new GenericExcelDataReader();
        }
        #endregion
        #region BulkLoad
        /// <summary>
        /// importa un archivo en excel con los datos a cargar en la base de datos
        /// </summary>
        /// <param name="postedFileBase"></param>
        /// <returns></returns>
        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            // Declared outside the try so the catch block can still delete a file that was saved
            // before the failure.
            var fullFilePath = string.Empty;
            try
            {
                fullFilePath = _excelData.SaveFile(postedFileBase);
                // An empty path means the save failed, so there is no file to clean up and the
                // method returns at once.
                if (string.IsNullOrEmpty(fullFilePath)) return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                #region Mapping dataRow -Product
                // Columns are read by header name. Convert.ToString turns an empty (DBNull) Nombre
                // or Descripcion into "". A blank Activo cell becomes true. Text such as "false"
                // becomes false, while text such as "0" makes Convert.ToBoolean throw
                // FormatException, which ends in the catch block.
                List<lorvaVex.Facade.UI.Web.SS.Models.Models.TypePrice> productprice = dataTable
                .Select(dataRow => new lorvaVex.Facade.UI.Web.SS.Models.Models.TypePrice()
                {
                    Name = Convert.ToString(dataRow["Nombre"]),
                    Description = Convert.ToString(dataRow["Descripcion"]),
                    Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"]),
                })
                .ToList();
                #endregion
                // ToList never yields null, so the Count test decides. A sheet with no data rows
                // deletes the file and returns a failure.
                if (productprice.Count <= 0 || productprice == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }
                // All rows are added first and then saved in one call. If the save throws, the
                // catch block reports the exception message.
                _context.TypePrice.AddRange(productprice);
                await _context.SaveChangesAsync();

                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                // Cleans up the saved file and returns both the exception and its message to the
                // caller.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }

        }
        #endregion

        #region Methods
        #region Methods SelectsTypePrice
        /// <summary>
        /// lee los tipos de precio para la tabla
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<Basic_DataTable>> GetListTypePriceDataTable()
        {
            // Deferred query over every row, enabled or not.
            return await Task.Run(() => GetBasicDataTable());
        }
        #endregion

        #region Methods Regular Boxcondition
        /// <summary>
        /// Unlike the table listing, this returns only rows with Enable set to true. The query is
        /// still deferred until enumeration.
        /// </summary>
        public async Task<IQueryable<TypePrice>> GetListTypePrice()
        {
            return await Task.Run(() => from typeprice in this._context.TypePrice
                                        where typeprice.Enable == (true)
                                        select typeprice);
        }
        public async Task Create(TypePrice typePrice)
        {
            _context.TypePrice.Add(typePrice);
            await _context.SaveChangesAsync();
        }
        public async Task<TypePrice> Details(int id)
        {
            // Returns null when no row has this Id.
            return await _context.TypePrice.Where(typePrice => typePrice.Id == id).FirstOrDefaultAsync();
        }
        public async Task Edit(TypePrice typePrice)
        {
            // Marks every column modified, so typePrice must carry all values and its Id.
            _context.Entry(typePrice).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        public async Task Delete(int id)
        {
            // Reuses Details, so an unknown Id gives null, and Remove then raises an exception
            // from Entity Framework.
            var typePrice = await Details(id);
            _context.TypePrice.Remove(typePrice);
            await _context.SaveChangesAsync();
        }
        #endregion
        #endregion
        #region Disposable
        private bool dispose = false;

        /// <summary>
        /// Only the context is released here, and only on the explicit Dispose path. The flag keeps
        /// a second call from doing anything.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
            {
                if (disposed)
                {
                    this._context.Dispose();
                }
                dispose = true;
            }
        }

        public void Dispose()
        {

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~TypePrice_Framework()
        {
            Dispose(false);
        }
        #endregion
        /// <summary>
        /// Maps each TypePrice to a table row. CreationDate goes to Register and ModificationDate
        /// goes to LastUpdate.
        /// </summary>
        private IQueryable<Basic_DataTable> GetBasicDataTable()
        {
            return from typePrice in _context.TypePrice
                   select (new Basic_DataTable()
                   {
                       Id = typePrice.Id,
                       Name = typePrice.Name,
                       Description = typePrice.Description,
                       Register = typePrice.SystemFields.CreationDate,
                       LastUpdate = typePrice.SystemFields.ModificationDate,
                       Enable = typePrice.Enable,
                   });
        }
    }
}
