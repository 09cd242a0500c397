using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    /// <summary>
    /// Each instance owns its own ServerDbContext. Returned queryables are deferred, so enumerate
    /// them before disposing.
    /// </summary>
    public class Seller_Framework : IDisposable
    {
        private readonly ServerDbContext _context;

        public Seller_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IQueryable<Supplier_DataTable>> GetListSelleresDataTable()
        {
            // Builds the data table rows. ContactName joins Name and LastName with one space, so
            // "X" and "Y" give "X Y". The address is carried in Notes.
            return await Task.Run(() => from seller in _context.Seller
                                        select new Supplier_DataTable()
                                        {
                                            Id = seller.Id,
                                            ContactName = seller.Name + " " + seller.LastName,
                                            BusinessPhone = seller.Phone,
                                            Email = seller.Email,
                                            Notes = seller.Address,
                                            Enable = seller.Enable
                                        });
        }

        public async Task<IQueryable<Seller>> ListSeller()
        {
            // Only enabled sellers are returned; GetList returns disabled ones too.
            return await Task.Run(() => from seller in _context.Seller
                                        where seller.Enable == true
                                        select seller);
        }

        public async Task<IQueryable<Seller>> GetList()
        {
            return await Task.Run(() => from seller in _context.Seller
                                        select seller);
        }

        public async Task Create(Seller seller)
        {
            _context.Seller.Add(seller);
            await _context.SaveChangesAsync();
        }

        public async Task<Seller> Details(int id) =>
            await _context.Seller.Where(seller => seller.Id == id).FirstOrDefaultAsync();

        public async Task Edit(Seller seller)
        {
            // Marking the entity Modified writes every scalar column from the incoming object.
            _context.Entry(seller).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task Delete(int id)
        {
            // The id must match an existing seller, because Details yields null when nothing
            // matches.
            var seller = await Details(id);
            _context.Seller.Remove(seller);
            await _context.SaveChangesAsync();
        }

        private bool dispose = false;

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

        ~Seller_Framework() => Dispose(false);
    }
}
