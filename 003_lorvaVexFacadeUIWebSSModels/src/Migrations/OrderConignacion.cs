/*
 * Defines an Entity Framework 6 code-first schema migration. Up creates the dbo.OrderConsignacion
 * table with audit, order and status columns and seven nullable references to other tables. It
 * then links dbo.OrderDetails rows to the new table through an added column. Down undoes these
 * steps in dependency order: constraints first, then indexes, then the column and the table. The
 * migration runner calls Up when applying and Down when reverting, and the migration identifier
 * and target model come from the other part of this partial class.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class OrderConignacion : DbMigration
    {
        public override void Up()
        {
            // Each *_Id reference column is nullable, so an order can be stored without a client,
            // seller or other related row. Each one gets both a foreign key and an index, and Down
            // later drops these indexes by column name.
            CreateTable(
                "dbo.OrderConsignacion",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Created_At = c.DateTime(nullable: false, precision: 7, storeType: "datetime2"),
                        Created_By = c.String(maxLength: 128),
                        Updated_By = c.String(maxLength: 128),
                        Deleted_By = c.String(maxLength: 128),
                        NumberOrder = c.Int(),
                        NumberOrderSeller = c.String(maxLength: 300),
                        IsActived = c.Boolean(nullable: false),
                        EjecutionTime = c.Double(nullable: false),
                        Freight = c.Double(nullable: false),
                        Observation = c.String(),
                        OrderType = c.Int(nullable: false),
                        IsSynchronized = c.Boolean(nullable: false),
                        IsCompleted = c.Boolean(nullable: false),
                        SynchronizedAt = c.DateTime(precision: 7, storeType: "datetime2"),
                        ObservationWithdrawalNote = c.String(),
                        CompletedDate = c.DateTime(precision: 7, storeType: "datetime2"),
                        LogIntegration = c.String(),
                        AdjustmentTypes_Id = c.Int(),
                        Cliente_Id = c.Int(),
                        OrderStatus_Id = c.Int(),
                        SalesChannel_Id = c.Int(),
                        Employee_Id = c.Int(),
                        Deliver_Id = c.Int(),
                        Seller_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AdjustmentTypes", t => t.AdjustmentTypes_Id)
                .ForeignKey("dbo.Cliente", t => t.Cliente_Id)
                .ForeignKey("dbo.OrderStatus", t => t.OrderStatus_Id)
                .ForeignKey("dbo.SalesChannel", t => t.SalesChannel_Id)
                .ForeignKey("dbo.Employee", t => t.Employee_Id)
                .ForeignKey("dbo.Deliver", t => t.Deliver_Id)
                .ForeignKey("dbo.Seller", t => t.Seller_Id)
                .Index(t => t.AdjustmentTypes_Id)
                .Index(t => t.Cliente_Id)
                .Index(t => t.OrderStatus_Id)
                .Index(t => t.SalesChannel_Id)
                .Index(t => t.Employee_Id)
                .Index(t => t.Deliver_Id)
                .Index(t => t.Seller_Id);
            
            // The column is nullable so existing OrderDetails rows stay valid when it is added;
            // they simply refer to no consignment order.
            AddColumn("dbo.OrderDetails", "OrderConsignacion_Id", c => c.Int());
            CreateIndex("dbo.OrderDetails", "OrderConsignacion_Id");
            // This constraint can only be created because dbo.OrderConsignacion already exists,
            // which is why these three steps come after CreateTable.
            AddForeignKey("dbo.OrderDetails", "OrderConsignacion_Id", "dbo.OrderConsignacion", "Id");
        }
        
        public override void Down()
        {
            // All eight foreign keys are removed first, including the one on OrderDetails, because
            // dbo.OrderConsignacion cannot be dropped while another table's constraint still
            // references it.
            DropForeignKey("dbo.OrderConsignacion", "Seller_Id", "dbo.Seller");
            DropForeignKey("dbo.OrderConsignacion", "Deliver_Id", "dbo.Deliver");
            DropForeignKey("dbo.OrderConsignacion", "Employee_Id", "dbo.Employee");
            DropForeignKey("dbo.OrderDetails", "OrderConsignacion_Id", "dbo.OrderConsignacion");
            DropForeignKey("dbo.OrderConsignacion", "SalesChannel_Id", "dbo.SalesChannel");
            DropForeignKey("dbo.OrderConsignacion", "OrderStatus_Id", "dbo.OrderStatus");
            DropForeignKey("dbo.OrderConsignacion", "Cliente_Id", "dbo.Cliente");
            DropForeignKey("dbo.OrderConsignacion", "AdjustmentTypes_Id", "dbo.AdjustmentTypes");
            // Indexes are dropped before their columns, because SQL Server will not drop a column
            // that an index still covers.
            DropIndex("dbo.OrderDetails", new[] { "OrderConsignacion_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "Seller_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "Deliver_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "Employee_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "SalesChannel_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "OrderStatus_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "Cliente_Id" });
            DropIndex("dbo.OrderConsignacion", new[] { "AdjustmentTypes_Id" });
            DropColumn("dbo.OrderDetails", "OrderConsignacion_Id");
            // Dropping the table last also removes its primary key and remaining columns; no
            // constraint points at it any more.
            DropTable("dbo.OrderConsignacion");
        }
    }
}
