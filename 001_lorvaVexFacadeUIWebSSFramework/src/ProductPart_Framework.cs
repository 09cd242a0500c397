using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    /// <summary>
    /// Each instance owns one ServerDbContext, so returned queries must be enumerated before
    /// Dispose.
    /// </summary>
    public class ProductPart_Framework : IDisposable
    {
        private readonly ServerDbContext _context;
        private bool dispose = false;

        public ProductPart_Framework()
        {
            _context = new ServerDbContext();
        }

        /// <summary>
        /// liste los parts que tiene el producto Especificado
        /// </summary>
        /// <param name="productId"> el id del producto que se listaran los parts</param>
        /// <returns>Una lista con las partes del producto</returns>
        public async Task<IQueryable<ProductPart>> LisParts(int productId)
        {
            return await Task.Run(() =>
            {
                // Filters by the owning product's id; the query runs only when enumerated.
                return _context.ProductPart.Where(productPart => productPart.Product.Id == productId);
            });

        }

        /// <summary>
        /// obtiene una lista de todos los parts
        /// </summary>
        /// <returns>Una lista con las partes del producto</returns>
        public async Task<IQueryable<ProductPart>> GetList()
        {
            return await Task.Run(() =>
            {
                return _context.ProductPart.Select(productPart => productPart);
            });
        }

        /// <summary>
        /// Crear un ProductPart en la BD
        /// </summary>
        /// <param name="productPart"> El objeto product part que se desea insertar</param>
        public async Task Create(ProductPart productPart)
        {
            // Loads the product by id so Add links the part to the existing row instead of
            // inserting a new product. An unknown id leaves Product null.
            productPart.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == productPart.Product.Id);

            _context.ProductPart.Add(productPart);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Crear una lista de ProductPart en la BD
        /// </summary>
        /// <param name="productParts"> Lista de partes</param>
        /// <param name="product_Id"> Id del producto al que pertenecen las partes</param>
        public async Task CreateList(List<ProductPart> productParts, int product_Id)
        {
            // Any Product already set on the parts is ignored. Every part is linked to product_Id,
            // looked up once per part.
            productParts.ForEach(x => x.Product = _context.Product.FirstOrDefault(p => p.Id == product_Id));

            _context.ProductPart.AddRange(productParts);
            await _context.SaveChangesAsync();
        }

        public async Task RemoveRange(int product_Id)
        {
            // The parts are loaded first because RemoveRange needs tracked entities. A product
            // with no parts saves nothing.
            var productParts = await _context.ProductPart.Where(x => x.Product.Id == product_Id).ToListAsync();

            _context.ProductPart.RemoveRange(productParts);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Retorna las partes de un producto especificado por su ProductId
        /// </summary>
        /// <param name="productId">Id del producto cuyas partes se obtienen</param>
        /// <returns>Retorna las partes del producto</returns>
        public async Task<IQueryable<ProductPart>> Details(int productId)
        {
            // Takes a product id, not a part id, and returns the same query as LisParts.
            return await Task.Run(() =>
            {
                return _context.ProductPart.Where(part => part.Product.Id == productId);
            });
        }

        /// <summary>
        /// Editar un parte
        /// </summary>
        /// <param name="productPart"> el parte que se va editar</param>
        public async Task Edit(ProductPart productPart)
        {
            // Swaps in the tracked product before marking the part modified, so the relation
            // points to an existing row.
            productPart.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == productPart.Product.Id);

            _context.Entry(productPart).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Eliminar un parte de la BD
        /// </summary>
        /// <param name="id"> Id del parte que se va eliminar</param>
        public async Task Delete(int id)
        {
            // Looks the part up by its own id, not the product id.
            var productPart = await _context.ProductPart.Where(part => part.Id == id).FirstOrDefaultAsync();

            _context.ProductPart.Remove(productPart);
            await _context.SaveChangesAsync();
        }

        #region Los metodos para cerrar
        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposed"> a boolean value that indicate if it is managed by Application or not</param>
        protected virtual void Dispose(bool disposed)
        {
            // Guard makes repeated Dispose calls do nothing.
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
        ~ProductPart_Framework()
        {
            // Passes false so the finalizer never touches _context.
            Dispose(false);
        }
        #endregion
    }
}
