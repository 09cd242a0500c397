using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    /// <summary>
    /// Product categories. Returned queryables are deferred, so enumerate them before disposing.
    /// </summary>
    public class Category_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public Category_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Only the enabled categories.
        /// </summary>
        public async Task<IQueryable<Category>> ListCategory()
        {
            return await Task.Run(() => from category in _context.Category where category.Enable select category);
        }

        public void Dispose()
        {
            if (!dispose) _context.Dispose();
            dispose = true;
        }
    }
}
