namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class InitialCatalogs : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Deptos",
                c => new
                    {
                        IdDepto = c.Int(nullable: false, identity: true),
                        codigo = c.String(nullable: false, maxLength: 100),
                        nombre = c.String(nullable: false, maxLength: 50),
                        abrev = c.String(nullable: false, maxLength: 80),
                        fecActualiza = c.DateTime(precision: 7, storeType: "datetime2"),
                        usuario = c.String(maxLength: 25),
                        nivel = c.String(maxLength: 25),
                        cuentaGen = c.String(maxLength: 100),
                        area = c.String(maxLength: 100),
                        directorRecursosHoy = c.String(maxLength: 100),
                        orden = c.Int(),
                        extension = c.String(maxLength: 20),
                        IdUsuario = c.String(nullable: false, maxLength: 128),
                        skype = c.String(),
                        activo = c.Boolean(nullable: false),
                        fechaRegistro = c.DateTime(precision: 7, storeType: "datetime2"),
                        AprobadorJefe = c.String(),
                        fechaBaja = c.DateTime(precision: 7, storeType: "datetime2"),
                        puestoDirectorRecursoshoy = c.String(),
                    })
                .PrimaryKey(t => t.IdDepto);
            
            CreateTable(
                "dbo.Promotor",
                c => new
                    {
                        IdPromotor = c.Int(nullable: false, identity: true),
                        IdDepto = c.Int(nullable: false),
                        fecRegistro = c.DateTime(precision: 7, storeType: "datetime2"),
                        fecActualiza = c.DateTime(precision: 7, storeType: "datetime2"),
                        dispMoneda = c.String(maxLength: 300),
                        NecDescTot = c.Boolean(nullable: false),
                        minHrCapacitacion = c.Int(),
                        maxHrCapacitacion = c.Int(),
                        hraTraslado = c.Int(),
                        hraElaboracion = c.Int(),
                        hraViaje = c.Int(),
                        hraLocal = c.Int(),
                    })
                .PrimaryKey(t => t.IdPromotor);
            
            CreateTable(
                "dbo.Bitacora",
                c => new
                    {
                        IdBitacora = c.Int(nullable: false, identity: true),
                        fecha = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        usuario = c.String(maxLength: 128),
                        fecInicio = c.DateTime(precision: 7, storeType: "datetime2"),
                        fecFin = c.DateTime(precision: 7, storeType: "datetime2"),
                        fecActualiza = c.DateTime(precision: 7, storeType: "datetime2"),
                        descripcion = c.String(maxLength: 500),
                        IdDepto = c.Int(),
                        IdPromotor = c.Int(),
                        IdRegion = c.Int(),
                    })
                .PrimaryKey(t => t.IdBitacora);
            
            CreateTable(
                "dbo.Region",
                c => new
                    {
                        IdRegion = c.Int(nullable: false, identity: true),
                        nombre = c.String(maxLength: 50),
                        fecActualiza = c.DateTime(precision: 7, storeType: "datetime2"),
                        usuario = c.String(),
                        fecRegistro = c.DateTime(precision: 7, storeType: "datetime2"),
                        cuentaGen = c.String(),
                        orden = c.Int(),
                    })
                .PrimaryKey(t => t.IdRegion);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.Region");
            DropTable("dbo.Bitacora");
            DropTable("dbo.Promotor");
            DropTable("dbo.Deptos");
        }
    }
}
