/*
 * Manages sales channels with one Entity Framework context and an Excel reader, both created per
 * instance. BulkLoadAsync stores the uploaded spreadsheet, reads its rows into SalesChannel
 * objects, inserts them with one save and removes the stored file on each path after storing it.
 * The other methods list, create, edit and delete channels, and the private query projects
 * channels into grid rows with audit dates. Dispose releases the context.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class SalesChannel_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        /// <summary>
        /// Used only by BulkLoadAsync to store, read and delete the uploaded file.
        /// </summary>
        private readonly GenericExcelDataReader _excelData;
        private bool dispose = false;

        public SalesChannel_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        public async Task<System.Collections.Generic.IEnumerable<Basic_DataTable>> GetListSalesChannelDataTable()
        {
            return await Task.Run(SalesChannelDataTableQuery);
        }

        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            // Declared outside the try so the catch block can pass the path to DeleteFile.
            var fullFilePath = string.Empty;
            try
            {
                fullFilePath = _excelData.SaveFile(postedFileBase);
                // No path means the upload was not stored, so it returns failure without reading
                // anything.
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // Requires the columns Nombre, Descripcion and Activo, and a missing column throws
                // into the catch. A null Activo cell defaults to enabled. Any other value goes
                // through Convert.ToBoolean, so "True" becomes true and text it cannot parse
                // throws.
                var manufacturers = dataTable.Select(dataRow => new SalesChannel
                {
                    Name = Convert.ToString(dataRow["Nombre"]),
                    Description = Convert.ToString(dataRow["Descripcion"]),
                    Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"])
                }).ToList();
                // A sheet with no data rows gets the stored file deleted and a no-information
                // message.
                if (manufacturers.Count <= 0 || manufacturers == null)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows are added and then written with a single SaveChangesAsync call.
                _context.SalesChannel.AddRange(manufacturers);
                await _context.SaveChangesAsync();
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };

            }
            catch (Exception ex)
            {
                // Any failure in storing, reading, converting or saving is returned as an
                // unsuccessful response carrying the exception, not rethrown.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        public async Task<IQueryable<SalesChannel>> ListChannels()
        {
            // Only channels with Enable true are included, while GetList returns all of them.
            return await Task.Run(() => _context.SalesChannel.Where(salesChannel => salesChannel.Enable == true));
        }

        public async Task<IQueryable<SalesChannel>> GetList()
        {
            return await Task.Run(() => _context.SalesChannel.Select(salesChannel => salesChannel));
        }

        public async Task Create(SalesChannel salesChannel)
        {
            _context.SalesChannel.Add(salesChannel);
            await _context.SaveChangesAsync();
        }

        public async Task<SalesChannel> Details(int id)
        {
            return await _context.SalesChannel.Where(salesChannel => salesChannel.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(SalesChannel salesChannel)
        {
            // Marking the entity Modified attaches it and writes every column.
            _context.Entry(salesChannel).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // Loads the channel through Details so Remove receives an entity tracked by this
            // context.
            var salesChannel = await Details(id);
            _context.SalesChannel.Remove(salesChannel);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Same guard as ReturnOrder_Framework, where only a call with true disposes the context
        /// and the flag blocks repeats.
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

        ~SalesChannel_Framework()
        {
            Dispose(false);
        }

        private IQueryable<Basic_DataTable> SalesChannelDataTableQuery()
        {
            // Register and LastUpdate come from the channel's SystemFields creation and
            // modification dates.
            return _context.SalesChannel.Select(channel => new Basic_DataTable
            {
                Id = channel.Id,
                Name = channel.Name,
                Description = channel.Description,
                Register = channel.SystemFields.CreationDate,
                LastUpdate = channel.SystemFields.ModificationDate,
                Enable = channel.Enable
            });
        }
    }
}
