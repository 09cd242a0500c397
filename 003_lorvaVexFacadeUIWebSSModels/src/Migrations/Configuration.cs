/*
 * Configures Entity Framework migrations for EndPointContext, allowing automatic migrations and
 * seeding no data.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<lorvaVex.Facade.UI.Web.SS.Models.EndPointContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
            // EF filters its migration history table by this key, so changing it hides rows
            // already recorded.
            ContextKey = "lorvaVex.UI.Web.SS.Models.ElnetixContext";
        }

        protected override void Seed(lorvaVex.Facade.UI.Web.SS.Models.EndPointContext context)
        {
        }
    }
}
