-- SQLite schema of ServerDbContext (SQL Server stand-in): tables, the views that stand for stored
-- procedures, and the catalogue rows whose fixed ids the code compares.

CREATE TABLE "AdjustmentTypes" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(100) NOT NULL,
    "Description" nvarchar(300),
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "AttributeEnable" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "AuditRecords" (
    "AuditID" uniqueidentifier PRIMARY KEY NOT NULL,
    "UserName" nvarchar,
    "IPAddress" nvarchar,
    "AreaAccessed" nvarchar,
    "Timestamp" datetime NOT NULL
);

CREATE TABLE "BoxConditions" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(100) NOT NULL,
    "Description" nvarchar(300),
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Category" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "Cat_Id" int NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "CategorySub" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Category_Id" int REFERENCES "Category" ("Id")
);
CREATE INDEX "IX_CategorySub_Category_Id" ON "CategorySub" ("Category_Id");

CREATE TABLE "CategorySubProduct" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "CategorySub_Id" int REFERENCES "CategorySub" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_CategorySubProduct_CategorySub_Id" ON "CategorySubProduct" ("CategorySub_Id");
CREATE INDEX "IX_CategorySubProduct_Product_Id" ON "CategorySubProduct" ("Product_Id");

CREATE TABLE "Cliente" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "PostalCode" int,
    "FirstName" nvarchar(100) NOT NULL,
    "LastName" nvarchar(100),
    "BusinessPhone" nvarchar(20),
    "MobilePhone" nvarchar(20),
    "FaxNumber" nvarchar(30),
    "Address1" nvarchar(100),
    "Address2" nvarchar(100),
    "City" nvarchar(100),
    "State_Province" nvarchar(100),
    "Country_Region" nvarchar(20),
    "WebPage" nvarchar(100),
    "Notes" nvarchar(300),
    "Enable" bit NOT NULL,
    "Email" nvarchar(80),
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "CustomerDisc_Id" int REFERENCES "CustomerDisc" ("Id")
);
CREATE INDEX "IX_Cliente_CustomerDisc_Id" ON "Cliente" ("CustomerDisc_Id");

CREATE TABLE "Colors" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(30) NOT NULL,
    "HexCode" nvarchar(7) NOT NULL,
    "ClassName" nvarchar(10) NOT NULL,
    "LabelName" nvarchar(20) NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Costos" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Notes" nvarchar,
    "Valor" decimal(18,2) NOT NULL,
    "ClassCosto" int NOT NULL,
    "CreationDate" datetime,
    "TypeEgreso_Id" int REFERENCES "TypeEgreso" ("Id")
);
CREATE INDEX "IX_Costos_TypeEgreso_Id" ON "Costos" ("TypeEgreso_Id");

CREATE TABLE "CustomerDisc" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Discount" int NOT NULL,
    "Name" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Deliver" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "CompanyName" nvarchar(50) NOT NULL,
    "Description" nvarchar(300),
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Employee" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(100) NOT NULL,
    "LastName" nvarchar(50) NOT NULL,
    "Email" nvarchar(80) NOT NULL,
    "BirthDay" datetime,
    "Phone" nvarchar(25),
    "MobilePhone" nvarchar(25),
    "Address" nvarchar(100),
    "City" nvarchar(100),
    "State_Province" nvarchar(100),
    "PostalCode" int,
    "Country_Region" nvarchar(20),
    "AspNetUserId" nvarchar(128) NOT NULL,
    "ProfilePicUrl" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "ImagePart" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "UrlImage" nvarchar,
    "Descripcion" nvarchar(300),
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_ImagePart_Product_Id" ON "ImagePart" ("Product_Id");

CREATE TABLE "LZEntryOrder" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "ReferenceNumber" nvarchar(128),
    "DateDelivered" datetime,
    "Register" datetime,
    "LastUpdate" datetime,
    "OrderConfirmDate" datetime,
    "Notes" nvarchar(500),
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Supplier_Id" int REFERENCES "Supplier" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id"),
    "ToWarehouse_Id" int REFERENCES "Warehouse" ("Id")
);
CREATE INDEX "IX_LZEntryOrder_Deliver_Id" ON "LZEntryOrder" ("Deliver_Id");
CREATE INDEX "IX_LZEntryOrder_Supplier_Id" ON "LZEntryOrder" ("Supplier_Id");
CREATE INDEX "IX_LZEntryOrder_Employee_Id" ON "LZEntryOrder" ("Employee_Id");
CREATE INDEX "IX_LZEntryOrder_OrderStatus_Id" ON "LZEntryOrder" ("OrderStatus_Id");
CREATE INDEX "IX_LZEntryOrder_ToWarehouse_Id" ON "LZEntryOrder" ("ToWarehouse_Id");

