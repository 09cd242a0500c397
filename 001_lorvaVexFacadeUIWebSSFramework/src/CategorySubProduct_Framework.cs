/*
 * Manages the rows that link products to subcategories, using one database context per instance.
 * Create and CreateRange swap each link's Product and CategorySub for the entities loaded by Id
 * from that same context, then add and save. RemoveList deletes every link of one product. Dispose
 * releases the context.
 */
using System;
using System.Collections.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.Framework {
    public class CategorySubProduct_Framework : IDisposable {
        private readonly ServerDbContext _context;

        public CategorySubProduct_Framework() {
            _context = new ServerDbContext();
        }

        public async Task Create (CategorySubProduct categorySubProduct) {
            // Because the loaded entities are tracked, Add does not treat them as new rows. If no
            // row matches the Id, the reference is set to null. A null Product or CategorySub on
            // the input throws when its Id is read.
            categorySubProduct.Product = await _context.Product.Where (x => x.Id == categorySubProduct.Product.Id).FirstOrDefaultAsync ();
            categorySubProduct.CategorySub = await _context.CategorySub.Where (x => x.Id == categorySubProduct.CategorySub.Id).FirstOrDefaultAsync ();

            _context.CategorySubProduct.Add (categorySubProduct);
            await _context.SaveChangesAsync ();
        }
        public async Task CreateRange (List<CategorySubProduct> categorySubProduct) {
            // Each item runs two synchronous queries before the single AddRange and one save for
            // the whole list.
            categorySubProduct.ForEach (item => {
                item.Product = _context.Product.Where (x => x.Id == item.Product.Id).FirstOrDefault ();
                item.CategorySub = _context.CategorySub.Where (x => x.Id == item.CategorySub.Id).FirstOrDefault ();
            });
            _context.CategorySubProduct.AddRange (categorySubProduct);
            await _context.SaveChangesAsync ();
        }
        /// <summary>
        /// Elimina las subcategorías asignadas al producto
        /// </summary>
        /// <param name="product_Id"></param>
        /// <returns></returns>
        public async Task RemoveList (int product_Id) {
            // If the product has no links, the list is empty and the save changes nothing.
            List<CategorySubProduct> list = await _context.CategorySubProduct.Where (x => x.Product.Id == product_Id).ToListAsync ();

            _context.CategorySubProduct.RemoveRange (list);
            await _context.SaveChangesAsync ();
        }

        #region Dispose
        private bool dispose = false;

        /// <summary>
        /// A false argument, as passed from the finalizer, leaves the context untouched. Later
        /// calls do nothing once the flag is set.
        /// </summary>
        protected virtual void Dispose (bool disposed) {
            if (!dispose) {
                if (disposed) {
                    _context.Dispose ();
                }
            }
            dispose = true;
        }

        public void Dispose () {
            Dispose (true);
            GC.SuppressFinalize (this);
        }

        ~CategorySubProduct_Framework () {
            Dispose (false);
        }
        #endregion
    }
}
