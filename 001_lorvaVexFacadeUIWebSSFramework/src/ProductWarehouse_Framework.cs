/*
 * Reads and writes ProductWarehouse rows, each linking a product to a warehouse with a quantity
 * and sub-location, through one ServerDbContext owned by the instance. Most write methods first
 * replace the incoming Product and Warehouse references with instances loaded by Id from the same
 * context. That way Entity Framework links to existing rows rather than adding the related
 * entities as new ones. Edit and UpdateRangeAsync load the stored row through Details before
 * changing it, while EditLZ and EditEntry attach the given object directly. The context is
 * released by Dispose or by the finalizer.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ProductWarehouse_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public ProductWarehouse_Framework()
        {
            _context = new ServerDbContext();
        }

        #region CRUD

        /// <summary>
        /// Task.Run only builds the IQueryable, and no rows are read here. The query runs when the
        /// caller enumerates it, so that has to happen before this instance is disposed.
        /// </summary>
        public async Task<IQueryable<ProductWarehouse>> GetListLocations(int productId)
        {
            return await Task.Run(() =>
            {
                return _context.ProductWarehouse
                                         .Where(prodWare => prodWare.Product.Id == productId);
            });
        }

        /// <summary>
        /// Returns the first link matching both the warehouse and the product, or null when none
        /// exists.
        /// </summary>
        public async Task<ProductWarehouse> GetListLocationByWarehouse(int warehouseId, int productId)
        {
            return await _context.ProductWarehouse
                                   .Where(prodWare => prodWare.Warehouse.Id == warehouseId
                                   && prodWare.Product.Id == productId).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Runs synchronously and loads every link for the given product into memory at once.
        /// </summary>
        public List<ProductWarehouse> Detailsfilter(int id) // id product
        {
            return _context.ProductWarehouse
                                .Where(prodWare => prodWare.Product.Id == id).ToList();
        }

        /// <summary>
        /// Both navigation properties must be set on the input, because their Ids are read. If
        /// either Id has no row, that reference becomes null before the insert.
        /// </summary>
        public async Task Create(ProductWarehouse productWarehouse)
        {
            productWarehouse.Product = await _context.Product
                .FirstOrDefaultAsync(x => x.Id == productWarehouse.Product.Id);

            productWarehouse.Warehouse = await _context.Warehouse
                .FirstOrDefaultAsync(x => x.Id == productWarehouse.Warehouse.Id);

            _context.ProductWarehouse.Add(productWarehouse);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Resolves references the same way as Create but with a synchronous lookup per item, then
        /// inserts all rows in a single save.
        /// </summary>
        public async Task CreateRangeAsync(List<ProductWarehouse> model)
        {

            model.ForEach(x =>
            {
                x.Product = _context.Product.FirstOrDefault(p => p.Id == x.Product.Id);
                x.Warehouse = _context.Warehouse.FirstOrDefault(w => w.Id == x.Warehouse.Id);
            });
            _context.ProductWarehouse.AddRange(model);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Each item must carry the Id of an existing row, because otherwise Details returns null
        /// and the next assignment throws. Changes are saved per item, so a failure midway leaves
        /// the earlier items already saved.
        /// </summary>
        public async Task UpdateRangeAsync(List<ProductWarehouse> modelList)
        {
            foreach (var item in modelList)
            {
                var productWarehouse = await Details(item.Id);
                productWarehouse.Product = await _context.Product
                   .FirstOrDefaultAsync(x => x.Id == item.Product.Id);

                productWarehouse.Warehouse = await _context.Warehouse
                    .FirstOrDefaultAsync(x => x.Id == item.Warehouse.Id);

                productWarehouse.Qty = item.Qty;
                productWarehouse.SubLocation = item.SubLocation;

                // Marks every scalar property modified, so all columns are written, not only Qty
                // and SubLocation.
                _context.Entry(productWarehouse).State = EntityState.Modified;
                await _context.SaveChangesAsync();
            }

        }
        /// <summary>
        /// Same steps as CreateRangeAsync.
        /// </summary>
        public async Task CreateList(List<ProductWarehouse> product_Warehouse)
        {
            product_Warehouse.ForEach(x =>
            {
                x.Product = _context.Product.FirstOrDefault(p => p.Id == x.Product.Id);
                x.Warehouse = _context.Warehouse.FirstOrDefault(w => w.Id == x.Warehouse.Id);
            });
            _context.ProductWarehouse.AddRange(product_Warehouse);
            await _context.SaveChangesAsync();
        }

        public async Task<ProductWarehouse> Details(int id)
        {
            return await _context.ProductWarehouse
                                    .Where(prodWare => prodWare.Id == id)
                                    .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Filters on the fixed warehouse Id 2 and returns null if the product has no row there.
        /// </summary>
        public async Task<ProductWarehouse> GetProductWarehouse(int productId)
        {
            return await _context.ProductWarehouse
                                   .Where(x => x.Product.Id == productId
                                   && x.Warehouse.Id == 2).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Compares wareouseid with the link row's own Id, not with Warehouse.Id.
        /// </summary>
        public async Task<ProductWarehouse> GetDefaulWarehouseByProduct(int productId, int wareouseid)
        {
            return await _context.ProductWarehouse
                                    .Where(productWarehouse => productWarehouse.Product.Id == productId
                                     && productWarehouse.Id == wareouseid).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Attaches the given object and marks it modified, so its values overwrite every scalar
        /// column. Its navigation references are not looked up again here.
        /// </summary>
        public async Task EditLZ(ProductWarehouse product_Warehouse)
        {
            _context.Entry(product_Warehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Edit(ProductWarehouse product_Warehouse)
        {
            var item = await Details(product_Warehouse.Id);
            item.Product = await _context.Product
                             .FirstOrDefaultAsync(x => x.Id == product_Warehouse.Product.Id);

            item.Warehouse = await _context.Warehouse
                .FirstOrDefaultAsync(x => x.Id == product_Warehouse.Warehouse.Id);
            // SetValues copies only scalar properties onto the tracked row, so the references
            // assigned just above are kept.
            _context.Entry(item).CurrentValues.SetValues(product_Warehouse);

            await _context.SaveChangesAsync();
        }

        public async Task EditEntry(ProductWarehouse product_Warehouse)
        {
            _context.Entry(product_Warehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Loads every link for the product and deletes them in one save. A product with no links
        /// removes nothing.
        /// </summary>
        public async Task RemoveList(int product_Id)
        {
            var list = await _context.ProductWarehouse.Where(x => x.Product.Id == product_Id).ToListAsync();
            _context.ProductWarehouse.RemoveRange(list);
            await _context.SaveChangesAsync();
        }

        #endregion CRUD

        #region Dispose

        /// <summary>
        /// Only the first call does any work. The context is disposed only when that call comes
        /// from Dispose with true.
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
        /// <summary>
        /// Passes false, so finalization only sets the flag and leaves the managed context alone.
        /// </summary>
        ~ProductWarehouse_Framework()
        {
            Dispose(false);
        }
        #endregion
    }
}