CREATE TABLE "LZOrderDetails" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Qty" int NOT NULL,
    "Register" datetime,
    "LastUpdate" datetime,
    "Notes" nvarchar(300),
    "IsVerified" bit NOT NULL,
    "LZShippingOrder_Id" int REFERENCES "LZShippingOrder" ("Id"),
    "LZEntryOrder_Id" int REFERENCES "LZEntryOrder" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderDetailsStatus_Id" int REFERENCES "OrderDetailsStatus" ("Id"),
    "OrderType_Id" int REFERENCES "OrderType" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_LZOrderDetails_LZShippingOrder_Id" ON "LZOrderDetails" ("LZShippingOrder_Id");
CREATE INDEX "IX_LZOrderDetails_LZEntryOrder_Id" ON "LZOrderDetails" ("LZEntryOrder_Id");
CREATE INDEX "IX_LZOrderDetails_Employee_Id" ON "LZOrderDetails" ("Employee_Id");
CREATE INDEX "IX_LZOrderDetails_OrderDetailsStatus_Id" ON "LZOrderDetails" ("OrderDetailsStatus_Id");
CREATE INDEX "IX_LZOrderDetails_OrderType_Id" ON "LZOrderDetails" ("OrderType_Id");
CREATE INDEX "IX_LZOrderDetails_Product_Id" ON "LZOrderDetails" ("Product_Id");

CREATE TABLE "LZShippingOrder" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "Reference" nvarchar,
    "Notes" nvarchar,
    "Register" datetime,
    "LastUpdate" datetime,
    "OrderConfirmDate" datetime,
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id")
);
CREATE INDEX "IX_LZShippingOrder_Deliver_Id" ON "LZShippingOrder" ("Deliver_Id");
CREATE INDEX "IX_LZShippingOrder_Employee_Id" ON "LZShippingOrder" ("Employee_Id");
CREATE INDEX "IX_LZShippingOrder_OrderStatus_Id" ON "LZShippingOrder" ("OrderStatus_Id");

CREATE TABLE "Manufacturer" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "OrderConsignacion" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "PONumber" nvarchar,
    "TrackingNumber" nvarchar,
    "InvoiceNumber" nvarchar,
    "BoxQuantity" int,
    "Notes" nvarchar,
    "IsAnAdjustment" bit NOT NULL,
    "IsDiscountCliente" bit NOT NULL,
    "Descuento_cliente" int NOT NULL,
    "Total" float NOT NULL,
    "PaymentIsCompleted" bit NOT NULL,
    "Egresos" float NOT NULL,
    "Concepto" nvarchar,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "AdjustmentTypes_Id" int REFERENCES "AdjustmentTypes" ("Id"),
    "Cliente_Id" int REFERENCES "Cliente" ("Id"),
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id"),
    "SalesChannel_Id" int REFERENCES "SalesChannel" ("Id"),
    "Seller_Id" int REFERENCES "Seller" ("Id")
);
CREATE INDEX "IX_OrderConsignacion_AdjustmentTypes_Id" ON "OrderConsignacion" ("AdjustmentTypes_Id");
CREATE INDEX "IX_OrderConsignacion_Cliente_Id" ON "OrderConsignacion" ("Cliente_Id");
CREATE INDEX "IX_OrderConsignacion_Deliver_Id" ON "OrderConsignacion" ("Deliver_Id");
CREATE INDEX "IX_OrderConsignacion_Employee_Id" ON "OrderConsignacion" ("Employee_Id");
CREATE INDEX "IX_OrderConsignacion_OrderStatus_Id" ON "OrderConsignacion" ("OrderStatus_Id");
CREATE INDEX "IX_OrderConsignacion_SalesChannel_Id" ON "OrderConsignacion" ("SalesChannel_Id");
CREATE INDEX "IX_OrderConsignacion_Seller_Id" ON "OrderConsignacion" ("Seller_Id");

CREATE TABLE "OrderDetails" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "RequestedAmount" int NOT NULL,
    "ReceivedAmount" int,
    "AmountSent" int,
    "Amount" int,
    "PurchasePrice" float,
    "SalePrice" float,
    "Descuento_Id" int NOT NULL,
    "IsVerified" bit NOT NULL,
    "Notes" nvarchar,
    "Expiration" datetime,
    "Expiration_Days" int,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "BoxConditions_Id" int REFERENCES "BoxConditions" ("Id"),
    "OrderOut_Id" int REFERENCES "OrderOut" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderConsignacion_Id" int REFERENCES "OrderConsignacion" ("Id"),
    "OrderDetailsStatus_Id" int REFERENCES "OrderDetailsStatus" ("Id"),
    "OrderIn_Id" int REFERENCES "OrderIn" ("Id"),
    "OrderType_Id" int REFERENCES "OrderType" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_OrderDetails_BoxConditions_Id" ON "OrderDetails" ("BoxConditions_Id");
