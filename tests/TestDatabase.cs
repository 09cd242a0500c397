using System;
using System.IO;
using Stubs.SqlServer;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// Points the connection string's |DataDirectory| at a fresh folder and creates the database there
    /// from the schema script.
    /// </summary>
    public static class TestDatabase
    {
        public static void Fresh()
        {
            var folder = Path.Combine(Path.GetTempPath(), "inventory-tests", Guid.NewGuid().ToString("N"));
            AppDomain.CurrentDomain.SetData("DataDirectory", folder + Path.DirectorySeparatorChar);
            SchemaScript.EnsureDatabase(Path.Combine(folder, "inventory.db"));
        }
    }
}
