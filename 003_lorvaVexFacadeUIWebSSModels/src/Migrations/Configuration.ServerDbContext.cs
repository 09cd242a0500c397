/*
 * Migration settings for ServerDbContext. With automatic migrations off, schema changes need
 * explicit migrations, and Seed inserts no data.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<ServerDbContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
        }

		protected override void Seed(ServerDbContext context)
        {
		}

		public enum EnumColors
		{
			NavyBg = 1,
			LazurBg = 2,
			YellowBg = 3,
			RedBg = 4,
			BlueBg = 5
		}
	}
}