CREATE INDEX "IX_OrderDetails_OrderOut_Id" ON "OrderDetails" ("OrderOut_Id");
CREATE INDEX "IX_OrderDetails_Employee_Id" ON "OrderDetails" ("Employee_Id");
CREATE INDEX "IX_OrderDetails_OrderConsignacion_Id" ON "OrderDetails" ("OrderConsignacion_Id");
CREATE INDEX "IX_OrderDetails_OrderDetailsStatus_Id" ON "OrderDetails" ("OrderDetailsStatus_Id");
CREATE INDEX "IX_OrderDetails_OrderIn_Id" ON "OrderDetails" ("OrderIn_Id");
CREATE INDEX "IX_OrderDetails_OrderType_Id" ON "OrderDetails" ("OrderType_Id");
CREATE INDEX "IX_OrderDetails_Product_Id" ON "OrderDetails" ("Product_Id");

CREATE TABLE "OrderDetailsStatus" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Status" nvarchar,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "OrderIn" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "PONumber" nvarchar,
    "TrackingNumber" nvarchar,
    "BoxQuantity" int,
    "Notes" nvarchar,
    "IsAnAdjustment" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "AdjustmentTypes_Id" int REFERENCES "AdjustmentTypes" ("Id"),
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "Supplier_Id" int REFERENCES "Supplier" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id")
);
CREATE INDEX "IX_OrderIn_AdjustmentTypes_Id" ON "OrderIn" ("AdjustmentTypes_Id");
CREATE INDEX "IX_OrderIn_Deliver_Id" ON "OrderIn" ("Deliver_Id");
CREATE INDEX "IX_OrderIn_Employee_Id" ON "OrderIn" ("Employee_Id");
CREATE INDEX "IX_OrderIn_Supplier_Id" ON "OrderIn" ("Supplier_Id");
CREATE INDEX "IX_OrderIn_OrderStatus_Id" ON "OrderIn" ("OrderStatus_Id");

CREATE TABLE "OrderOut" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "PONumber" nvarchar,
    "TrackingNumber" nvarchar,
    "InvoiceNumber" nvarchar,
    "BoxQuantity" int,
    "Notes" nvarchar,
    "IsAnAdjustment" bit NOT NULL,
    "IsDiscountCliente" bit NOT NULL,
    "Descuento_cliente" int NOT NULL,
    "Total" float NOT NULL,
    "PaymentIsCompleted" bit NOT NULL,
    "Egresos" float NOT NULL,
    "Concepto" nvarchar,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "AdjustmentTypes_Id" int REFERENCES "AdjustmentTypes" ("Id"),
    "Cliente_Id" int REFERENCES "Cliente" ("Id"),
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id"),
    "SalesChannel_Id" int REFERENCES "SalesChannel" ("Id"),
    "Seller_Id" int REFERENCES "Seller" ("Id")
);
CREATE INDEX "IX_OrderOut_AdjustmentTypes_Id" ON "OrderOut" ("AdjustmentTypes_Id");
CREATE INDEX "IX_OrderOut_Cliente_Id" ON "OrderOut" ("Cliente_Id");
CREATE INDEX "IX_OrderOut_Deliver_Id" ON "OrderOut" ("Deliver_Id");
CREATE INDEX "IX_OrderOut_Employee_Id" ON "OrderOut" ("Employee_Id");
CREATE INDEX "IX_OrderOut_OrderStatus_Id" ON "OrderOut" ("OrderStatus_Id");
CREATE INDEX "IX_OrderOut_SalesChannel_Id" ON "OrderOut" ("SalesChannel_Id");
CREATE INDEX "IX_OrderOut_Seller_Id" ON "OrderOut" ("Seller_Id");

CREATE TABLE "OrderOutPayment" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime,
    "Qty" float,
    "Referencia" nvarchar,
    "ReferenciaT" nvarchar,
    "TotalRecive" float NOT NULL,
    "Total" float NOT NULL,
    "Balance" float NOT NULL,
    "ReceiptType" nvarchar,
    "ReceiptId" int NOT NULL,
    "Picture" nvarchar,
    "CreationDateReg" datetime NOT NULL,
    "AmountPaid" float NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderOut_Id" int REFERENCES "OrderOut" ("Id"),
    "PaymentTypes_Id" int REFERENCES "PaymentTypes" ("Id"),
    "ReceiptStatus_Id" int REFERENCES "ReceiptStatus" ("Id")
);
CREATE INDEX "IX_OrderOutPayment_Employee_Id" ON "OrderOutPayment" ("Employee_Id");
CREATE INDEX "IX_OrderOutPayment_OrderOut_Id" ON "OrderOutPayment" ("OrderOut_Id");
CREATE INDEX "IX_OrderOutPayment_PaymentTypes_Id" ON "OrderOutPayment" ("PaymentTypes_Id");
CREATE INDEX "IX_OrderOutPayment_ReceiptStatus_Id" ON "OrderOutPayment" ("ReceiptStatus_Id");

