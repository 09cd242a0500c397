/*
 * Reads and writes ProductTypeDiscount records, each linking a product to a product discount,
 * through one database context created in the constructor and released by Dispose. Create and
 * CreateRange replace the Product and ProductDiscount references on incoming records with
 * instances loaded by Id from the same context. Saving therefore links existing rows instead of
 * inserting the referenced objects as new ones. Lookups come in synchronous and asynchronous
 * forms, and GetList returns a deferred query that must be enumerated before disposal.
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
    public class ProductTypeDiscount_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;
        
        /// <summary>
        /// ProductTypeDiscount_Framework Constructor.
        /// </summary>
        public ProductTypeDiscount_Framework()
        {
            _context = new ServerDbContext();
        }
        /// <summary>
        /// Gets the discount async.
        /// </summary>
        /// <param name="id">Entity's identifier.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task<ProductTypeDiscount> GetDiscount(int id)
        {
            // Returns null when no record has the given Id.
            return await _context.ProductTypeDiscount.Where(product => product.Id == id).FirstOrDefaultAsync();
        }

        public async Task<IQueryable<ProductTypeDiscount>> GetList()
        {
            // Only builds the query; rows are fetched when the caller enumerates it, which needs
            // the context to still be alive.
            return await Task.Run(() => _context.ProductTypeDiscount.Select(productTypeDiscount => productTypeDiscount));
        }

        /// <summary>
        /// Create async.
        /// </summary>
        /// <param name="productTypeDiscount">to create.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Create(ProductTypeDiscount productTypeDiscount)
        {
            // The incoming Product and ProductDiscount must be non-null, since their Ids are read
            // here. If no row matches an Id, the reference becomes null.
            productTypeDiscount.Product = _context.Product.FirstOrDefault(p => p.Id == productTypeDiscount.Product.Id);
            productTypeDiscount.ProductDiscount = _context.ProductDiscount.FirstOrDefault(p => p.Id == productTypeDiscount.ProductDiscount.Id);
            _context.ProductTypeDiscount.Add(productTypeDiscount);
            await _context.SaveChangesAsync();
        }
        public async Task CreateRange(List<ProductTypeDiscount> productTypeDiscounts)
        {
            // Resolves both references for each record, costing two queries per record, so three
            // records make six lookups before one save writes them all.
            productTypeDiscounts.ForEach(x =>
            {
                x.Product = _context.Product.FirstOrDefault(p => p.Id == x.Product.Id);
                x.ProductDiscount = _context.ProductDiscount.FirstOrDefault(p => p.Id == x.ProductDiscount.Id);
            });

            _context.ProductTypeDiscount.AddRange(productTypeDiscounts);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Details.
        /// </summary>
        /// <param name="id">Entity's identifier.</param>
        /// <returns>The <see cref="ProductTypeDiscount"/>.</returns>
        public ProductTypeDiscount Details(int id)
        {
            // Synchronous lookup that returns null when the Id is not found.
            return  _context.ProductTypeDiscount.Where(productTypeDiscount => productTypeDiscount.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Discounts of a product.
        /// </summary>
        /// <param name="id">product Id.</param>
        /// <returns>The list of <see cref="ProductTypeDiscount"/>.</returns>
        public List<ProductTypeDiscount> Detailsfilter(int id)
        {
            // Filters on the linked product's Id; returns an empty list when that product has no
            // discounts.
            return _context.ProductTypeDiscount.Where(productTypeDiscount => productTypeDiscount.Product.Id == id).ToList();
        }

        /// <summary>
        /// Asynchronous counterpart of Details with the same null-on-missing result.
        /// </summary>
        public async Task<ProductTypeDiscount> DetailsAsync(int id)
        {
            return await _context.ProductTypeDiscount.Where(productTypeDiscount => productTypeDiscount.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Edit async.
        /// </summary>
        /// <param name="productTypeDiscount">to edit.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task Edit(ProductTypeDiscount productTypeDiscount)
        {
            // Writes all mapped columns of the passed object, which may be detached, as in the
            // other Edit.
            _context.Entry(productTypeDiscount).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Delete async.
        /// </summary>
        /// <param name="productTypeDiscounts">to delete.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        public async Task RemoveList(List<ProductTypeDiscount> productTypeDiscounts)
        {
            // Each item is re-loaded by Id through Details and removed, with a save after every
            // item. If a later item fails, earlier deletions are already committed.
            foreach (var item in productTypeDiscounts)
            {
                var prefixStatus = Details(item.Id);
                _context.ProductTypeDiscount.Remove(prefixStatus);
                await _context.SaveChangesAsync();
            }
        }
        /// <summary>
        /// Same pattern as the other class: true releases the context, false (from the finalizer)
        /// skips it, and the flag makes repeat calls do nothing.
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

        /// <summary>
        /// IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ProductTypeDiscount_Framework destructor.
        /// </summary>
        ~ProductTypeDiscount_Framework()
        {
            Dispose(false);
        }
    }
}
