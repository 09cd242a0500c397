namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    
    public sealed partial class InitialCatalogs : DbMigration, IMigrationMetadata {
        [Serializable]
        private sealed class TableColumns {
            internal a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> FirstTableColumns(ColumnBuilder c) {
                return
                    new a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                        c.Int(nullable: false, identity: true), 
                        c.String(nullable: false, maxLength: 100), 
                        c.String(maxLength: 300), 
                        c.Boolean(nullable: false), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String());
            }
            
            internal v<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> SecondTableColumns(ColumnBuilder c) {
                return
                    new v<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                        c.Int(nullable: false, identity: true), 
                        c.String(maxLength: 100), 
                        c.String(maxLength: 300), 
                        c.Boolean(nullable: false), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.Int());
            }
            
            internal w<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> ThirdTableColumns(ColumnBuilder c) {
                return
                    new w<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                        c.Int(nullable: false, identity: true), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.Int(), 
                        c.Int());
            }
            
            internal x<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> FourthTableColumns(ColumnBuilder c) {
                return
                    new x<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                        c.Int(nullable: false, identity: true), 
                        c.String(), 
                        c.String(maxLength: 300), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.Int());
            }
            
            internal a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> FifthTableColumns(ColumnBuilder c) {
                return
                    new a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                        c.Int(nullable: false, identity: true), 
                        c.String(nullable: false, maxLength: 100), 
                        c.String(maxLength: 300), 
                        c.Boolean(nullable: false), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String());
            }
            
            internal a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> SixthTableColumns(ColumnBuilder c) {
                return
                    new a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                        c.Int(nullable: false, identity: true), 
                        c.String(nullable: false, maxLength: 100), 
                        c.String(maxLength: 300), 
                        c.Boolean(nullable: false), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String(), 
                        c.DateTime(precision: 7, storeType: "datetime2"), 
                        c.String());
            }
        }
    }
}