CREATE TABLE "OrderStatus" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Status" nvarchar,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Colors_Id" int REFERENCES "Colors" ("Id")
);
CREATE INDEX "IX_OrderStatus_Colors_Id" ON "OrderStatus" ("Colors_Id");

CREATE TABLE "OrderTransfer" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "TrackingNumber" nvarchar,
    "Notes" nvarchar,
    "DateDelivered" datetime,
    "OrderConfirmDate" datetime,
    "Register" datetime,
    "LastUpdate" datetime,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "FromWarehouse_Id" int REFERENCES "Warehouse" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id"),
    "ToWarehouse_Id" int REFERENCES "Warehouse" ("Id")
);
CREATE INDEX "IX_OrderTransfer_Employee_Id" ON "OrderTransfer" ("Employee_Id");
CREATE INDEX "IX_OrderTransfer_FromWarehouse_Id" ON "OrderTransfer" ("FromWarehouse_Id");
CREATE INDEX "IX_OrderTransfer_OrderStatus_Id" ON "OrderTransfer" ("OrderStatus_Id");
CREATE INDEX "IX_OrderTransfer_ToWarehouse_Id" ON "OrderTransfer" ("ToWarehouse_Id");

CREATE TABLE "OrderTransferDetails" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Qty" int NOT NULL,
    "Notes" nvarchar,
    "IsVerified" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderDetailsStatus_Id" int REFERENCES "OrderDetailsStatus" ("Id"),
    "OrderTransfer_Id" int REFERENCES "OrderTransfer" ("Id"),
    "OrderType_Id" int REFERENCES "OrderType" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_OrderTransferDetails_Employee_Id" ON "OrderTransferDetails" ("Employee_Id");
CREATE INDEX "IX_OrderTransferDetails_OrderDetailsStatus_Id" ON "OrderTransferDetails" ("OrderDetailsStatus_Id");
CREATE INDEX "IX_OrderTransferDetails_OrderTransfer_Id" ON "OrderTransferDetails" ("OrderTransfer_Id");
CREATE INDEX "IX_OrderTransferDetails_OrderType_Id" ON "OrderTransferDetails" ("OrderType_Id");
CREATE INDEX "IX_OrderTransferDetails_Product_Id" ON "OrderTransferDetails" ("Product_Id");

CREATE TABLE "OrderType" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "PaymentTypes" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Prefix" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(100) NOT NULL,
    "Description" nvarchar(300),
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Product" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "ProductVariant_Id" int NOT NULL,
    "Item" nvarchar(100) NOT NULL,
    "BarCode" nvarchar(100) NOT NULL,
    "Nombre" nvarchar(200),
    "Sku" nvarchar(100),
    "Description" nvarchar(300),
    "BeginningBalance" int NOT NULL,
    "LevelStock" int NOT NULL,
    "LowBalance" int NOT NULL,
    "Price" float,
    "AveragePrice" float,
    "Discontinue" bit NOT NULL,
    "Comments" nvarchar(300),
    "Notes" nvarchar(300),
    "UsedIn" nvarchar,
    "TargetStockLevel" int NOT NULL,
    "UrlImage" nvarchar,
    "Enable" bit NOT NULL,
    "Meter" int,
    "Accesories" nvarchar(300),
    "Notes_VelvoNo" nvarchar(300),
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Category_Id" int REFERENCES "Category" ("Id"),
    "Manufacturer_Id" int REFERENCES "Manufacturer" ("Id"),
    "Prefix_Id" int REFERENCES "Prefix" ("Id"),
    "ProductConditions_Id" int REFERENCES "ProductConditions" ("Id")
);
CREATE INDEX "IX_Product_Category_Id" ON "Product" ("Category_Id");
CREATE INDEX "IX_Product_Manufacturer_Id" ON "Product" ("Manufacturer_Id");
CREATE INDEX "IX_Product_Prefix_Id" ON "Product" ("Prefix_Id");
CREATE INDEX "IX_Product_ProductConditions_Id" ON "Product" ("ProductConditions_Id");

CREATE TABLE "ProductAttribute" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Value" nvarchar,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "AttributeEnable_Id" int REFERENCES "AttributeEnable" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_ProductAttribute_AttributeEnable_Id" ON "ProductAttribute" ("AttributeEnable_Id");
CREATE INDEX "IX_ProductAttribute_Product_Id" ON "ProductAttribute" ("Product_Id");

