/*
 * Reads and writes ProductTypePrice rows through one ServerDbContext that each instance creates
 * and releases when disposed. The query methods either return deferred IQueryable results, which
 * only hit the database when enumerated and so must be consumed before Dispose, or load lists and
 * single rows at once. Create and CreateRange replace the Product and TypePrice objects the caller
 * passed with the stored rows of the same Id, so the caller only needs to set those Ids before
 * inserting.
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
    public class ProductTypePrice_Framework : IDisposable
    {
        private readonly ServerDbContext _context;

        public ProductTypePrice_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Task.Run only builds the query here; no rows are read until the caller enumerates the
        /// returned IQueryable.
        /// </summary>
        public async Task<IQueryable<ProductTypePrice>> GetList()
        {
            return await Task.Run(() => from producttypeprice in _context.ProductTypePrice
                                        select producttypeprice);
        }

        public async Task<IQueryable<ProductTypePrice>> PricesProduct(int id)
        {
            return await Task.Run(() => from producttypeprice in _context.ProductTypePrice
                                        where producttypeprice.Product.Id == id
                                        select producttypeprice);
        }

        /// <summary>
        /// Same filter as PricesProduct but run at once into a list; an id with no prices gives an
        /// empty list.
        /// </summary>
        public List<ProductTypePrice> Detailsfilter(int id)
        {
            return _context.ProductTypePrice.Where(product => product.Product.Id == id).ToList();
        }

        public List<ProductTypePrice> DetailsfilterVendor(int id)
        {
            // Narrows Detailsfilter to prices whose TypePrice Id is 1, 4 or 5.
            return _context.ProductTypePrice.Where(product => product.Product.Id == id).Where(product => product.TypePrice.Id == 1 || product.TypePrice.Id == 4 || product.TypePrice.Id == 5).ToList();
        }

        public async Task Create(ProductTypePrice producttypeprice)
        {
            // Looking up the stored Product and TypePrice by Id makes the insert point at existing
            // rows; an Id that matches nothing leaves that reference null, and a null Product or
            // TypePrice passed in throws when its Id is read.
            producttypeprice.Product = _context.Product.FirstOrDefault(p => p.Id == producttypeprice.Product.Id);
            producttypeprice.TypePrice = _context.TypePrice.FirstOrDefault(p => p.Id == producttypeprice.TypePrice.Id);

            _context.ProductTypePrice.Add(producttypeprice);
            await _context.SaveChangesAsync();
        }

        public async Task CreateRange(List<ProductTypePrice> producttypeprice)
        {
            // Each lookup is its own query, so a list of n items runs 2n queries before one
            // SaveChangesAsync inserts them all.
            producttypeprice.ForEach(x =>
            {
                x.Product = _context.Product.FirstOrDefault(p => p.Id == x.Product.Id);
                x.TypePrice = _context.TypePrice.FirstOrDefault(p => p.Id == x.TypePrice.Id);
            });

            _context.ProductTypePrice.AddRange(producttypeprice);
            await _context.SaveChangesAsync();
        }

        public ProductTypePrice Details(int id)
        {
            return _context.ProductTypePrice.Where(producttypeprice => producttypeprice.Id == id).FirstOrDefault();
        }

        public async Task<ProductTypePrice> GetPrice(int id) =>
           await _context.ProductTypePrice.Where(product => product.Id == id).FirstOrDefaultAsync();

        public async Task<ProductTypePrice> DetailsAsync(int id) =>
            await _context.ProductTypePrice.Where(productTypePrice => productTypePrice.Id == id).FirstOrDefaultAsync();

        public async Task Edit(ProductTypePrice producttypeprice)
        {
            // Marking the whole detached entity as modified writes every column, including any the
            // caller left at its default.
            _context.Entry(producttypeprice).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task RemoveList(List<ProductTypePrice> producttypeprice)
        {
            foreach (var item in producttypeprice)
            {
                // Each row is reloaded by Id so the context removes an instance it tracks; saving
                // inside the loop means a failure partway keeps the removals already made.
                var prefixStatus = Details(item.Id);
                _context.ProductTypePrice.Remove(prefixStatus);
                await _context.SaveChangesAsync();
            }
        }


        private bool dispose = false;

        /// <summary>
        /// Only the explicit Dispose call (true) releases the context; the finalizer passes false
        /// and leaves it alone.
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

        ~ProductTypePrice_Framework() => Dispose(false);
    }
}
