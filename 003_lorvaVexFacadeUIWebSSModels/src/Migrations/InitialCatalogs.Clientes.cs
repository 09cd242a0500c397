using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class InitialCatalogs : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Clientes",
                c => new
                    {
                        CodCliente = c.Int(nullable: false, identity: true),
                        PrimerNombre = c.String(nullable: false, maxLength: 100),
                        SegundoApellido = c.String(maxLength: 300),
                        FlagActivo = c.Boolean(nullable: false),
                        AuditDateCreate = c.DateTime(precision: 7, storeType: "datetime2"),
                        AuditUserCreate = c.String(),
                        AuditDateModif = c.DateTime(precision: 7, storeType: "datetime2"),
                        AuditUserModif = c.String(),
                    })
                .PrimaryKey(t => t.CodCliente);
            
            CreateTable(
                "dbo.Solicitudes",
                c => new
                    {
                        CodSolicitud = c.Int(nullable: false, identity: true),
                        FechaSolicitudInicio = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        Estado = c.String(maxLength: 128),
                        CodUsuarioSolicitante = c.String(maxLength: 128),
                        Seriales = c.Int(),
                        Prefijo = c.String(maxLength: 300),
                        MotivoRechazo = c.String(maxLength: 300),
                        FlagActivo = c.Boolean(nullable: false),
                        AuditDateCreate = c.DateTime(precision: 7, storeType: "datetime2"),
                        AuditUserCreate = c.String(),
                        AuditDateModif = c.DateTime(precision: 7, storeType: "datetime2"),
                        AuditUserModif = c.String(),
                        CodFamilia = c.Int(),
                        CodProducto = c.Int(),
                        CodTienda = c.Int(),
                        CodCliente = c.Int(),
                        TipoActivacionID = c.Int(),
                    })
                .PrimaryKey(t => t.CodSolicitud);
            
            CreateTable(
                "dbo.TipoActivaciones",
                c => new
                    {
                        TipoActivacionID = c.Int(nullable: false, identity: true),
                        Nombre = c.String(nullable: false, maxLength: 50),
                        Descripcion = c.String(maxLength: 300),
                        FlagActivo = c.Boolean(nullable: false),
                        AuditDateCreate = c.DateTime(precision: 7, storeType: "datetime2"),
                        AuditUserCreate = c.String(),
                        AuditDateModif = c.DateTime(precision: 7, storeType: "datetime2"),
                        AuditUserModif = c.String(),
                    })
                .PrimaryKey(t => t.TipoActivacionID);
            
            CreateTable(
                "dbo.SolicitudSeguimientos",
                c => new
                    {
                        CodSeguimiento = c.Int(nullable: false, identity: true),
                        FechaRegistro = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        CodUsuario = c.String(maxLength: 128),
                        FechaSolicitudProceso = c.DateTime(precision: 7, storeType: "datetime2"),
                        FechaSolicitudEnEspera = c.DateTime(precision: 7, storeType: "datetime2"),
                        FechaSolicitudLista = c.DateTime(precision: 7, storeType: "datetime2"),
                        FechaSolicitudEnviada = c.DateTime(precision: 7, storeType: "datetime2"),
                        Observacion = c.String(maxLength: 500),
                        CodSolicitud = c.Int(),
                        CodFamilia = c.Int(),
                        CodProducto = c.Int(),
                        CodTienda = c.Int(),
                        CodCliente = c.Int(),
                    })
                .PrimaryKey(t => t.CodSeguimiento);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.SolicitudSeguimientos");
            DropTable("dbo.TipoActivaciones");
            DropTable("dbo.Solicitudes");
            DropTable("dbo.Clientes");
        }
    }
}