CREATE TABLE "ProductConditions" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(30),
    "Description" nvarchar(300),
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "ProductDiscount" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "ProductPart" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(100) NOT NULL,
    "Description" nvarchar(300),
    "Register" datetime,
    "LastUpdate" datetime,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Product_Id" int REFERENCES "Product" ("Id")
);
CREATE INDEX "IX_ProductPart_Product_Id" ON "ProductPart" ("Product_Id");

CREATE TABLE "ProductPrice" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Product_Id" int REFERENCES "Product" ("Id"),
    "TypePrice_Id" int REFERENCES "TypePrice" ("Id")
);
CREATE INDEX "IX_ProductPrice_Product_Id" ON "ProductPrice" ("Product_Id");
CREATE INDEX "IX_ProductPrice_TypePrice_Id" ON "ProductPrice" ("TypePrice_Id");

CREATE TABLE "ProductTemp" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Item" nvarchar(100) NOT NULL,
    "BarCode" nvarchar(100) NOT NULL,
    "Description" nvarchar(300),
    "Notes" nvarchar(300),
    "SubLocation" nvarchar,
    "Category_Id" int NOT NULL,
    "Manufacturer_Id" int NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "ProductTypeDiscount" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Value" int NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Product_Id" int REFERENCES "Product" ("Id"),
    "ProductDiscount_Id" int REFERENCES "ProductDiscount" ("Id")
);
CREATE INDEX "IX_ProductTypeDiscount_Product_Id" ON "ProductTypeDiscount" ("Product_Id");
CREATE INDEX "IX_ProductTypeDiscount_ProductDiscount_Id" ON "ProductTypeDiscount" ("ProductDiscount_Id");

CREATE TABLE "ProductTypePrice" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Value" int NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Product_Id" int REFERENCES "Product" ("Id"),
    "TypePrice_Id" int REFERENCES "TypePrice" ("Id")
);
CREATE INDEX "IX_ProductTypePrice_Product_Id" ON "ProductTypePrice" ("Product_Id");
CREATE INDEX "IX_ProductTypePrice_TypePrice_Id" ON "ProductTypePrice" ("TypePrice_Id");

CREATE TABLE "ProductWarehouse" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "SubLocation" nvarchar(100),
    "StaticBeginningBalance" int NOT NULL,
    "Qty" int NOT NULL,
    "IsInWarehouse" bit NOT NULL,
    "IsDefaultWarehouse" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Product_Id" int REFERENCES "Product" ("Id"),
    "Warehouse_Id" int REFERENCES "Warehouse" ("Id")
);
CREATE INDEX "IX_ProductWarehouse_Product_Id" ON "ProductWarehouse" ("Product_Id");
CREATE INDEX "IX_ProductWarehouse_Warehouse_Id" ON "ProductWarehouse" ("Warehouse_Id");

CREATE TABLE "PurchaseOrder" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "EstimatedDate" datetime,
    "ArrivalDate" datetime,
    "PONumber" nvarchar(128),
    "TrackingNumber" nvarchar(128),
    "BoxQuantity" int,
    "InvoiceNumber" nvarchar(128),
    "Notes" nvarchar(300),
    "BarcodeOrder" nvarchar,
    "IsCreatedByGW" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id"),
    "Supplier_Id" int REFERENCES "Supplier" ("Id")
);
CREATE INDEX "IX_PurchaseOrder_Deliver_Id" ON "PurchaseOrder" ("Deliver_Id");
CREATE INDEX "IX_PurchaseOrder_Employee_Id" ON "PurchaseOrder" ("Employee_Id");
CREATE INDEX "IX_PurchaseOrder_OrderStatus_Id" ON "PurchaseOrder" ("OrderStatus_Id");
CREATE INDEX "IX_PurchaseOrder_Supplier_Id" ON "PurchaseOrder" ("Supplier_Id");

