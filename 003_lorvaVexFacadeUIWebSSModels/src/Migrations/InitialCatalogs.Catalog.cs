/*
 * Creates five tables in the Catalog schema in Up and drops them in Down, as an Entity Framework 6
 * migration. Each table gets an identity int primary key and audit columns for creation and
 * modification. Most of the tables also add a tenant column and a validity period. No foreign keys
 * or indexes link the tables, so each step stands alone and none depends on another table
 * existing.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialCatalogs : DbMigration
    {
        /// <summary>
        /// String columns with no maxLength become nvarchar(max) on SQL Server. Every date column
        /// uses datetime2 with precision 7, which accepts DateTime.MinValue where the older
        /// datetime type would reject it.
        /// </summary>
        public override void Up()
        {
            // Resultado keeps its audit fields optional: both dates are nullable and the user
            // columns are unbounded. Clave allows 30 characters and Descripcion only 7, so the
            // database rejects longer values on insert.
            CreateTable(
                "Catalog.Resultado",
                c => new
                    {
                        ResultadoId = c.Int(nullable: false, identity: true),
                        Clave = c.String(nullable: false, maxLength: 30),
                        Descripcion = c.String(nullable: false, maxLength: 7),
                        TipoOperacion = c.String(nullable: false, maxLength: 10),
                        Resultado = c.String(nullable: false, maxLength: 20),
                        FechaCreacion = c.DateTime(precision: 7, storeType: "datetime2"),
                        UsuarioCreacion = c.String(),
                        FechaModificacion = c.DateTime(precision: 7, storeType: "datetime2"),
                        UsuarioModificacion = c.String(),
                    })
                .PrimaryKey(t => t.ResultadoId);
            
            // The Max columns here are nullable, so a stored null stays distinct from a limit of
            // zero. The creation and modification dates are required, so every insert must supply
            // both.
            CreateTable(
                "Catalog.EntidadesFinancieras",
                c => new
                    {
                        EntidadFinancieraId = c.Int(nullable: false, identity: true),
                        FechaCreacion = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        UsuarioCreacion = c.String(maxLength: 128),
                        FechaModificacion = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        UsuarioModificacion = c.String(maxLength: 128),
                        TenantId = c.String(maxLength: 128),
                        Estatus = c.Int(),
                        SubdominioSistema = c.String(maxLength: 300),
                        EsMatriz = c.Boolean(nullable: false),
                        Costo = c.Double(nullable: false),
                        MaxConcurrentSessions = c.Int(nullable: false),
                        HasOnlineSupport = c.Boolean(nullable: false),
                        HasClientMarketing = c.Boolean(nullable: false),
                        FechaInicioVigencia = c.DateTime(precision: 7, storeType: "datetime2"),
                        EstatusEmpleados = c.String(),
                        FechaFinVigencia = c.DateTime(precision: 7, storeType: "datetime2"),
                        EstatusAsesores = c.String(),
                        MaxEmpleados = c.Int(),
                        MaxAsesores = c.Int(),
                        MaxMatriculas = c.Int(),
                        MaxClientes = c.Int(),
                        MaxClientesPerPersona = c.Int(),
                        MaxCreditosPerClient = c.Int(),
                        MaxCuentasPerClient = c.Int(),
                    })
                .PrimaryKey(t => t.EntidadFinancieraId);
            
            // Sucursales holds address and contact columns. EntidadFinancieraId is only a nullable
            // int, and Up declares no foreign key or index for it.
            CreateTable(
                "Catalog.Sucursales",
                c => new
                    {
                        SucursalId = c.Int(nullable: false, identity: true),
                        Nombre = c.String(nullable: false, maxLength: 100),
                        RazonSocial = c.String(maxLength: 100),
                        RFC = c.String(maxLength: 20),
                        Telefono = c.String(maxLength: 20),
                        CodigoPostal = c.String(maxLength: 30),
                        Calle = c.String(maxLength: 100),
                        Colonia = c.String(maxLength: 100),
                        Municipio = c.String(maxLength: 100),
                        Estado = c.String(maxLength: 100),
                        Numero = c.Int(),
                        Celular = c.String(maxLength: 20),
                        CorreoElectronico = c.String(maxLength: 100),
                        SubdominioSistema = c.String(maxLength: 300),
                        EsMatriz = c.Boolean(nullable: false),
                        BorderColor = c.String(maxLength: 80),
                        FechaCreacion = c.DateTime(precision: 7, storeType: "datetime2"),
                        UsuarioCreacion = c.String(),
                        FechaModificacion = c.DateTime(precision: 7, storeType: "datetime2"),
                        UsuarioModificacion = c.String(),
                        EntidadFinancieraId = c.Int(),
                    })
                .PrimaryKey(t => t.SucursalId);
            
            // CanalesDistribucion and OficinasRegionales share one layout: required audit dates, a
            // 128-character TenantId, three 100-character text fields, an optional validity window
            // and a required Estatus. Unlike the nullable Estatus in EntidadesFinancieras, this
            // Estatus must always be set.
            CreateTable(
                "Catalog.CanalesDistribucion",
                c => new
                    {
                        CanalDistribucionId = c.Int(nullable: false, identity: true),
                        FechaCreacion = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        UsuarioCreacion = c.String(maxLength: 128),
                        FechaModificacion = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        UsuarioModificacion = c.String(maxLength: 128),
                        TenantId = c.String(maxLength: 128),
                        Nombre = c.String(maxLength: 100),
                        DescripcionCorta = c.String(maxLength: 100),
                        DescripcionLarga = c.String(maxLength: 100),
                        FechaInicioVigencia = c.DateTime(precision: 7, storeType: "datetime2"),
                        FechaFinVigencia = c.DateTime(precision: 7, storeType: "datetime2"),
                        Estatus = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CanalDistribucionId);
            
            // The state, municipality and locality ids are stored as strings of up to 100
            // characters, not integers. They therefore compare as text, so "9" sorts after "10".
            CreateTable(
                "Catalog.OficinasRegionales",
                c => new
                    {
                        OficinaRegionalId = c.Int(nullable: false, identity: true),
                        FechaCreacion = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        UsuarioCreacion = c.String(maxLength: 128),
                        FechaModificacion = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        UsuarioModificacion = c.String(maxLength: 128),
                        TenantId = c.String(maxLength: 128),
                        Nombre = c.String(maxLength: 100),
                        DescripcionCorta = c.String(maxLength: 100),
                        DescripcionLarga = c.String(maxLength: 100),
                        FechaInicioVigencia = c.DateTime(precision: 7, storeType: "datetime2"),
                        FechaFinVigencia = c.DateTime(precision: 7, storeType: "datetime2"),
                        Estatus = c.Int(nullable: false),
                        IdEstado = c.String(maxLength: 100),
                        IdMunicipio = c.String(maxLength: 100),
                        IdLocalidad = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.OficinaRegionalId);
            
        }
        
        /// <summary>
        /// Reverses Up by dropping the tables in the opposite order from their creation. No table
        /// references another, so the order is not forced, and all rows in these tables are lost.
        /// </summary>
        public override void Down()
        {
            DropTable("Catalog.OficinasRegionales");
            DropTable("Catalog.CanalesDistribucion");
            DropTable("Catalog.Sucursales");
            DropTable("Catalog.EntidadesFinancieras");
            DropTable("Catalog.Resultado");
        }
    }
}
