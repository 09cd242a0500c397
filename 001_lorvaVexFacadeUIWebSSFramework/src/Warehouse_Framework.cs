/*
 * Provides warehouse data access over one Entity Framework context created in the constructor:
 * index listings with product counts and optional text search, an active-only list, single
 * lookups, create, edit and delete, and bulk import from an uploaded Excel sheet. Every method
 * shares that context, so queries returned without being materialized depend on it staying alive
 * until the caller enumerates them. The instance must be disposed to release the context.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Warehouse_Framework : IDisposable
    {
        #region Constructor y Destructor

        private readonly ServerDbContext _context;
        private readonly GenericExcelDataReader _excelData;
        private bool dispose = false;
        public Warehouse_Framework()
        {
            _context = new ServerDbContext();
            _excelData = new GenericExcelDataReader();
        }

        #endregion
        public async Task<IEnumerable<WarehouseIndex_ViewModel>> GetDetailsHomeAsync(string search)
        {
            // Task.Run only builds the query here; the database is not read until the caller
            // enumerates the result.
            var warehouses = await Task.Run(() =>
            {
                return _context.Warehouse.Select(warehouse => new
                {
                    warehouse,
                    prodWare = warehouse.ProductWarehouse.DefaultIfEmpty()
                }).Select(x => new WarehouseIndex_ViewModel
                {
                    Id = x.warehouse.Id,
                    Name = x.warehouse.Name,
                    Description = x.warehouse.Description,
                    Enable = x.warehouse.Enable,
                    TotalProducts = x.warehouse.ProductWarehouse.Count()
                });
            });

            if (!string.IsNullOrWhiteSpace(search))
            {
                // The search is composed onto the same query as a case-insensitive substring match
                // on name or description. For example, "nor" matches a warehouse named "Bodega
                // Norte".
                warehouses = warehouses
                    .Where(warehouse => (warehouse.Name.ToLower().Contains((search.ToLower() ?? ""))) ||
                                       (warehouse.Description.ToLower().Contains((search.ToLower() ?? ""))));
            }
            return warehouses;
        }


        /// <summary>
        /// Carga masiva.
        /// </summary>
        /// <param name="postedFileBase"></param>
        /// <returns></returns>
        public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
        {
            string fullFilePath = string.Empty;
            try
            {
                // Once the upload is on disk, each exit path below deletes it again: empty sheet,
                // success or exception.
                fullFilePath = _excelData.SaveFile(postedFileBase);
                if (string.IsNullOrEmpty(fullFilePath))
                    return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };

                var dataTable = _excelData.ExcelToDataTable(fullFilePath);
                // Columns are read by their header names "Nombre", "Descripcion" and "Activo". An
                // empty Activo cell (DBNull) defaults to enabled. Any other value goes through
                // Convert.ToBoolean, so text that does not parse throws and ends in the catch
                // below.
                var warehouses = dataTable.Select(dataRow => new Models.Models.Warehouse()
                {
                    Name = System.Convert.ToString(dataRow["Nombre"]),
                    Description = System.Convert.ToString(dataRow["Descripcion"]),
                    Enable = System.Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"]),
                }).ToList();

                // A sheet with no data rows reports failure without touching the database.
                if (warehouses == null || warehouses.Count <= 0)
                {
                    _excelData.DeleteFile(fullFilePath);
                    return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
                }

                // All rows are inserted with a single SaveChangesAsync, so one row that fails to
                // save stops the whole batch and the error is returned.
                _context.Warehouse.AddRange(warehouses);
                await _context.SaveChangesAsync();
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
            }
            catch (Exception ex)
            {
                // Cleans up the file before turning the exception into a failure response that
                // carries it.
                _excelData.DeleteFile(fullFilePath);
                return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
            }
        }

        /// <summary>
        /// Listar los Almacenes activos.
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<Models.Models.Warehouse>> ListWarehouses()
        {
            // Only enabled warehouses are returned, as a deferred query.
            return await Task.Run(() => _context.Warehouse.Where(warehouse => warehouse.Enable == true));
        }

        /// <summary>
        /// Returns the full index projection with no search filter applied.
        /// </summary>
        public async Task<IQueryable<WarehouseIndex_ViewModel>> GetList() => await Task.Run(BuildIndexQuery);

        /// <summary>
        /// TotalProducts counts the warehouse's ProductWarehouse rows and is zero for a warehouse
        /// with no products.
        /// </summary>
        private IQueryable<WarehouseIndex_ViewModel> BuildIndexQuery()
        {
            return _context.Warehouse.Select(warehouse => new
            {
                warehouse,
                prodWare = warehouse.ProductWarehouse.DefaultIfEmpty()
            }).Select(x => new WarehouseIndex_ViewModel
            {
                Id = x.warehouse.Id,
                Name = x.warehouse.Name,
                Description = x.warehouse.Description,
                Enable = x.warehouse.Enable,
                TotalProducts = x.warehouse.ProductWarehouse.Count()
            });
        }
        /// <summary>
        /// Crear un nuevo almacén.
        /// </summary>
        /// <param name="warehouse"></param>
        /// <returns></returns>
        public async Task Create(Models.Models.Warehouse warehouse)
        {
            _context.Warehouse.Add(warehouse);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Obtener los detalles del almacén.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<Models.Models.Warehouse> Details(int id) => await _context.Warehouse.Where(warehouse => warehouse.Id == id).FirstOrDefaultAsync();

        /// <summary>
        /// Editar un almacén.
        /// </summary>
        /// <param name="warehouse"></param>
        /// <returns></returns>
        public async Task Edit(Models.Models.Warehouse warehouse)
        {
            // Marking the entity Modified attaches it and writes every mapped column on save. The
            // passed object must therefore carry all current values, not just the changed ones.
            _context.Entry(warehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Eliminar un almacén.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task Delete(int id)
        {
            // An id with no match gives null here, and Remove then throws.
            var warehouse = await Details(id);
            _context.Warehouse.Remove(warehouse);
            await _context.SaveChangesAsync();
        }

        protected virtual void Dispose(bool disposed)
        {
            // The flag makes repeated calls no-ops.
            if (!dispose)
            {
                if (disposed)
                {
                    // The context is released only on an explicit Dispose, because from the
                    // finalizer managed objects may already be finalized.
                    _context.Dispose();
                }
                dispose = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The context is already released, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        ~Warehouse_Framework()
        {
            // Passes false so the finalizer never touches managed objects.
            Dispose(false);
        }
    }
}
