/*
 * Reads and writes TypeEgreso rows through one ServerDbContext that each instance creates and
 * owns. Rows can be listed as Basic_DataTable rows or as raw entities, and can be created, looked
 * up by Id and fully updated. Both list methods hand back deferred queries over the context, so
 * callers must enumerate them before disposing the instance.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class TypeEgreso_Framework : IDisposable
    {
        #region Constructor
        /// <summary>
        /// Created in the constructor and released only through Dispose(); every method shares this
        /// one context.
        /// </summary>
        private readonly ServerDbContext _context;
        public TypeEgreso_Framework()
        {
            this._context = new ServerDbContext();
        }
        #endregion

        #region Disposable
        private bool dispose = false;
        ~TypeEgreso_Framework()
        {
            Dispose(false);
        }
        /// <summary>
        /// The flag makes repeated calls no-ops. The context is disposed only on the explicit path,
        /// because from the finalizer the managed context may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!this.dispose)
            {
                if (disposed)
                {
                    this._context.Dispose();
                }
                dispose = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Resources are already released, so the finalizer run is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Methods
        #region Methods SelectsTypeEgreso
        public async Task<IEnumerable<Basic_DataTable>> GetListTypeEgreso()
        {
            // Task.Run only builds the query object. The database is hit when the caller
            // enumerates the result.
            return await Task.Run(() => GetBasicDataTable());
        }
        #endregion

        #region Methods Regular Boxcondition
        public async Task<IQueryable<TypeEgreso>> GetList()
        {
            return await Task.Run(() => from typeregreso in this._context.TypeEgreso
                                        select typeregreso);
        }
        public async Task Create(TypeEgreso egreso)
        {
            _context.TypeEgreso.Add(egreso);
            await _context.SaveChangesAsync();
        }
        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public async Task<TypeEgreso> Details(int id)
        {
            return await _context.TypeEgreso.Where(Type => Type.Id == id).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Attaches the entity and flags every property as changed. Any property the caller leaves
        /// unset is written back as its default.
        /// </summary>
        public async Task Edit(TypeEgreso egreso)
        {
            _context.Entry(egreso).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        #endregion
        #endregion
        /// <summary>
        /// Projection over all rows, disabled ones included. CreationDate maps to Register and
        /// ModificationDate maps to LastUpdate.
        /// </summary>
        private IQueryable<Basic_DataTable> GetBasicDataTable()
        {
            return from egreso in _context.TypeEgreso
                   select (new Basic_DataTable()
                   {
                       Id = egreso.Id,
                       Name = egreso.Name,
                       Description = egreso.Description,
                       Register = egreso.SystemFields.CreationDate,
                       LastUpdate = egreso.SystemFields.ModificationDate,
                       Enable = egreso.Enable,
                   });
        }
    }
}
