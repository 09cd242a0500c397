/*
 * Builds ten catalog tables in the dbo schema and removes them again. Up creates each table with
 * its columns, nullability, lengths, decimal precision and primary key. Down drops the same ten
 * tables in the exact reverse of their creation order, so running Up and then Down leaves none of
 * them behind. No foreign keys or secondary indexes are declared, so the database does not check
 * integer columns that share a name with another table's key, such as ShifraIndex or Organization.
 * The class is partial and derives from DbMigration, which supplies CreateTable and DropTable.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class InitialCatalogs : DbMigration
    {
        /// <summary>
        /// Reverts the migration by dropping every table that Up creates and nothing else. No
        /// constraint links these tables, so the database does not force this order. Keeping it the
        /// mirror of Up means a foreign key added to Up would still be dropped along with its child
        /// table before the parent table goes.
        /// </summary>
        public override void Down()
        {
            // Dropped first because Up creates it last.
            DropTable("dbo.ShifraCatalogDocuments");
            DropTable("dbo.PrivilegesCatalog");
            DropTable("dbo.PrivilegeCodes");
            DropTable("dbo.PrivilegeShifra");
            DropTable("dbo.PrivilegeShifra1");
            DropTable("dbo.NormativeFactors");
            DropTable("dbo.LivingConditions");
            DropTable("dbo.LivingConditions1");
            DropTable("dbo.Organizations");
            // Dropped last, matching its creation first in Up; any rows still in it are lost with
            // the table.
            DropTable("dbo.Shifra");
        }
        
        /// <summary>
        /// Applies the migration by creating the tables one at a time in the order below. With
        /// identity: true the database generates the key value, so inserts leave that column out. A
        /// column given without nullable: false accepts NULL.
        /// </summary>
        public override void Up()
        {
            // A string with a maxLength becomes a bounded column, so Name holds at most 300
            // characters, while DocNum and the other unbounded strings map to nvarchar(max) under
            // the SQL Server provider. Decimal precision 18 with scale 2 allows 16 digits before
            // the point and two after, so 9999999999999999.99 is the largest value. The datetime2
            // columns with precision 7 keep 100-nanosecond resolution.
            CreateTable(
                "dbo.Shifra",
                c => new
                    {
                        ShifraIndex = c.Int(nullable: false, identity: true),
                        ProductCategory = c.Int(nullable: false),
                        Unit = c.Int(nullable: false),
                        Name = c.String(maxLength: 300),
                        NormativeTotal = c.Decimal(nullable: false, precision: 18, scale: 2),
                        NormativeTotalDeliv = c.Decimal(nullable: false, precision: 18, scale: 2),
                        LivingWage = c.Boolean(nullable: false),
                        StreetOnly = c.Boolean(nullable: false),
                        SameNormForChildren = c.Boolean(nullable: false),
                        D = c.DateTime(precision: 7, storeType: "datetime2"),
                        DocNum = c.String(),
                        DocDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        DocForPrivilegesIssue = c.String(),
                        Organization = c.Int(),
                        AssessClass = c.Int(),
                        AssessType = c.Int(),
                        AssessPeriod = c.Int(),
                        AssessTemperature = c.Int(),
                        AssessCounter = c.Int(),
                        AssesSocialGuarantee = c.Int(),
                        SS_DocNum = c.Int(),
                    })
                .PrimaryKey(t => t.ShifraIndex);
            
            // Name is required and capped at 100 characters, so the database rejects a row with a
            // null Name or a 101-character name.
            CreateTable(
                "dbo.Organizations",
                c => new
                    {
                        OrganizationIndex = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        D = c.DateTime(precision: 7, storeType: "datetime2"),
                        DocNum = c.String(),
                        DocDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        DocForPrivilegesIssue = c.String(),
                    })
                .PrimaryKey(t => t.OrganizationIndex);
            
            // Has the same columns and key as LivingConditions below, but the two are separate
            // tables, so a row written to one does not appear in the other. Every column here is
            // non-nullable.
            CreateTable(
                "dbo.LivingConditions1",
                c => new
                    {
                        LivingConditionsIndex = c.Int(nullable: false, identity: true),
                        ShipFlatFrom = c.Int(nullable: false),
                        ShipFlatTo = c.Int(nullable: false),
                        ShipRoomNumFrom = c.Int(nullable: false),
                        ShipRoomNumTo = c.Int(nullable: false),
                        ShipSpace = c.Int(nullable: false),
                        Level = c.Int(nullable: false),
                        RelativesRate = c.Int(nullable: false),
                        UgodScore = c.Int(nullable: false),
                        UgodIndex = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LivingConditionsIndex);
            
            // Created after LivingConditions1 and dropped before it in Down.
            CreateTable(
                "dbo.LivingConditions",
                c => new
                    {
                        LivingConditionsIndex = c.Int(nullable: false, identity: true),
                        ShipFlatFrom = c.Int(nullable: false),
                        ShipFlatTo = c.Int(nullable: false),
                        ShipRoomNumFrom = c.Int(nullable: false),
                        ShipRoomNumTo = c.Int(nullable: false),
                        ShipSpace = c.Int(nullable: false),
                        Level = c.Int(nullable: false),
                        RelativesRate = c.Int(nullable: false),
                        UgodScore = c.Int(nullable: false),
                        UgodIndex = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.LivingConditionsIndex);
            
            // ShifraIndex here is a plain required integer, not a foreign key, so the database
            // accepts a value that has no matching Shifra row.
            CreateTable(
                "dbo.NormativeFactors",
                c => new
                    {
                        NormativeFactorsIndex = c.Int(nullable: false, identity: true),
                        ShifraIndex = c.Int(nullable: false),
                        FactorValue = c.Int(nullable: false),
                        UgodIndex = c.Int(nullable: false),
                        UgodScore = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.NormativeFactorsIndex);
            
            // The composite key of PrivilegeCType and ShifraIndex allows one row per pair.
            // Inserting the pair (1, 5) twice fails, while (1, 5) and (2, 5) can both exist. The
            // columns match PrivilegeShifra exactly.
            CreateTable(
                "dbo.PrivilegeShifra1",
                c => new
                    {
                        PrivilegeCType = c.Int(nullable: false),
                        ShifraIndex = c.Int(nullable: false),
                        Privilege1 = c.Int(nullable: false),
                        Privilege1S = c.Int(nullable: false),
                        Privilege1P = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.PrivilegeCType, t.ShifraIndex });
            
            // Has the same layout and composite key as PrivilegeShifra1 above, but the rows are
            // stored independently.
            CreateTable(
                "dbo.PrivilegeShifra",
                c => new
                    {
                        PrivilegeCType = c.Int(nullable: false),
                        ShifraIndex = c.Int(nullable: false),
                        Privilege1 = c.Int(nullable: false),
                        Privilege1S = c.Int(nullable: false),
                        Privilege1P = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.PrivilegeCType, t.ShifraIndex });
            
            // Lower-case column names such as code and valid are kept exactly as written. The key
            // is the generated PrivilegeCodesIndex, so nothing in the schema stops two rows from
            // carrying the same code.
            CreateTable(
                "dbo.PrivilegeCodes",
                c => new
                    {
                        PrivilegeCodesIndex = c.Int(nullable: false, identity: true),
                        code = c.Int(nullable: false),
                        name = c.String(maxLength: 300),
                        valid = c.Boolean(nullable: false),
                        D = c.DateTime(precision: 7, storeType: "datetime2"),
                        DocNum = c.String(),
                        DocDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        DocForPrivilegesIssue = c.String(),
                        user_vid = c.Int(),
                        manual_edit = c.Int(),
                        imported = c.Int(),
                        DataSource = c.Int(),
                        ImportedDataIndex = c.Int(),
                    })
                .PrimaryKey(t => t.PrivilegeCodesIndex);
            
            // Keyed on PrivilegeCode together with PrivilegeName, so one code may appear under
            // several names. PrivilegeName must be non-null because it is part of the key. As
            // nvarchar(300) it takes up to 600 bytes, which with the 4-byte int stays within SQL
            // Server's 900-byte index key limit. ImportedDataSource is the widest bounded string
            // here, at 2000 characters.
            CreateTable(
                "dbo.PrivilegesCatalog",
                c => new
                    {
                        PrivilegeCode = c.Int(nullable: false),
                        PrivilegeName = c.String(nullable: false, maxLength: 300),
                        CmpxPrivilegeCode = c.Int(nullable: false),
                        Childcare = c.Int(nullable: false),
                        FactorCode = c.Int(nullable: false),
                        CompensationPercent = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Ugod = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CompensationOnChildsRegistration = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Special = c.Boolean(nullable: false),
                        ConsiderRegionCoef = c.Boolean(nullable: false),
                        NotConsider20Percent = c.Boolean(nullable: false),
                        AdditionalCoefficient = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SumForEventPerYear = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SumForEventPerYearL = c.Decimal(nullable: false, precision: 18, scale: 2),
                        OperationEnabled = c.Boolean(nullable: false),
                        DataSource = c.Int(nullable: false),
                        ImportedDataIndex = c.Int(nullable: false),
                        ImportedDataSource = c.String(maxLength: 2000),
                    })
                .PrimaryKey(t => new { t.PrivilegeCode, t.PrivilegeName });
            
            // Among the dates only DocDate is required, while ApprovedOn, EnterInForce, ExpTerm
            // and ArchiveDate may be NULL. ParentDocument is a nullable int with no declared
            // reference, so it need not match another row's ShifraCatalogDocumentID.
            CreateTable(
                "dbo.ShifraCatalogDocuments",
                c => new
                    {
                        ShifraCatalogDocumentID = c.Int(nullable: false, identity: true),
                        DocDate = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        DocNumber = c.String(maxLength: 128),
                        ApprovedOn = c.DateTime(precision: 7, storeType: "datetime2"),
                        EnterInForce = c.DateTime(precision: 7, storeType: "datetime2"),
                        ExpTerm = c.DateTime(precision: 7, storeType: "datetime2"),
                        ArchiveDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        IssueOrgan = c.String(maxLength: 500),
                        ParentDocument = c.Int(),
                        DocType = c.Int(),
                        ServiceType = c.Int(),
                        ApprovedBy = c.Int(),
                    })
                .PrimaryKey(t => t.ShifraCatalogDocumentID);
            
        }
    }
}
