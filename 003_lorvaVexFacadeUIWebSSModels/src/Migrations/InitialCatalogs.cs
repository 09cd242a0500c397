namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class InitialCatalogs : DbMigration
    {
        /// <summary>
        /// Reverses the initial catalog schema. It runs in three passes: foreign keys, then the
        /// indexes on their columns, then the tables. DropTable removes every row, so rolling this
        /// back loses all catalog, order and payment data and cannot be undone.
        /// </summary>
        public override void Down()
        {
            // Pass one drops all 96 foreign keys. SQL Server refuses to drop a table that another
            // table's constraint still references. Once every constraint is gone, the DropTable
            // calls below no longer depend on each other's order.
            DropForeignKey("dbo.OrderIn", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.OrderIn", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.OrderOut", "Seller_Id", "dbo.Seller");
            DropForeignKey("dbo.OrderOut", "OrderStatus_Id", "dbo.OrderStatus");
            // OrderDetails has foreign keys to both OrderOut and OrderIn, plus five others. All
            // seven must be dropped before any of those parent tables can go.
            DropForeignKey("dbo.OrderDetails", "OrderOut_Id", "dbo.OrderOut");
            DropForeignKey("dbo.OrderDetails", "OrderIn_Id", "dbo.OrderIn");
            DropForeignKey("dbo.OrderDetails", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.PurchaseOrderReceipts", "PurchaseOrderDetails_Id", "dbo.PurchaseOrderDetails");
            DropForeignKey("dbo.PurchaseOrderDetails", "Supplier_Id", "dbo.Supplier");
            // Supplier is referenced from four tables: PurchaseOrderDetails, PurchaseOrder,
            // OrderIn and LZEntryOrder. Leaving out any one of these drops makes
            // DropTable("dbo.Supplier") fail.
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
            DropForeignKey("dbo.OrderTransferDetails", "OrderTransfer_Id", "dbo.OrderTransfer");
            DropForeignKey("dbo.OrderTransfer", "OrderStatus_Id", "dbo.OrderStatus");
            // OrderTransfer has two foreign keys to Warehouse, ToWarehouse_Id here and
            // FromWarehouse_Id further down. Both must be dropped, along with those from
            // LZEntryOrder and ProductWarehouse, before Warehouse is dropped.
            DropForeignKey("dbo.OrderTransfer", "ToWarehouse_Id", "dbo.Warehouse");
            DropForeignKey("dbo.LZEntryOrder", "ToWarehouse_Id", "dbo.Warehouse");
            DropForeignKey("dbo.ProductWarehouse", "Warehouse_Id", "dbo.Warehouse");
            // ProductWarehouse is referenced by PurchaseOrderDetails and itself references Product
            // and Warehouse. All three keys are removed here, so the table can be dropped in any
            // position.
            DropForeignKey("dbo.PurchaseOrderDetails", "ProductWarehouse_Id", "dbo.ProductWarehouse");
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
            // Cliente is both a child of CustomerDisc and a parent of OrderOut. Both keys on it go
            // in this pass.
            DropForeignKey("dbo.Cliente", "CustomerDisc_Id", "dbo.CustomerDisc");
            DropForeignKey("dbo.OrderOut", "AdjustmentTypes_Id", "dbo.AdjustmentTypes");
            // OrderStatus is referenced by seven order tables: OrderIn, OrderOut, PurchaseOrder,
            // OrderTransfer, ReturnOrder, LZShippingOrder and LZEntryOrder. Its own key to Colors
            // is dropped just after these. Every one of these constraints must be gone before
            // dbo.OrderStatus is dropped.
            DropForeignKey("dbo.OrderIn", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.LZShippingOrder", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.LZEntryOrder", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.OrderStatus", "Colors_Id", "dbo.Colors");
            DropForeignKey("dbo.LZOrderDetails", "LZShippingOrder_Id", "dbo.LZShippingOrder");
            DropForeignKey("dbo.LZShippingOrder", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.LZShippingOrder", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.LZOrderDetails", "LZEntryOrder_Id", "dbo.LZEntryOrder");
            DropForeignKey("dbo.LZOrderDetails", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.LZEntryOrder", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.LZEntryOrder", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.OrderIn", "AdjustmentTypes_Id", "dbo.AdjustmentTypes");
            // Pass two drops 96 indexes, one on each column whose foreign key was dropped above.
            // Each call names the same table and column as its constraint. If a key is added to or
            // removed from the first pass, its index line here must change to match.
            DropIndex("dbo.PurchaseOrder", new[] { "Supplier_Id" });
            DropIndex("dbo.PurchaseOrder", new[] { "OrderStatus_Id" });
            DropIndex("dbo.PurchaseOrder", new[] { "Employee_Id" });
            DropIndex("dbo.PurchaseOrder", new[] { "Deliver_Id" });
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
            DropIndex("dbo.Product", new[] { "ProductConditions_Id" });
            DropIndex("dbo.Product", new[] { "Prefix_Id" });
            DropIndex("dbo.Product", new[] { "Manufacturer_Id" });
            DropIndex("dbo.Product", new[] { "Category_Id" });
            DropIndex("dbo.ProductWarehouse", new[] { "Warehouse_Id" });
            DropIndex("dbo.ProductWarehouse", new[] { "Product_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "OrderStatus_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "ToWarehouse_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "FromWarehouse_Id" });
            DropIndex("dbo.OrderTransfer", new[] { "Employee_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "OrderType_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "OrderTransfer_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "Product_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "OrderDetailsStatus_Id" });
            DropIndex("dbo.OrderTransferDetails", new[] { "Employee_Id" });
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
            // OrderDetails carries seven indexes, matching its seven foreign keys. The counts per
            // table here should stay equal to the counts in the first pass.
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
            DropIndex("dbo.OrderIn", new[] { "Deliver_Id" });
            DropIndex("dbo.OrderIn", new[] { "Employee_Id" });
            DropIndex("dbo.OrderIn", new[] { "Supplier_Id" });
            DropIndex("dbo.OrderIn", new[] { "OrderStatus_Id" });
            DropIndex("dbo.OrderIn", new[] { "AdjustmentTypes_Id" });
            // Pass three drops all 51 tables. No foreign keys remain at this point, so a table may
            // be dropped before the tables it used to reference. Roles and AuditRecords have no
            // foreign keys or indexes in this migration, so they appear only in this pass.
            DropTable("dbo.Roles");
            DropTable("dbo.AuditRecords");
            DropTable("dbo.Seller");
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
            DropTable("dbo.Product");
            DropTable("dbo.ProductWarehouse");
            // Warehouse is dropped after OrderTransfer's ToWarehouse_Id and FromWarehouse_Id keys
            // are already gone. That is why its position relative to OrderTransfer does not
            // matter.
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
            DropTable("dbo.Colors");
            DropTable("dbo.OrderStatus");
            DropTable("dbo.LZShippingOrder");
            DropTable("dbo.LZOrderDetails");
            // Employee is the most widely referenced table, with keys from fourteen tables dropped
            // in the first pass. If a new table referencing Employee is added to this schema, its
            // key must also be dropped above before this line can succeed.
            DropTable("dbo.Employee");
            DropTable("dbo.LZEntryOrder");
            DropTable("dbo.Deliver");
            DropTable("dbo.OrderIn");
            // AdjustmentTypes is referenced by OrderIn and OrderOut. Both keys were dropped in the
            // first pass, so it can be the last table removed.
            DropTable("dbo.AdjustmentTypes");
        }
    }
}
