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
                "dbo.BooksAuthors",
                c => new
                    {
                        BookId = c.Int(nullable: false),
                        AuthorId = c.Int(nullable: false),
                        DateCreated = c.DateTime(nullable: false, precision: 7),
                        DateModified = c.DateTime(precision: 7),
                        CreatedById = c.String(maxLength: 256),
                        ModifiedById = c.String(maxLength: 256),
                        SummaryText = c.String(maxLength: 100),
                        DetailsText = c.String(maxLength: 300),
                        AccountOKB = c.Boolean(nullable: false),
                        DataN = c.DateTime(precision: 7),
                        WeiT = c.DateTime(precision: 7),
                        WeiName = c.String(maxLength: 256),
                        DataI = c.DateTime(precision: 7),
                        ImpName = c.String(maxLength: 256),
                        DataNS = c.Int(nullable: false),
                        VisibilityS = c.Int(nullable: false),
                        MarksLastNSetId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.BookId, t.AuthorId })
                .ForeignKey("dbo.Authors", t => t.AuthorId)
                .ForeignKey("dbo.Books", t => t.BookId)
                .ForeignKey("dbo.MarksLastNSetDatas", t => t.MarksLastNSetId)
                .ForeignKey("dbo.AspNetUsers", t => t.CreatedById)
                .ForeignKey("dbo.AspNetUsers", t => t.ModifiedById)
                .Index(t => t.BookId)
                .Index(t => t.AuthorId)
                .Index(t => t.CreatedById)
                .Index(t => t.ModifiedById)
                .Index(t => t.MarksLastNSetId);
            
            CreateTable(
                "dbo.Authors",
                c => new
                    {
                        AuthorId = c.Int(nullable: false, identity: true),
                        DateCreated = c.DateTime(nullable: false, precision: 7),
                        DateModified = c.DateTime(precision: 7),
                        CreatedById = c.String(maxLength: 256),
                        ModifiedById = c.String(maxLength: 256),
                        CatalogId = c.String(maxLength: 128),
                        UserId = c.String(maxLength: 256),
                        SummaryText = c.String(maxLength: 100),
                        DetailsText = c.String(maxLength: 1000),
                        AccountOKB = c.Boolean(nullable: false),
                        DataN = c.DateTime(precision: 7),
                        WeiT = c.DateTime(precision: 7),
                        WeiName = c.String(maxLength: 256),
                        DataI = c.DateTime(precision: 7),
                        ImpName = c.String(maxLength: 256),
                        DataNS = c.Int(nullable: false),
                        VisibilityS = c.Int(nullable: false),
                        NationalId = c.Int(nullable: false),
                        GenderId = c.Int(nullable: false),
                        MarksLastNSetId = c.Int(nullable: false),
                        Gender_GenderId = c.Int(),
                        National_NationalId = c.Int(),
                    })
                .PrimaryKey(t => t.AuthorId)
                .ForeignKey("dbo.MarksLastNSetDatas", t => t.MarksLastNSetId)
                .ForeignKey("dbo.AspNetUsers", t => t.CreatedById)
                .ForeignKey("dbo.AspNetUsers", t => t.ModifiedById)
                .ForeignKey("dbo.Genders", t => t.Gender_GenderId)
                .ForeignKey("dbo.Nationals", t => t.National_NationalId)
                .Index(t => t.CreatedById)
                .Index(t => t.ModifiedById)
                .Index(t => t.MarksLastNSetId)
                .Index(t => t.Gender_GenderId)
                .Index(t => t.National_NationalId);
            
            CreateTable(
                "dbo.MarksLastNSetDatas",
                c => new
                    {
                        MarksLastNSetId = c.Int(nullable: false),
                        MasterS = c.String(maxLength: 16),
                        MasterDN = c.Int(nullable: false),
                        MasterCD = c.String(maxLength: 64),
                        BookAuthorS = c.String(maxLength: 32),
                        BookAuthorDN = c.Int(nullable: false),
                        BookAuthorCD = c.String(maxLength: 64),
                        ParentS = c.String(maxLength: 32),
                        ParentDN = c.Int(nullable: false),
                        ParentCD = c.String(maxLength: 64),
                        DateM = c.DateTime(precision: 7),
                        NameM = c.String(maxLength: 256),
                    })
                .PrimaryKey(t => t.MarksLastNSetId);
            
            CreateTable(
                "dbo.NationalMarkNS",
                c => new
                    {
                        NationalMarkNSId = c.Int(nullable: false, identity: true),
                        DateCreated = c.DateTime(nullable: false, precision: 7),
                        DateModified = c.DateTime(precision: 7),
                        CreatedById = c.String(maxLength: 256),
                        ModifiedById = c.String(maxLength: 256),
                        MarksLastNSetId = c.Int(nullable: false),
                        AuthorId = c.Int(nullable: false),
                        SummaryText = c.String(maxLength: 100),
                        DetailsText = c.String(maxLength: 1000),
                        AccountOKB = c.Boolean(nullable: false),
                        DataN = c.DateTime(precision: 7),
                        WeiT = c.DateTime(precision: 7),
                        WeiName = c.String(maxLength: 256),
                        DataI = c.DateTime(precision: 7),
                        ImpName = c.String(maxLength: 256),
                        DataNS = c.Int(nullable: false),
                        VisibilityS = c.Int(nullable: false),
                        NationalId = c.Int(nullable: false),
                        DateN = c.DateTime(precision: 7),
                        National_NationalId = c.Int(),
                    })
                .PrimaryKey(t => t.NationalMarkNSId)
                .ForeignKey("dbo.MarksLastNSetDatas", t => t.MarksLastNSetId)
                .ForeignKey("dbo.AspNetUsers", t => t.CreatedById)
                .ForeignKey("dbo.AspNetUsers", t => t.ModifiedById)
                .ForeignKey("dbo.Nationals", t => t.National_NationalId)
                .Index(t => t.CreatedById)
                .Index(t => t.ModifiedById)
                .Index(t => t.MarksLastNSetId)
                .Index(t => t.National_NationalId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.NationalMarkNS", "National_NationalId", "dbo.Nationals");
            DropForeignKey("dbo.NationalMarkNS", "ModifiedById", "dbo.AspNetUsers");
            DropForeignKey("dbo.NationalMarkNS", "CreatedById", "dbo.AspNetUsers");
            DropForeignKey("dbo.NationalMarkNS", "MarksLastNSetId", "dbo.MarksLastNSetDatas");
            DropForeignKey("dbo.BooksAuthors", "ModifiedById", "dbo.AspNetUsers");
            DropForeignKey("dbo.BooksAuthors", "CreatedById", "dbo.AspNetUsers");
            DropForeignKey("dbo.BooksAuthors", "MarksLastNSetId", "dbo.MarksLastNSetDatas");
            DropForeignKey("dbo.BooksAuthors", "BookId", "dbo.Books");
            DropForeignKey("dbo.BooksAuthors", "AuthorId", "dbo.Authors");
            DropForeignKey("dbo.Authors", "National_NationalId", "dbo.Nationals");
            DropForeignKey("dbo.Authors", "Gender_GenderId", "dbo.Genders");
            DropForeignKey("dbo.Authors", "ModifiedById", "dbo.AspNetUsers");
            DropForeignKey("dbo.Authors", "CreatedById", "dbo.AspNetUsers");
            DropForeignKey("dbo.Authors", "MarksLastNSetId", "dbo.MarksLastNSetDatas");
            DropIndex("dbo.NationalMarkNS", new[] { "National_NationalId" });
            DropIndex("dbo.NationalMarkNS", new[] { "MarksLastNSetId" });
            DropIndex("dbo.NationalMarkNS", new[] { "ModifiedById" });
            DropIndex("dbo.NationalMarkNS", new[] { "CreatedById" });
            DropIndex("dbo.Authors", new[] { "National_NationalId" });
            DropIndex("dbo.Authors", new[] { "Gender_GenderId" });
            DropIndex("dbo.Authors", new[] { "MarksLastNSetId" });
            DropIndex("dbo.Authors", new[] { "ModifiedById" });
            DropIndex("dbo.Authors", new[] { "CreatedById" });
            DropIndex("dbo.BooksAuthors", new[] { "MarksLastNSetId" });
            DropIndex("dbo.BooksAuthors", new[] { "ModifiedById" });
            DropIndex("dbo.BooksAuthors", new[] { "CreatedById" });
            DropIndex("dbo.BooksAuthors", new[] { "AuthorId" });
            DropIndex("dbo.BooksAuthors", new[] { "BookId" });
            DropTable("dbo.NationalMarkNS");
            DropTable("dbo.MarksLastNSetDatas");
            DropTable("dbo.Authors");
            DropTable("dbo.BooksAuthors");
        }
    }
}
