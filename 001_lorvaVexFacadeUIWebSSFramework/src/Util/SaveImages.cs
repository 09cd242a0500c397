using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;

namespace lorvaVex.Facade.UI.Web.SS.Framework.Util
{
    /// <summary>
    /// Stores uploaded pictures under the web root, in the folders that appSettings name (PathImages
    /// plus DirectoryNameFromProfileImages or DirectoryNameFromProductsImages), with a unique file name.
    /// The answer is the app-relative path ("~/...") that is saved with the record and mapped later.
    /// </summary>
    public class SaveImages
    {
        public async Task<string> SaveProfilePic(HttpPostedFileBase file)
        {
            return await Save(file, ConfigurationManager.AppSettings["DirectoryNameFromProfileImages"]);
        }

        public async Task<string> SaveProductImage(HttpPostedFileBase file)
        {
            return await Save(file, ConfigurationManager.AppSettings["DirectoryNameFromProductsImages"]);
        }

        private static async Task<string> Save(HttpPostedFileBase file, string directory)
        {
            var virtualFolder = "~/" + ConfigurationManager.AppSettings["PathImages"] + directory;
            var folder = HostingEnvironment.MapPath(virtualFolder);
            Directory.CreateDirectory(folder);
            var fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName).ToLowerInvariant();
            using (var target = File.Create(Path.Combine(folder, fileName)))
                await file.InputStream.CopyToAsync(target);
            return virtualFolder + fileName;
        }
    }
}
