/*
 * Entity Framework migration that adds Egresos and Concepto columns to OrderOut; Down reverts
 * both.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UpdateTableOrdeOut : DbMigration
    {
        public override void Up()
        {
            // Egresos is a non-nullable double, while Concepto is a nullable string.
            AddColumn("dbo.OrderOut", "Egresos", c => c.Double(nullable: false));
            AddColumn("dbo.OrderOut", "Concepto", c => c.String());
        }
        
        public override void Down()
        {
            // Drops the columns in the reverse order of Up's additions.
            DropColumn("dbo.OrderOut", "Concepto");
            DropColumn("dbo.OrderOut", "Egresos");
        }
    }
}
