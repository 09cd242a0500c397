/*
 * Provides create, read, update and delete operations for ImagePart records through one
 * ServerDbContext owned by each instance. Each write method first reloads the referenced Product
 * by Id from that same context and links it to the parts, then saves. Read methods return
 * unexecuted queries over the context, so callers must enumerate them before the instance is
 * disposed. Delete also removes the image file named by the part's UrlImage. The context is
 * released through the standard dispose pattern.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class ImagePart_Framework : IDisposable
    {
        /// <summary>
        /// Every method uses this context, and only Dispose(bool) releases it.
        /// </summary>
        private readonly ServerDbContext _context;

        /// <summary>
        /// Set once the context has been released, so repeated Dispose calls do nothing.
        /// </summary>
        private bool dispose = false;

        public ImagePart_Framework()
        {
            _context = new ServerDbContext();
        }

        public async Task<IQueryable<ImagePart>> LisParts(int productId)
        {
            // Task.Run only builds the query; no rows are read until the returned IQueryable is
            // enumerated on the still-open context.
            return await Task.Run(() => _context.ImagePart
                .Where(imagePart=>imagePart.Product.Id==productId));
        }


        public async Task<IQueryable<ImagePart>> GetList()
        {
            return await Task.Run(() => _context.ImagePart
                .Select(imagePart => imagePart));
        }

        public async Task Create(ImagePart imagePart)
        {
            // Replacing the reference with the product loaded by this context makes the new part
            // point to an existing row; if no product has that Id, the reference becomes null.
            imagePart.Product = await _context.Product
                .FirstOrDefaultAsync(x => x.Id == imagePart.Product.Id);
            _context.ImagePart.Add(imagePart);
            await _context.SaveChangesAsync();
        }

        public async Task CreateList(List<ImagePart> imageParts,int image_id)
        {
            // Every part in the list is linked to the product whose Id equals image_id, with one
            // lookup per part.
            imageParts.ForEach(x => x.Product = _context.Product.FirstOrDefault(p=>p.Id==image_id));
          
            _context.ImagePart.AddRange(imageParts);
            await _context.SaveChangesAsync();
        }

        public async Task RemoveRange(int image_id)
        {
            // Loads all parts of that product so one save can remove them together.
            var imageParts = await _context.ImagePart.Where(x => x.Product.Id == image_id).ToListAsync();
            _context.ImagePart.RemoveRange(imageParts);
            await _context.SaveChangesAsync();
        }

        
              public async Task<IQueryable<ImagePart>> Details(int imageId)
              {
                  return await Task.Run(() => _context.ImagePart
                      .Where(part => part.Product.Id == imageId));
              }

              public async Task Edit(ImagePart imagePart)
              {
                  imagePart.Product = await _context.Product
                      .FirstOrDefaultAsync(x => x.Id == imagePart.Product.Id);
                  // Marking the whole entity Modified makes the save update all of its scalar
                  // columns.
                  _context.Entry(imagePart).State = EntityState.Modified;
                  await _context.SaveChangesAsync();
              }

              public async Task<ImagePart> Deleateid(int id)
              {
                  return await _context.ImagePart.Where(imgid => imgid.Id == id).FirstOrDefaultAsync();
              }

              public async Task Delete(int id)
              {
                  var id_image = await Deleateid(id);

                  // The file is deleted only when its folder exists; the database row is removed
                  // either way.
                  if (Directory.Exists(Path.GetDirectoryName(id_image.UrlImage)))
                      File.Delete(id_image.UrlImage);

                  _context.ImagePart.Remove(id_image);
                  await _context.SaveChangesAsync();
        }
        public async Task CreateList(List<ImagePart> product_Warehouse)
        {
            product_Warehouse.ForEach(x => {
                // Unlike the overload above, each part keeps its own product Id and is linked to
                // that product.
                x.Product = _context.Product.FirstOrDefault(p => p.Id == x.Product.Id);
            });
            _context.ImagePart.AddRange(product_Warehouse);
            await _context.SaveChangesAsync();
        }






        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose(); // release DB objects
                }

                dispose = true;
            }
        }


        public void Dispose()
        {
            // Dispose method should call Dispose of database and report to GC 
            // that Finalize is not required as it will be done on Dispose.
            // This pattern is need for the data model.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Uses the object destructor to call the Dispose method.
        /// </summary>
        ~ImagePart_Framework()
        {
            // Passing false skips the managed context, which may already have been finalized.
            Dispose(false);
        }


    }
}
