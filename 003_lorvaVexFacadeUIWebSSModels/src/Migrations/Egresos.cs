/*
 * Entity Framework 6 code-first migration that adds an Egresos table and a TypeEgreso lookup table
 * linked by an optional foreign key. Down removes everything Up creates.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Egresos : DbMigration
    {
        public override void Up()
        {
            // TypeEgreso_Id is nullable, so an Egresos row can exist without a type. The index on
            // it supports lookups by type. Amount is a required integer, while ValorCancelado is a
            // required decimal with two places, for example 1234.56.
            CreateTable(
                "dbo.Egresos",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        BillNumber = c.String(),
                        Provider = c.String(),
                        CodeProvider = c.String(),
                        Amount = c.Int(nullable: false),
                        Date = c.DateTime(precision: 7, storeType: "datetime2"),
                        ValorCancelado = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Desde = c.DateTime(precision: 7, storeType: "datetime2"),
                        Punto_Venta = c.String(),
                        Hasta = c.DateTime(precision: 7, storeType: "datetime2"),
                        Observacion = c.String(),
                        TypeEgreso_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.TypeEgreso", t => t.TypeEgreso_Id)
                .Index(t => t.TypeEgreso_Id);
            
            // Code is the only required text column here and is capped at 100 characters.
            // Description is optional and capped at 300.
            CreateTable(
                "dbo.TypeEgreso",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Code = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 300),
                        IsActive = c.Boolean(nullable: false),
                        CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Guid = c.String(),
                        UpdatedDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Guid_User = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            // The foreign key must be dropped before TypeEgreso, because the database rejects
            // dropping a table that a constraint still references.
            DropForeignKey("dbo.Egresos", "TypeEgreso_Id", "dbo.TypeEgreso");
            DropIndex("dbo.Egresos", new[] { "TypeEgreso_Id" });
            DropTable("dbo.TypeEgreso");
            DropTable("dbo.Egresos");
        }
    }
}