CREATE TABLE "PurchaseOrderDetails" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "RequestedAmount" int NOT NULL,
    "ReceivedAmount" int NOT NULL,
    "Notes" nvarchar(300),
    "PurchasePrice" decimal(18,2) NOT NULL,
    "Discount" decimal(18,2) NOT NULL,
    "IsVerified" bit NOT NULL,
    "IsNewProduct" bit NOT NULL,
    "ProductIsMatched" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderDetailsStatus_Id" int REFERENCES "OrderDetailsStatus" ("Id"),
    "OrderType_Id" int REFERENCES "OrderType" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id"),
    "ProductTemp_Id" int REFERENCES "ProductTemp" ("Id"),
    "ProductWarehouse_Id" int REFERENCES "ProductWarehouse" ("Id"),
    "PurchaseOrder_Id" int REFERENCES "PurchaseOrder" ("Id"),
    "Supplier_Id" int REFERENCES "Supplier" ("Id")
);
CREATE INDEX "IX_PurchaseOrderDetails_Employee_Id" ON "PurchaseOrderDetails" ("Employee_Id");
CREATE INDEX "IX_PurchaseOrderDetails_OrderDetailsStatus_Id" ON "PurchaseOrderDetails" ("OrderDetailsStatus_Id");
CREATE INDEX "IX_PurchaseOrderDetails_OrderType_Id" ON "PurchaseOrderDetails" ("OrderType_Id");
CREATE INDEX "IX_PurchaseOrderDetails_Product_Id" ON "PurchaseOrderDetails" ("Product_Id");
CREATE INDEX "IX_PurchaseOrderDetails_ProductTemp_Id" ON "PurchaseOrderDetails" ("ProductTemp_Id");
CREATE INDEX "IX_PurchaseOrderDetails_ProductWarehouse_Id" ON "PurchaseOrderDetails" ("ProductWarehouse_Id");
CREATE INDEX "IX_PurchaseOrderDetails_PurchaseOrder_Id" ON "PurchaseOrderDetails" ("PurchaseOrder_Id");
CREATE INDEX "IX_PurchaseOrderDetails_Supplier_Id" ON "PurchaseOrderDetails" ("Supplier_Id");

CREATE TABLE "PurchaseOrderReceipts" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime,
    "Receipt" nvarchar,
    "Notes" nvarchar(1000),
    "QtyReceived" int NOT NULL,
    "TotalReceived" int NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "BoxConditions_Id" int REFERENCES "BoxConditions" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "PurchaseOrderDetails_Id" int REFERENCES "PurchaseOrderDetails" ("Id"),
    "ReceiptStatus_Id" int REFERENCES "ReceiptStatus" ("Id")
);
CREATE INDEX "IX_PurchaseOrderReceipts_BoxConditions_Id" ON "PurchaseOrderReceipts" ("BoxConditions_Id");
CREATE INDEX "IX_PurchaseOrderReceipts_Employee_Id" ON "PurchaseOrderReceipts" ("Employee_Id");
CREATE INDEX "IX_PurchaseOrderReceipts_PurchaseOrderDetails_Id" ON "PurchaseOrderReceipts" ("PurchaseOrderDetails_Id");
CREATE INDEX "IX_PurchaseOrderReceipts_ReceiptStatus_Id" ON "PurchaseOrderReceipts" ("ReceiptStatus_Id");

CREATE TABLE "ReceiptStatus" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar(100),
    "Description" nvarchar(1000),
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "ReturnOrder" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime NOT NULL,
    "EstimatedDate" datetime,
    "TrackingNumber" nvarchar,
    "InvoiceNumber" nvarchar,
    "CreditMemo" nvarchar,
    "Customer" nvarchar,
    "Notes" nvarchar,
    "Refund" nvarchar,
    "DateRefound" datetime,
    "Register" datetime,
    "LastUpdate" datetime,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "Deliver_Id" int REFERENCES "Deliver" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderStatus_Id" int REFERENCES "OrderStatus" ("Id"),
    "SalesChannel_Id" int REFERENCES "SalesChannel" ("Id")
);
CREATE INDEX "IX_ReturnOrder_Deliver_Id" ON "ReturnOrder" ("Deliver_Id");
CREATE INDEX "IX_ReturnOrder_Employee_Id" ON "ReturnOrder" ("Employee_Id");
CREATE INDEX "IX_ReturnOrder_OrderStatus_Id" ON "ReturnOrder" ("OrderStatus_Id");
CREATE INDEX "IX_ReturnOrder_SalesChannel_Id" ON "ReturnOrder" ("SalesChannel_Id");

CREATE TABLE "ReturnOrderDetails" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "RequestedAmount" int NOT NULL,
    "ReceivedAmount" int NOT NULL,
    "InvoiceNumber" nvarchar,
    "Notes" nvarchar(300),
    "IsVerified" bit NOT NULL,
    "IsAnExternalProduct" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "BoxConditions_Id" int REFERENCES "BoxConditions" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "OrderDetailsStatus_Id" int REFERENCES "OrderDetailsStatus" ("Id"),
    "Product_Id" int REFERENCES "Product" ("Id"),
    "ReturnOrder_Id" int REFERENCES "ReturnOrder" ("Id")
);
CREATE INDEX "IX_ReturnOrderDetails_BoxConditions_Id" ON "ReturnOrderDetails" ("BoxConditions_Id");
CREATE INDEX "IX_ReturnOrderDetails_Employee_Id" ON "ReturnOrderDetails" ("Employee_Id");
CREATE INDEX "IX_ReturnOrderDetails_OrderDetailsStatus_Id" ON "ReturnOrderDetails" ("OrderDetailsStatus_Id");
CREATE INDEX "IX_ReturnOrderDetails_Product_Id" ON "ReturnOrderDetails" ("Product_Id");
CREATE INDEX "IX_ReturnOrderDetails_ReturnOrder_Id" ON "ReturnOrderDetails" ("ReturnOrder_Id");

