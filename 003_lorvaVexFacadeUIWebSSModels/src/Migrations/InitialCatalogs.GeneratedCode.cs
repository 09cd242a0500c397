namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class InitialCatalogs : DbMigration, IMigrationMetadata
    {
    }
}
