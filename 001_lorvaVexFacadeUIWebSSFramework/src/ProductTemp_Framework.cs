/*
 * Stores and looks up ProductTemp records through one ServerDbContext that each instance creates
 * and owns and releases on Dispose. Create adds a record and saves it at once, while Details reads
 * one back by its Id.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ProductTemp_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public ProductTemp_Framework()
        {
            _context = new ServerDbContext();
        }

        #region CRUD
        public async Task Create(ProductTemp productTemp)
        {
            _context.ProductTemp.Add(productTemp);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns null when no row has the given id, since FirstOrDefaultAsync yields the default
        /// for an empty result.
        /// </summary>
        public async Task<ProductTemp> Details(int id)
        {
            return await _context.ProductTemp
                                 .Where(product => product.Id == id)
                                 .FirstOrDefaultAsync();
        }

        #endregion CRUD

        #region Dispose

        /// <summary>
        /// The flag makes repeated calls harmless because only the first call does any work. The
        /// context is disposed only when that first call passes true.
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
            // Tells the runtime not to finalize this object once it has been disposed explicitly.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