CREATE TABLE "ReturnOrderReceipts" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Date" datetime,
    "Receipt" nvarchar,
    "Notes" nvarchar,
    "QtyReceived" int NOT NULL,
    "TotalReceived" int NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime,
    "BoxConditions_Id" int REFERENCES "BoxConditions" ("Id"),
    "Employee_Id" int REFERENCES "Employee" ("Id"),
    "ReceiptStatus_Id" int REFERENCES "ReceiptStatus" ("Id"),
    "ReturnOrderDetails_Id" int REFERENCES "ReturnOrderDetails" ("Id")
);
CREATE INDEX "IX_ReturnOrderReceipts_BoxConditions_Id" ON "ReturnOrderReceipts" ("BoxConditions_Id");
CREATE INDEX "IX_ReturnOrderReceipts_Employee_Id" ON "ReturnOrderReceipts" ("Employee_Id");
CREATE INDEX "IX_ReturnOrderReceipts_ReceiptStatus_Id" ON "ReturnOrderReceipts" ("ReceiptStatus_Id");
CREATE INDEX "IX_ReturnOrderReceipts_ReturnOrderDetails_Id" ON "ReturnOrderReceipts" ("ReturnOrderDetails_Id");

CREATE TABLE "Roles" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar
);

CREATE TABLE "SalesChannel" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Seller" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "LastName" nvarchar,
    "Email" nvarchar,
    "BirthDay" datetime,
    "Phone" nvarchar,
    "MobilePhone" nvarchar,
    "Address" nvarchar,
    "Address2" nvarchar,
    "City" nvarchar,
    "State_Province" nvarchar,
    "PostalCode" int,
    "Country_Region" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Supplier" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "PostalCode" int,
    "EnableSystemAccess" bit NOT NULL,
    "AlreadyHasSystemAccess" bit NOT NULL,
    "PasswordChanged" bit NOT NULL,
    "Company" nvarchar(100) NOT NULL,
    "FirstName" nvarchar(100),
    "LastName" nvarchar(100),
    "BusinessPhone" nvarchar(20),
    "MobilePhone" nvarchar(20),
    "FaxNumber" nvarchar(30),
    "Address" nvarchar(100),
    "City" nvarchar(100),
    "State_Province" nvarchar(100),
    "Country_Region" nvarchar(20),
    "WebPage" nvarchar(100),
    "Notes" nvarchar(300),
    "Enable" bit NOT NULL,
    "ProfilePicUrl" nvarchar,
    "AspNetUserId" nvarchar(128),
    "Email" nvarchar(80),
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "TypeEgreso" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "TypePrice" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);

CREATE TABLE "Warehouse" (
    "Id" integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    "Name" nvarchar,
    "Description" nvarchar,
    "Enable" bit NOT NULL,
    "SystemFields_CreationUser" nvarchar,
    "SystemFields_CreationDate" datetime,
    "SystemFields_ModificationUser" nvarchar,
    "SystemFields_ModificationDate" datetime
);
-- Stands for the stored procedure GetPrefixProductTotal (run through "EXEC GetPrefixProductTotal"):
-- the number of products of each prefix.
CREATE VIEW "GetPrefixProductTotal" AS
SELECT p."Id" AS "Id", p."Name" AS "Name", p."Description" AS "Description", COUNT(pr."Id") AS "Total"
FROM "Prefix" p LEFT JOIN "Product" pr ON pr."Prefix_Id" = p."Id"
GROUP BY p."Id", p."Name", p."Description";

-- Catalogue rows whose ids the code compares.
INSERT INTO "Colors" ("Id", "Name", "HexCode", "ClassName", "LabelName") VALUES
 (1, 'NavyBg', '#1ab394', 'navy-bg', 'label-primary'),
 (2, 'LazurBg', '#23c6c8', 'lazur-bg', 'label-info'),
 (3, 'YellowBg', '#f8ac59', 'yellow-bg', 'label-warning'),
 (4, 'RedBg', '#ed5565', 'red-bg', 'label-danger'),
 (5, 'BlueBg', '#1c84c6', 'blue-bg', 'label-success');
