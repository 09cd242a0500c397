/*
 * Reads and writes ProductAttribute rows through one ServerDbContext that each instance creates
 * and owns until it is disposed. Create and CreateRange swap each attribute's Product and
 * AttributeEnable for the instances this context loads by Id before saving. GetList returns a
 * deferred query, so it must be enumerated before Dispose. RemoveList removes each item by Id
 * through Details.
 */
using System;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using lorvaVex.Facade.UI.Web.SS.Models;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ProductAttribute_Framework : IDisposable
    {
        /// <summary>
        /// Shared by every method and disposed only by Dispose(true), so an instance must not be
        /// used after Dispose.
        /// </summary>
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public ProductAttribute_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IQueryable<ProductAttribute>> GetList()
        {
            return await Task.Run(() =>
            {
                // Task.Run only builds the query; the database is read when the caller enumerates
                // it.
                return _context.ProductAttribute.Select(productAttribute => productAttribute);
            });
        }

        public async Task Create(ProductAttribute productAttribute)
        {

            // The incoming Product must be non-null because only its Id is read. Linking the
            // tracked row keeps Add from inserting that Product as a new row. If no row has that
            // Id, the reference becomes null.
            productAttribute.Product = _context.Product.FirstOrDefault((p) => p.Id == productAttribute.Product.Id);
            productAttribute.AttributeEnable = _context.AttributeEnable.FirstOrDefault((p) => p.Id == productAttribute.AttributeEnable.Id);

            _context.ProductAttribute.Add(productAttribute);
            await _context.SaveChangesAsync();
        }

        public async Task CreateRange(List<ProductAttribute> productAttributes)
        {
            productAttributes.ForEach(x => {

                // The same lookup as in Create, done once per item before the single AddRange and
                // save.
                x.Product = _context.Product.FirstOrDefault((p) => p.Id == x.Product.Id);
                x.AttributeEnable = _context.AttributeEnable.FirstOrDefault((p) => p.Id == x.AttributeEnable.Id);
            });


            _context.ProductAttribute.AddRange(productAttributes);
            await _context.SaveChangesAsync();
        }

        public ProductAttribute Details(int id)
        {

            return _context.ProductAttribute.Where(productAttribute => productAttribute.Id == id)
                .FirstOrDefault();
        }

        public async Task<ProductAttribute> DetailsAsync(int id)
        {

            return await _context.ProductAttribute.Where(productAttribute => productAttribute.Id == id)
                .FirstOrDefaultAsync();
        }

        public async Task Edit(ProductAttribute productAttribute)
        {
            // Marking the entity Modified attaches it if it is untracked, and all its scalar
            // columns are written.
            _context.Entry(productAttribute).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }


        public async Task RemoveList(List<ProductAttribute> productAttributes)
        {
            foreach (var d in productAttributes)
            {
                // Re-fetches by Id so the instance removed is the one this context tracks. Each
                // item is saved on its own, so a failure part-way leaves the earlier removals
                // committed.
                ProductAttribute productAttribute = Details(d.Id);
                _context.ProductAttribute.Remove(productAttribute);
                await _context.SaveChangesAsync();
            }
        }

        #region Los metodos para cerrar
        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposed"> a boolean value that indicate if it is managed by Application or not</param>
        protected virtual void Dispose(bool disposed)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!dispose)
            {
                //metodos a cerrar que están manejados 
                if (disposed)
                    _context.Dispose();

                dispose = true;
            }

        }

        /// <summary>
        /// Implementation of the dispose method from the IDisposable interface
        /// </summary>
        /// <implements />
        public void Dispose()
        {

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //implementacion del destructor por si el valor de disposed es false al entrar en garbage collector
        ~ProductAttribute_Framework()
        {
            // Passes false so the finalizer never touches the context.
            Dispose(false);
        }
        #endregion
    }
}
