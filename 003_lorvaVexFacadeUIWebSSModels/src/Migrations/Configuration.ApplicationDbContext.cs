namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using lorvaVex.Facade.UI.Web.SS.ViewModels;

    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Resources;
    using System.Web;
    using System.Web.Security;

    internal sealed class Configuration : DbMigrationsConfiguration<lorvaVex.Facade.UI.Web.SS.Models.ApplicationDbContext>
    {
        public Configuration()
        {
            // Schema changes apply only through explicit migration classes such as
            // InitialCatalogs, so a model change without a migration is never applied.
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(lorvaVex.Facade.UI.Web.SS.Models.ApplicationDbContext context)
        {
            // This method will be called after migrating to the latest version.

            // You can use the DbSet<T>.AddOrUpdate() helper extension method 
            // to avoid creating duplicate seed data.

            
        }
    }
}
