/*
 * Creates and removes this catalog's relational schema as one Entity Framework 6 code-based
 * migration. Up() calls CreateTable once per table and chains a primary key onto each. Tables that
 * point at others also get foreign keys and a non-unique index on each foreign-key column. Down()
 * undoes this in three passes: it drops foreign-key constraints, then indexes, then tables, so no
 * table is dropped while a constraint still points at it. This half of the partial class pairs
 * with the generated half, which supplies the migration Id and the target model read from
 * resources.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class InitialCatalogs : DbMigration
    {
        /// <summary>
        /// Creates the initial catalog schema that Down() removes: every table with its columns, its
        /// primary key, and the foreign keys and indexes that Down() drops.
        /// </summary>
        public override void Up()
        {
            // AdjustmentTypes is a lookup table that OrderIn and OrderOut reference through
            // nullable AdjustmentTypes_Id columns. Name is required and capped at 100 characters,
            // so SQL Server refuses a null Name and reports truncation for a 101-character one.
            // Description may be null, up to 300 characters. The four SystemFields_ columns recur
            // on most tables below. They are two nvarchar(max) user strings and two nullable
            // datetime2(7) stamps, and the schema gives them no default, so they stay null unless
            // an insert or update sets them.
            CreateTable(
                "dbo.AdjustmentTypes",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // OrderIn holds incoming order headers. identity: true makes Id an IDENTITY column, so
            // SQL Server assigns 1, 2, 3 and so on, and an insert must not give Id itself. The
            // five *_Id columns use c.Int() without nullable: false, so each may be null; when one
            // is set, its foreign key requires a matching Id in the named table. The foreign keys
            // reference tables that Up() declares further down. ForeignKey is called without
            // cascadeDelete, which means no cascade, so deleting a Supplier that an OrderIn row
            // still names is refused.
            CreateTable(
                "dbo.OrderIn",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        PONumber = c.String(),
                        TrackingNumber = c.String(),
                        BoxQuantity = c.Int(),
                        Notes = c.String(),
                        IsAnAdjustment = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        AdjustmentTypes_Id = c.Int(),
                        Deliver_Id = c.Int(),
                        Employee_Id = c.Int(),
                        Supplier_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AdjustmentTypes", t => t.AdjustmentTypes_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .ForeignKey("dbo.Supplier", t => t.Supplier_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .Index(t => t.AdjustmentTypes_Id)
                .Index(t => t.OrderStatus_Id)
                .Index(t => t.Supplier_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.Deliver_Id);

            // Deliver is referenced by six tables: OrderIn, LZEntryOrder, LZShippingOrder,
            // OrderOut, ReturnOrder and PurchaseOrder. CompanyName is the only required text and
            // is capped at 50 characters, tighter than the 100 used for names in the other lookup
            // tables. A 51-character company name is rejected with a truncation error. None of
            // these foreign keys cascade, so a Deliver row can be deleted only once no row in
            // those six tables refers to it. Setting Enable to false keeps the row in place.
            CreateTable(
                "dbo.Deliver",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CompanyName = c.String(nullable: false, maxLength: 50),
                        Description = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // LZEntryOrder has no SystemFields_ columns; it tracks time through Register,
            // LastUpdate, DateDelivered and OrderConfirmDate, all nullable datetime2(7). Date is
            // the only required stamp. ToWarehouse_Id does not follow the TableName_Id pattern,
            // but the ForeignKey call binds it explicitly to the Id of dbo.Warehouse.
            // ReferenceNumber is nvarchar(128) and Notes nvarchar(500), so longer values are
            // rejected. Its five optional references each get their own single-column index, which
            // the matching DropIndex calls in Down() remove by column name.
            CreateTable(
                "dbo.LZEntryOrder",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        ReferenceNumber = c.String(maxLength: 128),
                        DateDelivered = c.DateTime(precision: 7, storeType: "datetime2"),
                        Register = c.DateTime(precision: 7, storeType: "datetime2"),
                        LastUpdate = c.DateTime(precision: 7, storeType: "datetime2"),
                        OrderConfirmDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Notes = c.String(maxLength: 500),
                        Deliver_Id = c.Int(),
                        Supplier_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                        ToWarehouse_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .ForeignKey("dbo.Warehouse", t => t.ToWarehouse_Id)
                .ForeignKey("dbo.Supplier", t => t.Supplier_Id)
                .Index(t => t.Deliver_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderStatus_Id)
                .Index(t => t.ToWarehouse_Id)
                .Index(t => t.Supplier_Id);

            // Employee is the most widely referenced table here; nearly every order, detail,
            // receipt and payment table has a nullable Employee_Id pointing at it. Name, LastName,
            // Email and AspNetUserId are required. AspNetUserId is an nvarchar(128) with no
            // foreign key or index here, so the database accepts any string up to 128 characters
            // and does not check it against another table. PostalCode is an int, unlike the string
            // address fields beside it. ProfilePicUrl is unbounded nvarchar(max).
            CreateTable(
                "dbo.Employee",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        LastName = c.String(nullable: false, maxLength: 50),
                        Email = c.String(nullable: false, maxLength: 80),
                        BirthDay = c.DateTime(precision: 7, storeType: "datetime2"),
                        Phone = c.String(maxLength: 25),
                        MobilePhone = c.String(maxLength: 25),
                        Address = c.String(maxLength: 100),
                        City = c.String(maxLength: 100),
                        State_Province = c.String(maxLength: 100),
                        PostalCode = c.Int(),
                        Country_Region = c.String(maxLength: 20),
                        AspNetUserId = c.String(nullable: false, maxLength: 128),
                        ProfilePicUrl = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // LZOrderDetails holds item lines. Each line can point at an LZEntryOrder, an
            // LZShippingOrder, both or neither, because both parent columns are nullable and no
            // check constraint ties them together. Qty and IsVerified are non-nullable with no
            // default, so every insert must provide them. A Qty of 0 or a negative Qty is
            // accepted, because the schema sets no range. Like its entry and shipping parents, it
            // keeps Register and LastUpdate instead of the SystemFields_ columns.
            CreateTable(
                "dbo.LZOrderDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Qty = c.Int(nullable: false),
                        Register = c.DateTime(precision: 7, storeType: "datetime2"),
                        LastUpdate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Notes = c.String(maxLength: 300),
                        IsVerified = c.Boolean(nullable: false),
                        LZShippingOrder_Id = c.Int(),
                        LZEntryOrder_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderDetailsStatus_Id = c.Int(),
                        OrderType_Id = c.Int(),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.LZEntryOrder", t => t.LZEntryOrder_Id)
                .ForeignKey("dbo.LZShippingOrder", t => t.LZShippingOrder_Id)
                .ForeignKey("dbo.OrderDetailsStatus", t => t.OrderDetailsStatus_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.OrderType", t => t.OrderType_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.LZEntryOrder_Id)
                .Index(t => t.LZShippingOrder_Id)
                .Index(t => t.OrderDetailsStatus_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.OrderType_Id);

            // LZShippingOrder is the outgoing counterpart of LZEntryOrder. It has only three
            // references: Deliver, Employee and OrderStatus. There is no Supplier or warehouse
            // column. Reference and Notes are unbounded nvarchar(max), whereas LZEntryOrder caps
            // ReferenceNumber at 128 and Notes at 500. LZOrderDetails rows point back here through
            // LZShippingOrder_Id, so a shipping order that still has lines cannot be deleted until
            // those lines are removed or their LZShippingOrder_Id is cleared.
            CreateTable(
                "dbo.LZShippingOrder",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        Reference = c.String(),
                        Notes = c.String(),
                        Register = c.DateTime(precision: 7, storeType: "datetime2"),
                        LastUpdate = c.DateTime(precision: 7, storeType: "datetime2"),
                        OrderConfirmDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Deliver_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .Index(t => t.Deliver_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderStatus_Id);

            // OrderStatus is shared by seven order-header tables: OrderIn, LZEntryOrder,
            // LZShippingOrder, OrderOut, OrderTransfer, ReturnOrder and PurchaseOrder. Name,
            // Description and Status are all nullable nvarchar(max). SQL Server cannot use
            // nvarchar(max) as an index key column, so indexing one of them would first need a
            // maxLength. Colors_Id optionally links a status to a Colors row. Deleting a color
            // that any status still uses is refused.
            CreateTable(
                "dbo.OrderStatus",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Status = c.String(),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Colors_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Colors", t => t.Colors_Id)
                .Index(t => t.Colors_Id);

            // Colors is a lookup table in which all four descriptive columns are required and
            // tightly bounded. HexCode allows 7 characters, so a value like #1A2B3C fits exactly,
            // while #1A2B3C4 (8 characters) is rejected. ClassName allows at most 10 characters
            // and LabelName at most 20. Only OrderStatus references this table. Because Up() sets
            // no cascade, removing a color first needs every OrderStatus that uses it to be
            // changed.
            CreateTable(
                "dbo.Colors",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 30),
                        HexCode = c.String(nullable: false, maxLength: 7),
                        ClassName = c.String(nullable: false, maxLength: 10),
                        LabelName = c.String(nullable: false, maxLength: 20),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // OrderOut holds outgoing order headers and has seven references, the most of any
            // header. Total is c.Double, stored as SQL float, an approximate binary type, unlike
            // the decimal(18,2) prices in PurchaseOrderDetails. Descuento_cliente is a required
            // int and IsDiscountCliente a required bit, and the schema does not tie one to the
            // other. PaymentIsCompleted is a plain required bit; the database does not derive it
            // from the OrderOutPayment rows that point here.
            CreateTable(
                "dbo.OrderOut",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        PONumber = c.String(),
                        TrackingNumber = c.String(),
                        InvoiceNumber = c.String(),
                        BoxQuantity = c.Int(),
                        Notes = c.String(),
                        IsAnAdjustment = c.Boolean(nullable: false),
                        IsDiscountCliente = c.Boolean(nullable: false),
                        Descuento_cliente = c.Int(nullable: false),
                        Total = c.Double(nullable: false),
                        PaymentIsCompleted = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        AdjustmentTypes_Id = c.Int(),
                        Cliente_Id = c.Int(),
                        Deliver_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                        SalesChannel_Id = c.Int(),
                        Seller_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AdjustmentTypes", t => t.AdjustmentTypes_Id)
                .ForeignKey("dbo.Cliente", t => t.Cliente_Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.SalesChannel", t => t.SalesChannel_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .ForeignKey("dbo.Seller", t => t.Seller_Id)
                .Index(t => t.AdjustmentTypes_Id)
                .Index(t => t.Cliente_Id)
                .Index(t => t.Deliver_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.SalesChannel_Id)
                .Index(t => t.OrderStatus_Id)
                .Index(t => t.Seller_Id);

            // Cliente holds customer records, and only OrderOut refers to them. FirstName is the
            // only required text, at most 100 characters. LastName, phones, addresses, WebPage and
            // Email are optional and bounded: 20 characters for phones, 30 for fax, 80 for email
            // and 100 for most address parts. CustomerDisc_Id optionally attaches one CustomerDisc
            // row per customer. Many customers may share a CustomerDisc row, since the index on
            // that column is not unique.
            CreateTable(
                "dbo.Cliente",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        PostalCode = c.Int(),
                        FirstName = c.String(nullable: false, maxLength: 100),
                        LastName = c.String(maxLength: 100),
                        BusinessPhone = c.String(maxLength: 20),
                        MobilePhone = c.String(maxLength: 20),
                        FaxNumber = c.String(maxLength: 30),
                        Address1 = c.String(maxLength: 100),
                        Address2 = c.String(maxLength: 100),
                        City = c.String(maxLength: 100),
                        State_Province = c.String(maxLength: 100),
                        Country_Region = c.String(maxLength: 20),
                        WebPage = c.String(maxLength: 100),
                        Notes = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        Email = c.String(maxLength: 80),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        CustomerDisc_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CustomerDisc", t => t.CustomerDisc_Id)
                .Index(t => t.CustomerDisc_Id);

            // CustomerDisc stores Discount as a required int, so it holds whole numbers only; a
            // value such as 12.5 cannot be stored. Name is nullable and unbounded. Cliente is the
            // only table that points here. Because no cascade is set, deleting a discount row that
            // a customer still uses fails until that customer's CustomerDisc_Id is changed or set
            // to null.
            CreateTable(
                "dbo.CustomerDisc",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Discount = c.Int(nullable: false),
                        Name = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // OrderDetails holds item lines for both order directions. Each row can name an
            // OrderIn, an OrderOut, both or neither through two nullable foreign keys. Only
            // RequestedAmount is a required quantity. ReceivedAmount, AmountSent and Amount are
            // nullable, and PurchasePrice and SalePrice are nullable floats. Descuento_Id is a
            // required int with no foreign key or index, so the database accepts any integer
            // there. Expiration and Expiration_Days are separate nullable columns that the schema
            // does not keep in step.
            CreateTable(
                "dbo.OrderDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RequestedAmount = c.Int(nullable: false),
                        ReceivedAmount = c.Int(),
                        AmountSent = c.Int(),
                        Amount = c.Int(),
                        PurchasePrice = c.Double(),
                        SalePrice = c.Double(),
                        Descuento_Id = c.Int(nullable: false),
                        IsVerified = c.Boolean(nullable: false),
                        Notes = c.String(),
                        Expiration = c.DateTime(precision: 7, storeType: "datetime2"),
                        Expiration_Days = c.Int(),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        BoxConditions_Id = c.Int(),
                        OrderOut_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderDetailsStatus_Id = c.Int(),
                        OrderIn_Id = c.Int(),
                        OrderType_Id = c.Int(),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.BoxConditions", t => t.BoxConditions_Id)
                .ForeignKey("dbo.OrderDetailsStatus", t => t.OrderDetailsStatus_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.OrderType", t => t.OrderType_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderIn", t => t.OrderIn_Id)
                .ForeignKey("dbo.OrderOut", t => t.OrderOut_Id)
                .Index(t => t.BoxConditions_Id)
                .Index(t => t.OrderDetailsStatus_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.OrderType_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderIn_Id)
                .Index(t => t.OrderOut_Id);

            // BoxConditions is referenced by four tables: OrderDetails, PurchaseOrderReceipts,
            // ReturnOrderDetails and ReturnOrderReceipts. Name is required and at most 100
            // characters; Description is optional and at most 300. Rows cannot be removed while
            // any of those four tables still points at them, so the Enable bit keeps a condition
            // in place without deleting it. Enable is non-nullable with no default, so inserts
            // must give it.
            CreateTable(
                "dbo.BoxConditions",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // PurchaseOrderReceipts records receipts against a single PurchaseOrderDetails line
            // through PurchaseOrderDetails_Id, so one line can collect many receipts. QtyReceived
            // and TotalReceived are required ints with no check constraint, so zero and negative
            // values are accepted. Date is nullable here, unlike the required Date on the order
            // headers. Notes allows up to 1000 characters. ReceiptStatus_Id optionally points at
            // ReceiptStatus.
            CreateTable(
                "dbo.PurchaseOrderReceipts",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(precision: 7, storeType: "datetime2"),
                        Receipt = c.String(),
                        Notes = c.String(maxLength: 1000),
                        QtyReceived = c.Int(nullable: false),
                        TotalReceived = c.Int(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        BoxConditions_Id = c.Int(),
                        Employee_Id = c.Int(),
                        PurchaseOrderDetails_Id = c.Int(),
                        ReceiptStatus_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.BoxConditions", t => t.BoxConditions_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.ReceiptStatus", t => t.ReceiptStatus_Id)
                .ForeignKey("dbo.PurchaseOrderDetails", t => t.PurchaseOrderDetails_Id)
                .Index(t => t.BoxConditions_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.ReceiptStatus_Id)
                .Index(t => t.PurchaseOrderDetails_Id);

            // PurchaseOrderDetails holds purchase order lines and has eight optional references,
            // the most of any table here. PurchasePrice and Discount are decimal(18,2): 18 digits
            // in all with 2 after the point, so up to 16 digits before it, and 12.5 is stored as
            // 12.50. Product_Id and ProductTemp_Id are both nullable, so a line can name a catalog
            // product, a ProductTemp row, both or neither. IsNewProduct and ProductIsMatched are
            // plain required bits that the schema does not link to those columns.
            CreateTable(
                "dbo.PurchaseOrderDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RequestedAmount = c.Int(nullable: false),
                        ReceivedAmount = c.Int(nullable: false),
                        Notes = c.String(maxLength: 300),
                        PurchasePrice = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Discount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsVerified = c.Boolean(nullable: false),
                        IsNewProduct = c.Boolean(nullable: false),
                        ProductIsMatched = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Employee_Id = c.Int(),
                        OrderDetailsStatus_Id = c.Int(),
                        OrderType_Id = c.Int(),
                        Product_Id = c.Int(),
                        ProductTemp_Id = c.Int(),
                        ProductWarehouse_Id = c.Int(),
                        PurchaseOrder_Id = c.Int(),
                        Supplier_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.ProductWarehouse", t => t.ProductWarehouse_Id)
                .ForeignKey("dbo.OrderType", t => t.OrderType_Id)
                .ForeignKey("dbo.OrderDetailsStatus", t => t.OrderDetailsStatus_Id)
                .ForeignKey("dbo.ProductTemp", t => t.ProductTemp_Id)
                .ForeignKey("dbo.PurchaseOrder", t => t.PurchaseOrder_Id)
                .ForeignKey("dbo.Supplier", t => t.Supplier_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.ProductWarehouse_Id)
                .Index(t => t.OrderType_Id)
                .Index(t => t.OrderDetailsStatus_Id)
                .Index(t => t.ProductTemp_Id)
                .Index(t => t.PurchaseOrder_Id)
                .Index(t => t.Supplier_Id);

            // OrderDetailsStatus is the status lookup for five item-line tables: LZOrderDetails,
            // OrderDetails, PurchaseOrderDetails, OrderTransferDetails and ReturnOrderDetails.
            // Unlike most lookups here it has no Enable column. Its Name, Description and Status
            // columns are nullable nvarchar(max), the same shape as OrderStatus but kept in a
            // separate table with its own keys. A line-level status Id therefore has no relation
            // to an order-level status Id.
            CreateTable(
                "dbo.OrderDetailsStatus",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Status = c.String(),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // OrderTransferDetails holds the item lines of an OrderTransfer. Each line names one
            // product through Product_Id and a quantity in Qty, which is a required int.
            // OrderTransfer_Id is nullable, so a line can exist without a transfer. Deleting an
            // OrderTransfer that still has lines is refused, because this table holds no cascade
            // rule; the lines must be removed or detached first.
            CreateTable(
                "dbo.OrderTransferDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Qty = c.Int(nullable: false),
                        Notes = c.String(),
                        IsVerified = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Employee_Id = c.Int(),
                        OrderDetailsStatus_Id = c.Int(),
                        OrderTransfer_Id = c.Int(),
                        OrderType_Id = c.Int(),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderDetailsStatus", t => t.OrderDetailsStatus_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.OrderTransfer", t => t.OrderTransfer_Id)
                .ForeignKey("dbo.OrderType", t => t.OrderType_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderDetailsStatus_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.OrderTransfer_Id)
                .Index(t => t.OrderType_Id);

            // OrderTransfer moves stock between warehouses, so it holds two separate foreign keys
            // into the same Warehouse table, FromWarehouse_Id and ToWarehouse_Id, each with its
            // own index. No check constraint compares them, so both may name the same warehouse or
            // be null. Deleting a warehouse is refused while any transfer names it on either side.
            // Down() drops these two constraints in separate calls because each was created
            // separately.
            CreateTable(
                "dbo.OrderTransfer",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        TrackingNumber = c.String(),
                        Notes = c.String(),
                        DateDelivered = c.DateTime(precision: 7, storeType: "datetime2"),
                        OrderConfirmDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Register = c.DateTime(precision: 7, storeType: "datetime2"),
                        LastUpdate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Employee_Id = c.Int(),
                        FromWarehouse_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                        ToWarehouse_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.Warehouse", t => t.FromWarehouse_Id)
                .ForeignKey("dbo.Warehouse", t => t.ToWarehouse_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.FromWarehouse_Id)
                .Index(t => t.ToWarehouse_Id)
                .Index(t => t.OrderStatus_Id);

            // Warehouse is referenced from four places: LZEntryOrder.ToWarehouse_Id,
            // OrderTransfer.FromWarehouse_Id, OrderTransfer.ToWarehouse_Id and
            // ProductWarehouse.Warehouse_Id. Name and Description are nullable nvarchar(max), so
            // the schema allows warehouses with no name and with duplicate names. Enable is the
            // only required column besides the key.
            CreateTable(
                "dbo.Warehouse",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ProductWarehouse links a Product to a Warehouse, with Qty and an optional
            // SubLocation of up to 100 characters. The two indexes are separate and non-unique, so
            // nothing in the schema stops two rows for the same product and warehouse pair, or
            // several rows marked IsDefaultWarehouse for one product. PurchaseOrderDetails can
            // point at a specific row here through ProductWarehouse_Id.
            CreateTable(
                "dbo.ProductWarehouse",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        SubLocation = c.String(maxLength: 100),
                        Qty = c.Int(nullable: false),
                        IsInWarehouse = c.Boolean(nullable: false),
                        IsDefaultWarehouse = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Product_Id = c.Int(),
                        Warehouse_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.Warehouse", t => t.Warehouse_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.Warehouse_Id);

            // Product is the central catalog table, pointed at by about a dozen tables. Item and
            // BarCode are required, up to 100 characters each, but carry no unique index, so two
            // products may share a barcode. ProductVariant_Id is a required int with no foreign
            // key, so any integer is accepted. BeginningBalance, LevelStock, LowBalance and
            // TargetStockLevel are required ints with no range checks. Price and AveragePrice are
            // nullable floats.
            CreateTable(
                "dbo.Product",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ProductVariant_Id = c.Int(nullable: false),
                        Item = c.String(nullable: false, maxLength: 100),
                        BarCode = c.String(nullable: false, maxLength: 100),
                        Nombre = c.String(maxLength: 200),
                        Sku = c.String(maxLength: 100),
                        Description = c.String(maxLength: 300),
                        BeginningBalance = c.Int(nullable: false),
                        LevelStock = c.Int(nullable: false),
                        LowBalance = c.Int(nullable: false),
                        Price = c.Double(),
                        AveragePrice = c.Double(),
                        Discontinue = c.Boolean(nullable: false),
                        Comments = c.String(maxLength: 300),
                        Notes = c.String(maxLength: 300),
                        UsedIn = c.String(),
                        TargetStockLevel = c.Int(nullable: false),
                        UrlImage = c.String(),
                        Enable = c.Boolean(nullable: false),
                        Meter = c.Int(),
                        Accesories = c.String(maxLength: 300),
                        Notes_VelvoNo = c.String(maxLength: 300),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Category_Id = c.Int(),
                        Manufacturer_Id = c.Int(),
                        Prefix_Id = c.Int(),
                        ProductConditions_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Category", t => t.Category_Id)
                .ForeignKey("dbo.Manufacturer", t => t.Manufacturer_Id)
                .ForeignKey("dbo.Prefix", t => t.Prefix_Id)
                .ForeignKey("dbo.ProductConditions", t => t.ProductConditions_Id)
                .Index(t => t.Category_Id)
                .Index(t => t.Manufacturer_Id)
                .Index(t => t.Prefix_Id)
                .Index(t => t.ProductConditions_Id);

            // Category has a required int Cat_Id that has no foreign key and no index, so the
            // database stores whatever integer is written there. Product and CategorySub both
            // point at Category through nullable Category_Id columns. A category therefore cannot
            // be deleted while any product or sub-category still names it.
            CreateTable(
                "dbo.Category",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        Cat_Id = c.Int(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // CategorySub hangs under Category through an optional Category_Id, so a sub-category
            // may exist with no parent. Products are attached to sub-categories through the
            // separate CategorySubProduct table, not through a column here. Name and Description
            // are nullable and unbounded, like those of Category.
            CreateTable(
                "dbo.CategorySub",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Category_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Category", t => t.Category_Id)
                .Index(t => t.Category_Id);

            // CategorySubProduct is a link table between CategorySub and Product, but it uses its
            // own identity key instead of a composite key on the two columns. Its two indexes are
            // non-unique, so the same product can be linked to the same sub-category more than
            // once. Both link columns are nullable, so a half-filled row is also accepted.
            CreateTable(
                "dbo.CategorySubProduct",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        CategorySub_Id = c.Int(),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CategorySub", t => t.CategorySub_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .Index(t => t.CategorySub_Id)
                .Index(t => t.Product_Id);

            // ImagePart holds extra images for a product: a UrlImage of unbounded length and an
            // optional Descripcion of up to 300 characters. Product_Id is optional and not unique,
            // so a product can have any number of ImagePart rows. Product.UrlImage is a separate
            // column and is not linked to this table.
            CreateTable(
                "dbo.ImagePart",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UrlImage = c.String(),
                        Descripcion = c.String(maxLength: 300),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .Index(t => t.Product_Id);

            // Manufacturer is a lookup table with nullable, unbounded Name and Description columns
            // and a required Enable bit. Product points here through a nullable Manufacturer_Id.
            // ProductTemp also has a Manufacturer_Id column, but that one is a required int with
            // no foreign key, so this table does not constrain it.
            CreateTable(
                "dbo.Manufacturer",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // Prefix is a lookup table whose Name is required and capped at 100 characters, with
            // an optional Description of up to 300 characters. The only reference to it is
            // Product.Prefix_Id. That foreign key does not cascade, so a prefix cannot be deleted
            // while any product uses it.
            CreateTable(
                "dbo.Prefix",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ProductAttribute stores one attribute value per row as an unbounded string in Value.
            // It ties that value to a Product and to an AttributeEnable row, which names the
            // attribute. Both links are nullable, and there is no unique index across them, so one
            // product can hold several values for the same attribute.
            CreateTable(
                "dbo.ProductAttribute",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Value = c.String(),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        AttributeEnable_Id = c.Int(),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AttributeEnable", t => t.AttributeEnable_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .Index(t => t.AttributeEnable_Id)
                .Index(t => t.Product_Id);

            // AttributeEnable lists the attributes that ProductAttribute rows can name. It has
            // nullable Name and Description and a required Enable bit. Only ProductAttribute
            // references it. That foreign key is dropped in Down() before either table, so the
            // order in which the two tables are dropped does not matter.
            CreateTable(
                "dbo.AttributeEnable",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ProductConditions is a lookup table whose Name is optional and capped at 30
            // characters, shorter than the names in the other lookups. A 31-character name is
            // rejected. Product references it through a nullable ProductConditions_Id.
            CreateTable(
                "dbo.ProductConditions",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(maxLength: 30),
                        Description = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ProductPart records named parts of a product. Name is required and at most 100
            // characters. Unlike most tables here, it carries both Register and LastUpdate and the
            // four SystemFields_ columns, and the schema does not keep those two sets of stamps in
            // step. Product_Id is optional.
            CreateTable(
                "dbo.ProductPart",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 300),
                        Register = c.DateTime(precision: 7, storeType: "datetime2"),
                        LastUpdate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Product_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .Index(t => t.Product_Id);

            // ProductPrice has only its key and two nullable foreign keys, to Product and to
            // TypePrice. It has no value column and no SystemFields_ columns, so each row records
            // only the pairing. The price amounts themselves live in ProductTypePrice, which joins
            // the same two tables and adds a Value.
            CreateTable(
                "dbo.ProductPrice",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Product_Id = c.Int(),
                        TypePrice_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.TypePrice", t => t.TypePrice_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.TypePrice_Id);

            // TypePrice lists the kinds of price. It is referenced by both ProductPrice and
            // ProductTypePrice. Before a TypePrice row can be deleted, every row in both tables
            // that names it must go or be cleared, because neither foreign key cascades.
            CreateTable(
                "dbo.TypePrice",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ProductTypePrice stores one Value per product and price type. Value is a required
            // int, so it holds whole numbers only: 1999 can be stored, 19.99 cannot. There is no
            // unique index on Product_Id and TypePrice_Id together, so a product can hold several
            // values for the same price type.
            CreateTable(
                "dbo.ProductTypePrice",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Value = c.Int(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Product_Id = c.Int(),
                        TypePrice_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.TypePrice", t => t.TypePrice_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.TypePrice_Id);

            // ProductTypeDiscount mirrors ProductTypePrice for discounts. It pairs a Product with
            // a ProductDiscount and stores a required whole-number Value. Both foreign keys are
            // nullable and have separate non-unique indexes, so duplicate and partly filled
            // pairings are accepted.
            CreateTable(
                "dbo.ProductTypeDiscount",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Value = c.Int(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Product_Id = c.Int(),
                        ProductDiscount_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.ProductDiscount", t => t.ProductDiscount_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.ProductDiscount_Id);

            // ProductDiscount lists the kinds of discount that ProductTypeDiscount rows name. It
            // has nullable Name and Description and a required Enable bit. Its only incoming
            // foreign key is from ProductTypeDiscount. Down() drops that constraint before either
            // table is dropped.
            CreateTable(
                "dbo.ProductDiscount",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ReturnOrderDetails holds the item lines of a ReturnOrder. RequestedAmount and
            // ReceivedAmount are required ints. IsAnExternalProduct is a required bit and
            // Product_Id is nullable, and the schema does not enforce any relation between the
            // two. ReturnOrderReceipts rows point back here through ReturnOrderDetails_Id, so a
            // line with receipts cannot be deleted first.
            CreateTable(
                "dbo.ReturnOrderDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RequestedAmount = c.Int(nullable: false),
                        ReceivedAmount = c.Int(nullable: false),
                        InvoiceNumber = c.String(),
                        Notes = c.String(maxLength: 300),
                        IsVerified = c.Boolean(nullable: false),
                        IsAnExternalProduct = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        BoxConditions_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderDetailsStatus_Id = c.Int(),
                        Product_Id = c.Int(),
                        ReturnOrder_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.BoxConditions", t => t.BoxConditions_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderDetailsStatus", t => t.OrderDetailsStatus_Id)
                .ForeignKey("dbo.Product", t => t.Product_Id)
                .ForeignKey("dbo.ReturnOrder", t => t.ReturnOrder_Id)
                .Index(t => t.BoxConditions_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderDetailsStatus_Id)
                .Index(t => t.Product_Id)
                .Index(t => t.ReturnOrder_Id);

            // ReturnOrder holds the return headers. Customer is a free nvarchar(max) string, not a
            // foreign key to Cliente, so returns are not tied to customer rows by the database.
            // Refund is a string, and DateRefound is a separate nullable datetime2. The header has
            // four optional references: Deliver, Employee, OrderStatus and SalesChannel. Date is
            // the only required timestamp.
            CreateTable(
                "dbo.ReturnOrder",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        EstimatedDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        TrackingNumber = c.String(),
                        InvoiceNumber = c.String(),
                        CreditMemo = c.String(),
                        Customer = c.String(),
                        Notes = c.String(),
                        Refund = c.String(),
                        DateRefound = c.DateTime(precision: 7, storeType: "datetime2"),
                        Register = c.DateTime(precision: 7, storeType: "datetime2"),
                        LastUpdate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Deliver_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                        SalesChannel_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .ForeignKey("dbo.SalesChannel", t => t.SalesChannel_Id)
                .Index(t => t.Deliver_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderStatus_Id)
                .Index(t => t.SalesChannel_Id);

            // SalesChannel is referenced by OrderOut and ReturnOrder through nullable
            // SalesChannel_Id columns. Name and Description are unbounded and nullable, and Enable
            // is required. Down() drops both incoming foreign keys before it drops the table.
            CreateTable(
                "dbo.SalesChannel",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ReturnOrderReceipts has the same layout as PurchaseOrderReceipts but records
            // receipts against ReturnOrderDetails lines. Here Notes is unbounded nvarchar(max)
            // instead of 1000 characters. QtyReceived and TotalReceived are required ints with no
            // range checks, so a receipt of 0 or a negative count is stored as given.
            CreateTable(
                "dbo.ReturnOrderReceipts",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(precision: 7, storeType: "datetime2"),
                        Receipt = c.String(),
                        Notes = c.String(),
                        QtyReceived = c.Int(nullable: false),
                        TotalReceived = c.Int(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        BoxConditions_Id = c.Int(),
                        Employee_Id = c.Int(),
                        ReceiptStatus_Id = c.Int(),
                        ReturnOrderDetails_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.BoxConditions", t => t.BoxConditions_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.ReceiptStatus", t => t.ReceiptStatus_Id)
                .ForeignKey("dbo.ReturnOrderDetails", t => t.ReturnOrderDetails_Id)
                .Index(t => t.BoxConditions_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.ReceiptStatus_Id)
                .Index(t => t.ReturnOrderDetails_Id);

            // ReceiptStatus is shared by three tables: PurchaseOrderReceipts, ReturnOrderReceipts
            // and OrderOutPayment. Name is optional and at most 100 characters. Description allows
            // up to 1000 characters, longer than most descriptions here. A status still named by
            // any receipt or payment cannot be deleted.
            CreateTable(
                "dbo.ReceiptStatus",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(maxLength: 100),
                        Description = c.String(maxLength: 1000),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // OrderOutPayment records payments against an OrderOut through a nullable OrderOut_Id,
            // so one order can collect many payments. TotalRecive, Total, Balance and AmountPaid
            // are required floats, and the schema holds no rule relating them. For example, Total
            // 100 with AmountPaid 40 and Balance 0 is accepted. ReceiptId is a required int with
            // no foreign key, and ReceiptType is a free string beside it. CreationDateReg is
            // required, while Date is nullable.
            CreateTable(
                "dbo.OrderOutPayment",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(precision: 7, storeType: "datetime2"),
                        Qty = c.Double(),
                        Referencia = c.String(),
                        ReferenciaT = c.String(),
                        TotalRecive = c.Double(nullable: false),
                        Total = c.Double(nullable: false),
                        Balance = c.Double(nullable: false),
                        ReceiptType = c.String(),
                        ReceiptId = c.Int(nullable: false),
                        Picture = c.String(),
                        CreationDateReg = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        AmountPaid = c.Double(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Employee_Id = c.Int(),
                        OrderOut_Id = c.Int(),
                        PaymentTypes_Id = c.Int(),
                        ReceiptStatus_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderOut", t => t.OrderOut_Id)
                .ForeignKey("dbo.PaymentTypes", t => t.PaymentTypes_Id)
                .ForeignKey("dbo.ReceiptStatus", t => t.ReceiptStatus_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderOut_Id)
                .Index(t => t.PaymentTypes_Id)
                .Index(t => t.ReceiptStatus_Id);

            // PaymentTypes lists the payment methods that OrderOutPayment rows refer to through
            // PaymentTypes_Id. Name and Description are unbounded and nullable, and Enable is
            // required. No other table references it.
            CreateTable(
                "dbo.PaymentTypes",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // OrderType is shared by four item-line tables: LZOrderDetails, OrderDetails,
            // PurchaseOrderDetails and OrderTransferDetails. It is one of the few lookups without
            // an Enable column. ReturnOrderDetails does not reference it.
            CreateTable(
                "dbo.OrderType",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Description = c.String(),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // ProductTemp has the same core columns as Product: Item and BarCode are required, up
            // to 100 characters each, and Description and Notes allow up to 300. Here Category_Id
            // and Manufacturer_Id are required ints with no foreign keys or indexes, while on
            // Product the same-named columns are nullable foreign keys. The database therefore
            // does not check these values against Category or Manufacturer. PurchaseOrderDetails
            // points here through ProductTemp_Id.
            CreateTable(
                "dbo.ProductTemp",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Item = c.String(nullable: false, maxLength: 100),
                        BarCode = c.String(nullable: false, maxLength: 100),
                        Description = c.String(maxLength: 300),
                        Notes = c.String(maxLength: 300),
                        SubLocation = c.String(),
                        Category_Id = c.Int(nullable: false),
                        Manufacturer_Id = c.Int(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // PurchaseOrder holds purchase headers. PONumber, TrackingNumber and InvoiceNumber are
            // each capped at 128 characters. BarcodeOrder is unbounded, and IsCreatedByGW is a
            // required bit. Its lines live in PurchaseOrderDetails, which points here through
            // PurchaseOrder_Id, so a purchase order with lines cannot be deleted until those lines
            // are removed or detached.
            CreateTable(
                "dbo.PurchaseOrder",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Date = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        EstimatedDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        ArrivalDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        PONumber = c.String(maxLength: 128),
                        TrackingNumber = c.String(maxLength: 128),
                        BoxQuantity = c.Int(),
                        InvoiceNumber = c.String(maxLength: 128),
                        Notes = c.String(maxLength: 300),
                        BarcodeOrder = c.String(),
                        IsCreatedByGW = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        Deliver_Id = c.Int(),
                        Employee_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                        Supplier_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .ForeignKey("dbo.Supplier", t => t.Supplier_Id)
                .Index(t => t.Deliver_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.OrderStatus_Id)
                .Index(t => t.Supplier_Id);

            // Supplier is referenced by OrderIn, LZEntryOrder, PurchaseOrder and
            // PurchaseOrderDetails. Company is required and at most 100 characters. FirstName and
            // LastName are optional, the reverse of Cliente, which requires FirstName.
            // AspNetUserId is nullable here, up to 128 characters, with no foreign key, whereas
            // Employee requires it. EnableSystemAccess, AlreadyHasSystemAccess and PasswordChanged
            // are independent required bits.
            CreateTable(
                "dbo.Supplier",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        PostalCode = c.Int(),
                        EnableSystemAccess = c.Boolean(nullable: false),
                        AlreadyHasSystemAccess = c.Boolean(nullable: false),
                        PasswordChanged = c.Boolean(nullable: false),
                        Company = c.String(nullable: false, maxLength: 100),
                        FirstName = c.String(maxLength: 100),
                        LastName = c.String(maxLength: 100),
                        BusinessPhone = c.String(maxLength: 20),
                        MobilePhone = c.String(maxLength: 20),
                        FaxNumber = c.String(maxLength: 30),
                        Address = c.String(maxLength: 100),
                        City = c.String(maxLength: 100),
                        State_Province = c.String(maxLength: 100),
                        Country_Region = c.String(maxLength: 20),
                        WebPage = c.String(maxLength: 100),
                        Notes = c.String(maxLength: 300),
                        Enable = c.Boolean(nullable: false),
                        ProfilePicUrl = c.String(),
                        AspNetUserId = c.String(maxLength: 128),
                        Email = c.String(maxLength: 80),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // Seller uses c.String() with no maxLength for every text column, so each is a
            // nullable nvarchar(max) and none can serve as an index key as declared. Only OrderOut
            // references it, through Seller_Id. Enable is the only required column besides the
            // key.
            CreateTable(
                "dbo.Seller",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        LastName = c.String(),
                        Email = c.String(),
                        BirthDay = c.DateTime(precision: 7, storeType: "datetime2"),
                        Phone = c.String(),
                        MobilePhone = c.String(),
                        Address = c.String(),
                        Address2 = c.String(),
                        City = c.String(),
                        State_Province = c.String(),
                        PostalCode = c.Int(),
                        Country_Region = c.String(),
                        Enable = c.Boolean(nullable: false),
                        SystemFields_CreationUser = c.String(),
                        SystemFields_CreationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        SystemFields_ModificationUser = c.String(),
                        SystemFields_ModificationDate = c.DateTime(precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.Id);

            // AuditRecords is keyed by a Guid AuditID instead of an identity int. No default is
            // set for the key here, so each insert must supply a Guid value. A repeated Guid is
            // rejected by the primary key. Timestamp is required, and UserName, IPAddress and
            // AreaAccessed are nullable, unbounded strings. No foreign keys connect this table to
            // the others.
            CreateTable(
                "dbo.AuditRecords",
                c => new
                    {
                        AuditID = c.Guid(nullable: false),
                        UserName = c.String(),
                        IPAddress = c.String(),
                        AreaAccessed = c.String(),
                        Timestamp = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                    })
                .PrimaryKey(t => t.AuditID);

            // Roles is the smallest table: an identity Id and a nullable, unbounded Name. It has
            // no SystemFields_ columns and no foreign keys in either direction, so it can be
            // dropped in any order.
            CreateTable(
                "dbo.Roles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                    })
                .PrimaryKey(t => t.Id);
        }

        /// <summary>
        /// Down() runs when the database is migrated back to before this migration, for example
        /// with Update-Database -TargetMigration:$InitialDatabase. It must remove each constraint,
        /// index and table that Up() created. It works in three passes: all DropForeignKey calls
        /// first, then the DropIndex calls, then the DropTable calls. SQL Server refuses to drop a
        /// table that a foreign key still references. Clearing the constraints first therefore lets
        /// the later DropTable calls run in any order.
        /// </summary>
        public override void Down()
        {
            // DropForeignKey takes the dependent table, its column and the principal table, and
            // from them derives the same default constraint name that the unnamed ForeignKey call
            // in Up() produced, here FK_dbo.OrderIn_dbo.Deliver_Deliver_Id. Dropping one
            // constraint does not depend on another, so the order within this pass is free. A
            // foreign key added to Up() needs a matching call here, or the later DropTable of its
            // principal table fails.
            DropForeignKey("dbo.OrderIn", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.OrderIn", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.OrderOut", "Seller_Id", "dbo.Seller");
            DropForeignKey("dbo.OrderOut", "OrderStatus_Id", "dbo.OrderStatus");
            // The OrderDetails links to its two parent headers, OrderOut and OrderIn, are dropped
            // here. Both OrderOut and OrderIn are dropped later in the table pass. Without these
            // two calls, SQL Server would refuse to drop those headers while OrderDetails still
            // referenced them.
            DropForeignKey("dbo.OrderDetails", "OrderOut_Id", "dbo.OrderOut");
            DropForeignKey("dbo.OrderDetails", "OrderIn_Id", "dbo.OrderIn");
            DropForeignKey("dbo.OrderDetails", "Employee_Id", "dbo.Employee");
            // Receipts reference their PurchaseOrderDetails line, and the lines reference
            // Supplier. Removing these constraints early frees PurchaseOrderDetails and Supplier
            // for the table pass, even though the DropTable calls list Supplier before the tables
            // that pointed at it.
            DropForeignKey("dbo.PurchaseOrderReceipts", "PurchaseOrderDetails_Id", "dbo.PurchaseOrderDetails");
            DropForeignKey("dbo.PurchaseOrderDetails", "Supplier_Id", "dbo.Supplier");
            DropForeignKey("dbo.PurchaseOrder", "Supplier_Id", "dbo.Supplier");
            DropForeignKey("dbo.OrderIn", "Supplier_Id", "dbo.Supplier");
            DropForeignKey("dbo.LZEntryOrder", "Supplier_Id", "dbo.Supplier");
            DropForeignKey("dbo.PurchaseOrderDetails", "PurchaseOrder_Id", "dbo.PurchaseOrder");
            DropForeignKey("dbo.PurchaseOrder", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.PurchaseOrder", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.PurchaseOrder", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.PurchaseOrderDetails", "ProductTemp_Id", "dbo.ProductTemp");
            DropForeignKey("dbo.PurchaseOrderDetails", "OrderDetailsStatus_Id", "dbo.OrderDetailsStatus");
            DropForeignKey("dbo.PurchaseOrderDetails", "OrderType_Id", "dbo.OrderType");
            DropForeignKey("dbo.OrderTransferDetails", "OrderType_Id", "dbo.OrderType");
            DropForeignKey("dbo.OrderDetails", "OrderType_Id", "dbo.OrderType");
            DropForeignKey("dbo.LZOrderDetails", "OrderType_Id", "dbo.OrderType");
            // The OrderTransferDetails to OrderTransfer constraint must be gone before
            // OrderTransfer is dropped. In the table pass, OrderTransfer is listed before
            // OrderTransferDetails, so that DropTable would fail if this call were removed.
            DropForeignKey("dbo.OrderTransferDetails", "OrderTransfer_Id", "dbo.OrderTransfer");
            DropForeignKey("dbo.OrderTransfer", "OrderStatus_Id", "dbo.OrderStatus");
            // This drops the ToWarehouse_Id constraint on OrderTransfer. The FromWarehouse_Id
            // constraint on the same table is a separate constraint with its own derived name and
            // is dropped by its own call further down this pass. Both must go before Warehouse can
            // be dropped.
            DropForeignKey("dbo.OrderTransfer", "ToWarehouse_Id", "dbo.Warehouse");
            DropForeignKey("dbo.LZEntryOrder", "ToWarehouse_Id", "dbo.Warehouse");
            DropForeignKey("dbo.ProductWarehouse", "Warehouse_Id", "dbo.Warehouse");
            DropForeignKey("dbo.PurchaseOrderDetails", "ProductWarehouse_Id", "dbo.ProductWarehouse");
            // ReturnOrderReceipts and the other receipt and payment tables point at ReceiptStatus.
            // This call and the two after it clear those three references, so ReceiptStatus can be
            // dropped even though the table pass lists it before ReturnOrderReceipts.
            DropForeignKey("dbo.ReturnOrderReceipts", "ReturnOrderDetails_Id", "dbo.ReturnOrderDetails");
            DropForeignKey("dbo.ReturnOrderReceipts", "ReceiptStatus_Id", "dbo.ReceiptStatus");
            DropForeignKey("dbo.PurchaseOrderReceipts", "ReceiptStatus_Id", "dbo.ReceiptStatus");
            DropForeignKey("dbo.OrderOutPayment", "ReceiptStatus_Id", "dbo.ReceiptStatus");
            DropForeignKey("dbo.OrderOutPayment", "PaymentTypes_Id", "dbo.PaymentTypes");
            DropForeignKey("dbo.OrderOutPayment", "OrderOut_Id", "dbo.OrderOut");
            DropForeignKey("dbo.OrderOutPayment", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.ReturnOrderReceipts", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.ReturnOrderReceipts", "BoxConditions_Id", "dbo.BoxConditions");
            DropForeignKey("dbo.ReturnOrder", "SalesChannel_Id", "dbo.SalesChannel");
            DropForeignKey("dbo.OrderOut", "SalesChannel_Id", "dbo.SalesChannel");
            DropForeignKey("dbo.ReturnOrderDetails", "ReturnOrder_Id", "dbo.ReturnOrder");
            DropForeignKey("dbo.ReturnOrder", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.ReturnOrder", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.ReturnOrder", "Deliver_Id", "dbo.Deliver");
            // From here the pass removes the many constraints that point at Product, from
            // ReturnOrderDetails, PurchaseOrderDetails, ProductWarehouse, the price, discount,
            // part, attribute and image tables, and the item-line tables. Product is dropped
            // before several of those tables, which works only because these calls run first.
            DropForeignKey("dbo.ReturnOrderDetails", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ReturnOrderDetails", "OrderDetailsStatus_Id", "dbo.OrderDetailsStatus");
            DropForeignKey("dbo.ReturnOrderDetails", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.ReturnOrderDetails", "BoxConditions_Id", "dbo.BoxConditions");
            DropForeignKey("dbo.PurchaseOrderDetails", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ProductWarehouse", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ProductTypeDiscount", "ProductDiscount_Id", "dbo.ProductDiscount");
            DropForeignKey("dbo.ProductTypeDiscount", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ProductPrice", "TypePrice_Id", "dbo.TypePrice");
            DropForeignKey("dbo.ProductTypePrice", "TypePrice_Id", "dbo.TypePrice");
            DropForeignKey("dbo.ProductTypePrice", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ProductPrice", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ProductPart", "Product_Id", "dbo.Product");
            // Product's own outgoing constraints, to ProductConditions, Prefix, Manufacturer and
            // Category, are dropped in this pass as well. Those lookup tables can then be dropped
            // without regard to when Product itself is dropped.
            DropForeignKey("dbo.Product", "ProductConditions_Id", "dbo.ProductConditions");
            DropForeignKey("dbo.ProductAttribute", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ProductAttribute", "AttributeEnable_Id", "dbo.AttributeEnable");
            DropForeignKey("dbo.Product", "Prefix_Id", "dbo.Prefix");
            DropForeignKey("dbo.OrderTransferDetails", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.OrderDetails", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.Product", "Manufacturer_Id", "dbo.Manufacturer");
            DropForeignKey("dbo.LZOrderDetails", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.ImagePart", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.Product", "Category_Id", "dbo.Category");
            DropForeignKey("dbo.CategorySubProduct", "Product_Id", "dbo.Product");
            DropForeignKey("dbo.CategorySubProduct", "CategorySub_Id", "dbo.CategorySub");
            DropForeignKey("dbo.CategorySub", "Category_Id", "dbo.Category");
            // This is the second Warehouse reference on OrderTransfer, through FromWarehouse_Id.
            // Its derived name differs from the ToWarehouse_Id constraint only by the column part,
            // which is why each column needs its own call.
            DropForeignKey("dbo.OrderTransfer", "FromWarehouse_Id", "dbo.Warehouse");
            DropForeignKey("dbo.OrderTransfer", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.OrderTransferDetails", "OrderDetailsStatus_Id", "dbo.OrderDetailsStatus");
            DropForeignKey("dbo.OrderTransferDetails", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.OrderDetails", "OrderDetailsStatus_Id", "dbo.OrderDetailsStatus");
            DropForeignKey("dbo.LZOrderDetails", "OrderDetailsStatus_Id", "dbo.OrderDetailsStatus");
            DropForeignKey("dbo.PurchaseOrderDetails", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.PurchaseOrderReceipts", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.PurchaseOrderReceipts", "BoxConditions_Id", "dbo.BoxConditions");
            DropForeignKey("dbo.OrderDetails", "BoxConditions_Id", "dbo.BoxConditions");
            DropForeignKey("dbo.OrderOut", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.OrderOut", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.OrderOut", "Cliente_Id", "dbo.Cliente");
            DropForeignKey("dbo.Cliente", "CustomerDisc_Id", "dbo.CustomerDisc");
            DropForeignKey("dbo.OrderOut", "AdjustmentTypes_Id", "dbo.AdjustmentTypes");
            DropForeignKey("dbo.OrderIn", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.LZShippingOrder", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.LZEntryOrder", "OrderStatus_Id", "dbo.OrderStatus");
            // The OrderStatus to Colors constraint is dropped here. In the table pass, Colors is
            // dropped just before OrderStatus, which would fail if this reference still existed.
            DropForeignKey("dbo.OrderStatus", "Colors_Id", "dbo.Colors");
            DropForeignKey("dbo.LZOrderDetails", "LZShippingOrder_Id", "dbo.LZShippingOrder");
            DropForeignKey("dbo.LZShippingOrder", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.LZShippingOrder", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.LZOrderDetails", "LZEntryOrder_Id", "dbo.LZEntryOrder");
            DropForeignKey("dbo.LZOrderDetails", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.LZEntryOrder", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.LZEntryOrder", "Deliver_Id", "dbo.Deliver");
            // This is the last constraint in the pass. After it, the rest of Down() no longer
            // depends on constraint order. AdjustmentTypes, which is dropped at the very end,
            // loses its references from OrderIn here and from OrderOut earlier in this pass.
            DropForeignKey("dbo.OrderIn", "AdjustmentTypes_Id", "dbo.AdjustmentTypes");
            // DropIndex takes the table and the indexed columns and derives the default index
            // name, here IX_Supplier_Id, matching the name that the single-column Index call in
            // Up() produced. Dropping a table would also remove its indexes. These explicit calls
            // keep Down() a step-by-step reversal of Up().
            DropIndex("dbo.PurchaseOrder", new[] { "Supplier_Id" });
            DropIndex("dbo.PurchaseOrder", new[] { "OrderStatus_Id" });
            DropIndex("dbo.PurchaseOrder", new[] { "Employee_Id" });
            DropIndex("dbo.PurchaseOrder", new[] { "Deliver_Id" });
            // The four OrderOutPayment indexes are removed one by one, each named by its single
            // column. A column left out of this list would simply keep its index until DropTable
            // removes the table.
            DropIndex("dbo.OrderOutPayment", new[] { "ReceiptStatus_Id" });
            DropIndex("dbo.OrderOutPayment", new[] { "PaymentTypes_Id" });
            DropIndex("dbo.OrderOutPayment", new[] { "OrderOut_Id" });
            DropIndex("dbo.OrderOutPayment", new[] { "Employee_Id" });
            DropIndex("dbo.ReturnOrderReceipts", new[] { "ReturnOrderDetails_Id" });
            DropIndex("dbo.ReturnOrderReceipts", new[] { "ReceiptStatus_Id" });
            DropIndex("dbo.ReturnOrderReceipts", new[] { "Employee_Id" });
            DropIndex("dbo.ReturnOrderReceipts", new[] { "BoxConditions_Id" });
            DropIndex("dbo.ReturnOrder", new[] { "SalesChannel_Id" });
            DropIndex("dbo.ReturnOrder", new[] { "OrderStatus_Id" });
            DropIndex("dbo.ReturnOrder", new[] { "Employee_Id" });
            DropIndex("dbo.ReturnOrder", new[] { "Deliver_Id" });
            // ReturnOrderDetails had five foreign-key columns in Up(), and each one got an index,
            // so five DropIndex calls appear here, one per column.
            DropIndex("dbo.ReturnOrderDetails", new[] { "ReturnOrder_Id" });
            DropIndex("dbo.ReturnOrderDetails", new[] { "Product_Id" });
            DropIndex("dbo.ReturnOrderDetails", new[] { "OrderDetailsStatus_Id" });
            DropIndex("dbo.ReturnOrderDetails", new[] { "Employee_Id" });
            DropIndex("dbo.ReturnOrderDetails", new[] { "BoxConditions_Id" });
            DropIndex("dbo.ProductTypeDiscount", new[] { "ProductDiscount_Id" });
            DropIndex("dbo.ProductTypeDiscount", new[] { "Product_Id" });
            DropIndex("dbo.ProductTypePrice", new[] { "TypePrice_Id" });
            DropIndex("dbo.ProductTypePrice", new[] { "Product_Id" });
            DropIndex("dbo.ProductPrice", new[] { "TypePrice_Id" });
            DropIndex("dbo.ProductPrice", new[] { "Product_Id" });
            DropIndex("dbo.ProductPart", new[] { "Product_Id" });
            DropIndex("dbo.ProductAttribute", new[] { "Product_Id" });
            DropIndex("dbo.ProductAttribute", new[] { "AttributeEnable_Id" });
            DropIndex("dbo.ImagePart", new[] { "Product_Id" });
            DropIndex("dbo.CategorySubProduct", new[] { "Product_Id" });
            DropIndex("dbo.CategorySubProduct", new[] { "CategorySub_Id" });
            DropIndex("dbo.CategorySub", new[] { "Category_Id" });
            // Product's four indexes, on ProductConditions_Id, Prefix_Id, Manufacturer_Id and
            // Category_Id, are dropped together. The constraints that used those columns were
            // removed in the first pass, so no remaining constraint depends on them.
            DropIndex("dbo.Product", new[] { "ProductConditions_Id" });
            DropIndex("dbo.Product", new[] { "Prefix_Id" });
            DropIndex("dbo.Product", new[] { "Manufacturer_Id" });
            DropIndex("dbo.Product", new[] { "Category_Id" });
            DropIndex("dbo.ProductWarehouse", new[] { "Warehouse_Id" });
            DropIndex("dbo.ProductWarehouse", new[] { "Product_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "OrderStatus_Id" });
            // OrderTransfer has separate indexes on ToWarehouse_Id and FromWarehouse_Id, created
            // by two Index calls in Up(). Each needs its own DropIndex, because each index name is
            // derived from its one column.
            DropIndex("dbo.OrderTransfer", new[] { "ToWarehouse_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "FromWarehouse_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "Employee_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "OrderType_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "OrderTransfer_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "Product_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "OrderDetailsStatus_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "Employee_Id" });
            // PurchaseOrderDetails had eight indexes, one per foreign-key column. The eight calls
            // here remove them in an order different from Up(), which makes no difference, since
            // the indexes are independent.
            DropIndex("dbo.PurchaseOrderDetails", new[] { "Supplier_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "PurchaseOrder_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "ProductTemp_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "OrderDetailsStatus_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "OrderType_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "ProductWarehouse_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "Product_Id" });
            DropIndex("dbo.PurchaseOrderDetails", new[] { "Employee_Id" });
            DropIndex("dbo.PurchaseOrderReceipts", new[] { "PurchaseOrderDetails_Id" });
            DropIndex("dbo.PurchaseOrderReceipts", new[] { "ReceiptStatus_Id" });
            DropIndex("dbo.PurchaseOrderReceipts", new[] { "Employee_Id" });
            DropIndex("dbo.PurchaseOrderReceipts", new[] { "BoxConditions_Id" });
            // OrderDetails has seven indexed foreign-key columns, from BoxConditions_Id through
            // OrderOut_Id, and each is dropped by its own call here.
            DropIndex("dbo.OrderDetails", new[] { "OrderOut_Id" });
            DropIndex("dbo.OrderDetails", new[] { "OrderIn_Id" });
            DropIndex("dbo.OrderDetails", new[] { "Employee_Id" });
            DropIndex("dbo.OrderDetails", new[] { "OrderType_Id" });
            DropIndex("dbo.OrderDetails", new[] { "Product_Id" });
            DropIndex("dbo.OrderDetails", new[] { "OrderDetailsStatus_Id" });
            DropIndex("dbo.OrderDetails", new[] { "BoxConditions_Id" });
            DropIndex("dbo.Cliente", new[] { "CustomerDisc_Id" });
            DropIndex("dbo.OrderOut", new[] { "Seller_Id" });
            DropIndex("dbo.OrderOut", new[] { "OrderStatus_Id" });
            DropIndex("dbo.OrderOut", new[] { "SalesChannel_Id" });
            DropIndex("dbo.OrderOut", new[] { "Employee_Id" });
            DropIndex("dbo.OrderOut", new[] { "Deliver_Id" });
            DropIndex("dbo.OrderOut", new[] { "Cliente_Id" });
            DropIndex("dbo.OrderOut", new[] { "AdjustmentTypes_Id" });
            // OrderStatus has a single indexed column, Colors_Id, because it holds only one
            // outgoing foreign key.
            DropIndex("dbo.OrderStatus", new[] { "Colors_Id" });
            DropIndex("dbo.LZShippingOrder", new[] { "OrderStatus_Id" });
            DropIndex("dbo.LZShippingOrder", new[] { "Employee_Id" });
            DropIndex("dbo.LZShippingOrder", new[] { "Deliver_Id" });
            DropIndex("dbo.LZOrderDetails", new[] { "OrderType_Id" });
            DropIndex("dbo.LZOrderDetails", new[] { "Product_Id" });
            DropIndex("dbo.LZOrderDetails", new[] { "OrderDetailsStatus_Id" });
            DropIndex("dbo.LZOrderDetails", new[] { "LZShippingOrder_Id" });
            DropIndex("dbo.LZOrderDetails", new[] { "LZEntryOrder_Id" });
            DropIndex("dbo.LZOrderDetails", new[] { "Employee_Id" });
            DropIndex("dbo.LZEntryOrder", new[] { "Supplier_Id" });
            DropIndex("dbo.LZEntryOrder", new[] { "ToWarehouse_Id" });
            DropIndex("dbo.LZEntryOrder", new[] { "OrderStatus_Id" });
            DropIndex("dbo.LZEntryOrder", new[] { "Employee_Id" });
            DropIndex("dbo.LZEntryOrder", new[] { "Deliver_Id" });
            // These are the last five indexes, those of OrderIn. After them, only table drops
            // remain, and with no constraints or secondary indexes left, each DropTable removes
            // one table and its primary key.
            DropIndex("dbo.OrderIn", new[] { "Deliver_Id" });
            DropIndex("dbo.OrderIn", new[] { "Employee_Id" });
            DropIndex("dbo.OrderIn", new[] { "Supplier_Id" });
            DropIndex("dbo.OrderIn", new[] { "OrderStatus_Id" });
            DropIndex("dbo.OrderIn", new[] { "AdjustmentTypes_Id" });
            // The table pass can drop tables in any order, because the constraints between them
            // were removed in the first pass. The order here roughly reverses Up(), but it is not
            // a dependency order. Roles and AuditRecords never had foreign keys, so they could be
            // dropped first in any case.
            DropTable("dbo.Roles");
            DropTable("dbo.AuditRecords");
            DropTable("dbo.Seller");
            // Supplier is dropped here, before PurchaseOrder, PurchaseOrderDetails, OrderIn and
            // LZEntryOrder, which all referenced it. This works only because their four Supplier
            // constraints were dropped in the first pass.
            DropTable("dbo.Supplier");
            DropTable("dbo.PurchaseOrder");
            DropTable("dbo.ProductTemp");
            DropTable("dbo.OrderType");
            DropTable("dbo.PaymentTypes");
            DropTable("dbo.OrderOutPayment");
            DropTable("dbo.ReceiptStatus");
            DropTable("dbo.ReturnOrderReceipts");
            DropTable("dbo.SalesChannel");
            DropTable("dbo.ReturnOrder");
            DropTable("dbo.ReturnOrderDetails");
            DropTable("dbo.ProductDiscount");
            DropTable("dbo.ProductTypeDiscount");
            DropTable("dbo.ProductTypePrice");
            DropTable("dbo.TypePrice");
            DropTable("dbo.ProductPrice");
            DropTable("dbo.ProductPart");
            DropTable("dbo.ProductConditions");
            DropTable("dbo.AttributeEnable");
            DropTable("dbo.ProductAttribute");
            DropTable("dbo.Prefix");
            DropTable("dbo.Manufacturer");
            DropTable("dbo.ImagePart");
            DropTable("dbo.CategorySubProduct");
            DropTable("dbo.CategorySub");
            DropTable("dbo.Category");
            // Product goes before ProductWarehouse, OrderDetails, LZOrderDetails and other tables
            // that pointed at it. The first pass cleared each of those constraints; a constraint
            // added later without a matching DropForeignKey would make this DropTable fail.
            DropTable("dbo.Product");
            DropTable("dbo.ProductWarehouse");
            // Warehouse is dropped before OrderTransfer, which referenced it twice. Both the
            // FromWarehouse_Id and ToWarehouse_Id constraints were removed earlier in this method.
            DropTable("dbo.Warehouse");
            DropTable("dbo.OrderTransfer");
            DropTable("dbo.OrderTransferDetails");
            DropTable("dbo.OrderDetailsStatus");
            DropTable("dbo.PurchaseOrderDetails");
            DropTable("dbo.PurchaseOrderReceipts");
            DropTable("dbo.BoxConditions");
            DropTable("dbo.OrderDetails");
            DropTable("dbo.CustomerDisc");
            DropTable("dbo.Cliente");
            DropTable("dbo.OrderOut");
            // Colors is dropped just before OrderStatus, which referenced it through Colors_Id.
            // That works because the OrderStatus to Colors constraint was removed in the first
            // pass.
            DropTable("dbo.Colors");
            DropTable("dbo.OrderStatus");
            DropTable("dbo.LZShippingOrder");
            DropTable("dbo.LZOrderDetails");
            // Employee is referenced by most order, line, receipt and payment tables, and several
            // of them are dropped after it. The first pass removed those Employee constraints, so
            // the drop goes through.
            DropTable("dbo.Employee");
            DropTable("dbo.LZEntryOrder");
            DropTable("dbo.Deliver");
            DropTable("dbo.OrderIn");
            // AdjustmentTypes is the first table Up() creates and the last one Down() drops. Its
            // references from OrderIn and OrderOut were cleared in the first pass. A table added
            // to Up() in this migration needs its own DropTable here, or rolling back leaves it in
            // the database.
            DropTable("dbo.AdjustmentTypes");
        }
    }
}
