using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    /// <summary>
    /// Customers. Returned queryables are deferred, so enumerate them before disposing.
    /// </summary>
    public class Cliente_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public Cliente_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// Every customer, enabled or not.
        /// </summary>
        public async Task<IQueryable<Cliente>> GetList()
        {
            return await Task.Run(() => from cliente in _context.Cliente select cliente);
        }

        /// <summary>
        /// Only the enabled customers.
        /// </summary>
        public async Task<IQueryable<Cliente>> ListCustomers()
        {
            return await Task.Run(() => from cliente in _context.Cliente where cliente.Enable select cliente);
        }

        public void Dispose()
        {
            if (!dispose) _context.Dispose();
            dispose = true;
        }
    }
}
