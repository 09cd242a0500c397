using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using Stubs.SqlServer;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// Points the connection string's |DataDirectory| at a fresh folder and creates the database there
    /// from the schema script.
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>
        /// Under Mono, System.Web's configuration system replaces the application's on the first use
        /// of a web type such as HttpCookie, and outside a web server it does not read the test
        /// assembly's configuration: the application's is put back after that first use.
        /// </summary>
        static TestDatabase()
        {
            var manager = typeof(ConfigurationManager);
            var own = manager.GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            new HttpCookie("configuration");
            if (own != null)
                manager.GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { own });
        }

        public static void Fresh()
        {
            var folder = Path.Combine(Path.GetTempPath(), "inventory-tests", Guid.NewGuid().ToString("N"));
            AppDomain.CurrentDomain.SetData("DataDirectory", folder + Path.DirectorySeparatorChar);
            SchemaScript.EnsureDatabase(Path.Combine(folder, "inventory.db"));
        }
    }
}