INSERT INTO "OrderStatus" ("Id", "Name", "Description", "Status", "Colors_Id") VALUES
 (1, 'Pending', 'Pending', 'Pending', 3),
 (2, 'Shipped', 'Shipped', 'Shipped', 2),
 (3, 'Canceled', 'Canceled', 'Canceled', 4),
 (4, 'Expired', 'Expired', 'Expired', 4),
 (5, 'Confirmed', 'Confirmed', 'Confirmed', 1),
 (6, 'Exception', 'Exception / Egreso', 'Exception', 4),
 (7, 'Accepted', 'Accepted / In transit', 'Accepted', 2),
 (8, 'Delivered', 'Delivered', 'Delivered', 1),
 (9, 'Sent', 'Sent', 'Sent', 5),
 (10, 'Working', 'Working', 'Working', 5),
 (11, 'Closed', 'Closed', 'Closed', 1),
 (12, 'Refunded', 'Refunded', 'Refunded', 2);
INSERT INTO "OrderType" ("Id", "Name", "Description") VALUES
 (1, 'OrderIn', 'Entry order'), (2, 'OrderOut', 'Sales order'), (3, 'EntryCopier', 'Copier entry'),
 (4, 'ShippingCopiers', 'Copier shipping'), (5, 'Transfer', 'Transfer'), (6, 'PurchaseOrder', 'Purchase order'),
 (7, 'ReturnOrder', 'Return order'), (8, 'Consignacion', 'Consignment');
INSERT INTO "OrderDetailsStatus" ("Id", "Name", "Description", "Status") VALUES
 (1, 'Pending', 'Pending', 'Pending'), (2, 'Accepted', 'Accepted', 'Accepted'),
 (3, 'Canceled', 'Canceled', 'Canceled'), (4, 'Removed', 'Removed', 'Removed');
INSERT INTO "ReceiptStatus" ("Id", "Name", "Description", "Enable") VALUES
 (1, 'Accepted', 'Accepted', 1), (2, 'Canceled', 'Canceled', 1);
INSERT INTO "Warehouse" ("Id", "Name", "Description", "Enable") VALUES
 (1, 'Wauconda', 'Wauconda', 1), (2, 'VelvoNo', 'VelvoNo', 1), (3, 'Otro', 'Otro', 1);
INSERT INTO "Roles" ("Id", "Name") VALUES
 (1, 'Admin'), (2, 'Warehouse'), (3, 'Sales'), (4, 'LZAdmin'), (5, 'SuperAdmin'), (6, 'Supplier'),
 (7, 'PurchaseOrders'), (8, 'ReturnOrders');
INSERT INTO "TypePrice" ("Id", "Name", "Description", "Enable") VALUES
 (1, 'Precio 1', 'Precio 1', 1), (2, 'Precio 2', 'Precio 2', 1), (3, 'Precio 3', 'Precio 3', 1),
 (4, 'Precio 4', 'Precio 4', 1), (5, 'Precio 5', 'Precio 5', 1);

-- Users and roles of the sign-in stand-in, and the first user (admin / Admin.2026, README) with its
-- Employee row.
CREATE TABLE "AspNetUsers" (
    "Id" nvarchar(128) PRIMARY KEY NOT NULL,
    "UserName" nvarchar(256) NOT NULL UNIQUE,
    "Email" nvarchar(256),
    "PasswordHash" nvarchar,
    "SecurityStamp" nvarchar
);
CREATE TABLE "AspNetRoles" (
    "Id" nvarchar(128) PRIMARY KEY NOT NULL,
    "Name" nvarchar(256) NOT NULL UNIQUE
);
CREATE TABLE "AspNetUserRoles" (
    "UserId" nvarchar(128) NOT NULL REFERENCES "AspNetUsers" ("Id"),
    "RoleId" nvarchar(128) NOT NULL REFERENCES "AspNetRoles" ("Id"),
    PRIMARY KEY ("UserId", "RoleId")
);
INSERT INTO "AspNetRoles" ("Id", "Name") VALUES
 ('1', 'Admin'), ('2', 'Warehouse'), ('3', 'Sales'), ('4', 'LZAdmin'), ('5', 'SuperAdmin'), ('6', 'Supplier'),
 ('7', 'PurchaseOrders'), ('8', 'ReturnOrders'), ('9', 'UserAdmin'), ('10', 'Vendedor');
INSERT INTO "AspNetUsers" ("Id", "UserName", "Email", "PasswordHash", "SecurityStamp") VALUES
 ('a0000000-0000-0000-0000-000000000001', 'admin', 'admin@inventario.local', 'AAECAwQFBgcICQoLDA0OD4+8wb0659s0FgavMHOSaYuqJBPCz8lIJFZaWUprq6P+', 'initial');
INSERT INTO "AspNetUserRoles" ("UserId", "RoleId") VALUES ('a0000000-0000-0000-0000-000000000001', '1');
INSERT INTO "Employee" ("Name", "LastName", "Email", "AspNetUserId", "Enable", "SystemFields_CreationUser") VALUES
 ('Administrador', 'Sistema', 'admin@inventario.local', 'a0000000-0000-0000-0000-000000000001', 1, 'setup');
