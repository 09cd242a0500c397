namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class InitialCatalogs : DbMigration, IMigrationMetadata
    {
        [Serializable]
        private sealed class ColumnDefinitions
        {
            internal y<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> EntryColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new y<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(c.Int(nullable: false, identity: true), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.Int(), c.Int());
            }

            internal a<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> NamedCatalogColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new a<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(c.Int(nullable: false, identity: true), c.String(nullable: false, maxLength: 100), c.String(maxLength: 300), c.Boolean(nullable: false), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String());
            }

            internal a<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> CodedCatalogColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new a<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(c.Int(nullable: false, identity: true), c.String(maxLength: 30), c.String(maxLength: 300), c.Boolean(nullable: false), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String());
            }

            internal z<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> DatedCatalogColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new z<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(c.Int(nullable: false, identity: true), c.String(nullable: false, maxLength: 100), c.String(maxLength: 300), c.DateTime(precision: 7, storeType: "datetime2"), c.DateTime(precision: 7, storeType: "datetime2"), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.Int());
            }

            internal aa<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> ReferenceEntryColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new aa<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(c.Int(nullable: false, identity: true), c.Int(nullable: false), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.Int(), c.Int());
            }

            internal a<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel> SecondNamedCatalogColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c)
            {
                return new a<System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel, System.Data.Entity.Migrations.Model.ColumnModel>(c.Int(nullable: false, identity: true), c.String(nullable: false, maxLength: 100), c.String(maxLength: 300), c.Boolean(nullable: false), c.DateTime(precision: 7, storeType: "datetime2"), c.String(), c.DateTime(precision: 7, storeType: "datetime2"), c.String());
            }
        }
    }
}
