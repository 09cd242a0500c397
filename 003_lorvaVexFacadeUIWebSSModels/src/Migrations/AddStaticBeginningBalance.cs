/*
 * Entity Framework migration that adds a required integer StaticBeginningBalance column to
 * ProductWarehouse; Down drops it again.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddStaticBeginningBalance : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ProductWarehouse", "StaticBeginningBalance", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ProductWarehouse", "StaticBeginningBalance");
        }
    }
}
