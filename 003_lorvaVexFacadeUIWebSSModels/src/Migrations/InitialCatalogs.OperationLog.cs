/*
 * An Entity Framework 6 code-first migration whose Up builds four tables: an operation log in the
 * dbo schema and three sub-family tables in the ST schema. Each table gets an int identity primary
 * key named Id, and no foreign keys or indexes are declared between them, so rows link only
 * through plain int columns. The tables are created in the order written, and the class is
 * partial, so other members live in another part.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCatalogs : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Runs when the database is updated to this migration, creating each table through
        /// CreateTable calls; a name that already exists makes the migration fail.
        /// </summary>
        public override void Up()
        {
            // String columns without maxLength, such as TargetResult, become nvarchar(max) on SQL
            // Server; the audit dates are nullable datetime2 with precision 7.
            CreateTable(
                "dbo.OperationLog",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        TargetResult = c.String(),
                        CanRedo = c.Boolean(nullable: false),
                        CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        CreationUser = c.String(),
                        ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        ModificationUser = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // CreationUser is a required int in this table, while the other tables store it as a
            // string, so inserts here must supply a number. A ReturnLocationDetails longer than
            // 300 characters, for example 301, is rejected by the column limit.
            CreateTable(
                "ST.SubFamilyAccessory",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        SubFamilyId = c.Int(nullable: false),
                        ReturnDate = c.Int(),
                        ProductQty = c.Int(),
                        ReturnLatitude = c.Double(),
                        ReturnLongitude = c.Double(),
                        ReturnLocationDetails = c.String(maxLength: 300),
                        Saleable = c.Boolean(nullable: false),
                        CreationUser = c.Int(nullable: false),
                        CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        ModificationUser = c.String(),
                        ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        DeleteUser = c.String(),
                        StorageFileId = c.Int(),
                        TankRuleTypeId = c.Int(),
                        SaleType = c.Int(),
                        AccessoryFamilyTypeId = c.Int(),
                        BruciatoreCount = c.Int(),
                        TempoDiImpastoMinuti = c.Int(),
                        SottoFamigliaId = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Name is the only required string column in these tables, capped at 100 characters.
            CreateTable(
                "ST.SubFamilyConfiguration",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        ReturnLocationDetails = c.String(maxLength: 300),
                        Saleable = c.Boolean(nullable: false),
                        CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        CreationUser = c.String(),
                        ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        ModificationUser = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // SubFamilyType and ParamSubFamilyId are required, while Value holds at most 1000
            // characters and Code has no length cap.
            CreateTable(
                "ST.V_Parameters",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ReferenceDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SubFamilyType = c.Int(nullable: false),
                        ParamSubFamilyId = c.Int(nullable: false),
                        Code = c.String(),
                        Value = c.String(maxLength: 1000),
                        CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        CreationUser = c.String(),
                        ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        ModificationUser = c.String(),
                        AccessoryFamilyTypeId = c.Int(),
                        BruciatoreCount = c.Int(),
                        TempoDiImpastoMinuti = c.Int(),
                        SottoFamigliaId = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
        }
    }
}
