/*
 * Lists, creates, reads and updates Costos records through a ServerDbContext that each instance
 * creates and owns. GetListCostos projects each cost into a Costos_ViewModel, and GetList returns
 * the raw entities; both queries are deferred, so they run when the caller enumerates them. Create
 * and Edit first swap the incoming TypeEgreso for the stored row with the same Id, then save.
 * Dispose releases the context once, while the finalizer only sets the flag.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class Costos_Framework
    {
        private readonly ServerDbContext _context;

        /// <summary>
        /// Set after the first cleanup so that any later Dispose call does nothing.
        /// </summary>
        private bool dispose = false;

        //ts es un constructor que se encarga de inicializar el contexto de la base de datos
        public Costos_Framework()
        {
            _context = new ServerDbContext();
        }

        //destructor de la clase
        ~Costos_Framework()
        {
            Dispose(false);
        }
        /// <summary>
        /// True means the call came from Dispose() and the context is released; false means it came
        /// from the finalizer, where only the flag is set.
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

        public async Task<IEnumerable<Costos_ViewModel>> GetListCostos()
        {
            // Task.Run only builds the query, so the database is read later and the context must
            // still be alive then.
            return await Task.Run(() =>
            {
                return from costos in _context.Costos
                       select new Costos_ViewModel
                       {
                           Costos_Id = costos.Id,
                           Valor = costos.Valor,
                           Description = costos.Description,
                           ClassCosto = costos.ClassCosto.ToString(),
                           Name = costos.Name,
                           Notes = costos.Notes,
                           TypeEgreso_Id = costos.TypeEgreso == null ? 0 : costos.TypeEgreso.Id,
                           TypeEgresoname = costos.TypeEgreso == null ? "N/A" : costos.TypeEgreso.Name,
                           CreationDate = costos.CreationDate
                       };
            });

        }

        public async Task<IQueryable<Costos>> GetList()
        {
            return await Task.Run(() =>
            {
                return from costos in _context.Costos
                       select costos;
            });

        }
        public async Task Create(Costos costos)
        {

            // Replaces the caller's TypeEgreso with the row loaded from the database so that Add
            // links to that row rather than inserting a new one; costos.TypeEgreso must be set,
            // and if no row has its Id the link becomes null.
            costos.TypeEgreso = await _context.TypeEgreso.FirstOrDefaultAsync(x => x.Id == costos.TypeEgreso.Id);

            _context.Costos.Add(costos);
            await _context.SaveChangesAsync();
        }
        public async Task<Costos> Details(int id)
        {
            // Returns null when no cost has this id.
            return await _context.Costos
                .Where(costos => costos.Id == id)
                .FirstOrDefaultAsync();
        }
        public async Task Edit(Costos costos)
        {
            costos.TypeEgreso = await _context.TypeEgreso.FirstOrDefaultAsync(x => x.Id == costos.TypeEgreso.Id);
            // Marks the whole entity Modified, so every column is written from the passed object.
            _context.Entry(costos).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

    }
}
