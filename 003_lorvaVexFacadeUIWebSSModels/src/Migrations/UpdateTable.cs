/*
 * Renames the Egresos table to Costos and replaces its ClassEgreso integer column with a
 * ClassCosto integer column, with Down undoing the steps in reverse order.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateTable : DbMigration
    {
        public override void Up()
        {
            // The rename runs first so the column changes after it can target dbo.Costos.
            RenameTable(name: "dbo.Egresos", newName: "Costos");
            AddColumn("dbo.Costos", "ClassCosto", c => c.Int(nullable: false));
            DropColumn("dbo.Costos", "ClassEgreso");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Costos", "ClassEgreso", c => c.Int(nullable: false));
            DropColumn("dbo.Costos", "ClassCosto");
            // The rename back runs last because the column steps above still address the table by
            // its Costos name.
            RenameTable(name: "dbo.Costos", newName: "Egresos");
        }
    }
}
