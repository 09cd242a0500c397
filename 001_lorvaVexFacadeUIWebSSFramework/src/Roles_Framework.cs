/*
 * Reads and maintains role rows through one Entity Framework context that each instance creates
 * and owns until Dispose. The lookups translate between role ids and names, and Create, Edit and
 * Delete each save at once. GetList hands back a query that has not run yet, so the instance must
 * stay undisposed until callers have enumerated it.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Roles_Framework : IDisposable
    {
        /// <summary>
        /// Every method uses this one context, so calls on one instance share its change tracker
        /// and pending changes.
        /// </summary>
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public Roles_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// FirstOrDefaultAsync yields null when no role has the id.
        /// </summary>
        public async Task<string> GetNameRole(int id)
        {
            return await _context.Roles.Where(role => role.Id == id).Select(role => role.Name).FirstOrDefaultAsync();
        }

        public async Task<List<string>> GetRoleNameList(List<int> values)
        {
            return await Task.Run(() =>
            {
                // Contains becomes a SQL IN list, and ToList runs the query on a thread-pool
                // thread. Ids with no matching role simply add no name, so the result can be
                // shorter than values.
                return _context.Roles.Where(role => values.Contains(role.Id)).Select(role => role.Name).ToList();
            });
        }

        public List<int> GetRoleIdList(List<string> values)
        {
            return _context.Roles.Where(role => values.Contains(role.Name)).Select(role => role.Id).ToList();
        }

        public async Task<IQueryable<Roles>> GetList()
        {
            return await Task.Run(() =>
            {
                // This only builds the query; no SQL runs until the caller enumerates it.
                return _context.Roles.Select(roles => roles);
            });
        }

        public async Task Create(Roles rol)
        {
            _context.Roles.Add(rol);
            await _context.SaveChangesAsync();
        }

        public async Task<Roles> Details(int id)
        {
            return await _context.Roles.Where(roles => roles.Id == id).FirstOrDefaultAsync();
        }

        public async Task Edit(Roles rol)
        {
            // Attaching the entity as Modified makes SaveChanges update every column of the row
            // whose key matches rol.Id.
            _context.Entry(rol).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            var rol = await Details(id);
            _context.Roles.Remove(rol);
            await _context.SaveChangesAsync();
        }

        #region MÉTODOS PARA DISPOSE
        /// <summary>
        /// The flag turns repeat calls into no-ops. The context is released only when called from
        /// Dispose, and never from the finalizer, where managed objects may already be finalized.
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

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Roles_Framework()
        {
            Dispose(false);
        }
        #endregion
    }
}
