/*
 * Entity Framework 6 context that exposes the inventory, order, pricing and audit entity sets and
 * sets up table naming and date column types. Both SaveChanges and SaveChangesAsync stamp audit
 * fields on IAuditable entities and then write. The user comes from UserProvider and the time from
 * TimestampProvider, so both must be ready before a save. A validation failure is rethrown with
 * one message that lists each failing entity type and property error, with the original exception
 * kept as the inner exception.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Data.Entity.ModelConfiguration.Conventions;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.Text;
using System.Data.Entity.Validation;
using System.Web;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using lorvaVex.Facade.UI.Web.SS.Models.Migrations;

namespace lorvaVex.Facade.UI.Web.SS.Models.DBContext
{
    public class ServerDbContext : System.Data.Entity.DbContext
    {
        public string UserProvider
        {
            get
            {
                // The null-conditional chain makes this safe outside a web request or with no
                // signed-in user: any missing link or an empty name gives "Anonymous".
                return !string.IsNullOrEmpty(HttpContext.Current?.User?.Identity?.Name) ?
                    HttpContext.Current.User.Identity.Name : "Anonymous";
            }
        }

        /// <summary>
        /// Replaceable clock that defaults to local time, so a fixed value can be set to get
        /// predictable stamps. It is called once per stamped entity, so entities saved together can
        /// get slightly different times.
        /// </summary>
        public Func<DateTime> TimestampProvider { get; set; } = () => DateTime.Now;
        
        /// <summary>
        /// Entity Framework resolves this string to a configured connection string or a database
        /// name.
        /// </summary>
        public ServerDbContext() : base("SPInventorySystemConnection")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables take the entity class name as is, so Product maps to table Product and not
            // Products.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Every DateTime property maps to datetime2. SQL datetime cannot hold
            // DateTime.MinValue (year 1), so an unset date would fail on save.
            modelBuilder.Properties<DateTime>().Configure(property => property.HasColumnType("DateTime2"));
        }

        public override int SaveChanges()
        {
            try
            {
                // Stamping must come before the base save so the audit values go out in the same
                // write and pass through the validation that runs inside it.
                TrackChanges();
                return base.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                // Retrieve the error messages as a list of strings.
                var errorMessages = new StringBuilder();

                foreach (var failure in ex.EntityValidationErrors)
                {
                    // Gives lines like "Product failed validation" followed by one "- Property :
                    // message" line per error, so the outer message shows every failure without
                    // digging into EntityValidationErrors.
                    errorMessages.AppendFormat("{0} failed validation\n", failure.Entry.Entity.GetType());
                    foreach (var error in failure.ValidationErrors)
                    {
                        errorMessages.AppendFormat("- {0} : {1}", error.PropertyName, error.ErrorMessage);
                        errorMessages.AppendLine();
                    }
                }

                // Throw a new DbEntityValidationException with the improved exception message.
                throw new DbEntityValidationException(
                "Entity Validation Failed - errors follow:\n" +
                errorMessages.ToString(),
                ex); // Add the original exception as the innerException
            }
        }


        public override async Task<int> SaveChangesAsync()
        {
            try
            {
                TrackChanges();
                // Same audit-then-save order and the same error flattening as SaveChanges.
                return await base.SaveChangesAsync();
            }
            catch (DbEntityValidationException ex)
            {
                // Retrieve the error messages as a list of strings.
                var errorMessages = new StringBuilder();

                foreach (var failure in ex.EntityValidationErrors)
                {
                    errorMessages.AppendFormat("{0} failed validation\n", failure.Entry.Entity.GetType());
                    foreach (var error in failure.ValidationErrors)
                    {
                        errorMessages.AppendFormat("- {0} : {1}", error.PropertyName, error.ErrorMessage);
                        errorMessages.AppendLine();
                    }
                }

                // Throw a new DbEntityValidationException with the improved exception message.
                throw new DbEntityValidationException(
                "Entity Validation Failed - errors follow:\n" +
                errorMessages.ToString(), ex); // Add the original exception as the innerException
            }
        }


        /// <summary>
        /// Walks every tracked entry but only changes IAuditable entities in the Added or Modified
        /// state. Unchanged and Deleted entries are left alone.
        /// </summary>
        private void TrackChanges()
        {
            foreach (var entry in ChangeTracker.Entries())
            {
                if (entry.Entity is IAuditable)
                {
                    var auditable = entry.Entity as IAuditable;
                    switch (entry.State)
                    {
                        case EntityState.Added:
                            // A new SystemFields object replaces any the caller set, so creation
                            // values always come from the context and the modification fields keep
                            // their defaults.
                            auditable.SystemFields = new SystemFields
                            {
                                CreationUser = UserProvider,
                                CreationDate = TimestampProvider()
                            };
                            break;
                        case EntityState.Modified:
                            // Only the modification fields are written, so the creation user and
                            // date loaded with the entity stay as they were. This needs
                            // SystemFields to be non-null on a modified entity.
                            auditable.SystemFields.ModificationUser = UserProvider;
                            auditable.SystemFields.ModificationDate = TimestampProvider();
                            break;
                    }
                }
            }
        }


        //Add Tables DB
        public DbSet<Warehouse> Warehouse { get; set; }
        /// <summary>
        /// Each DbSet maps to a table named after its entity type, because pluralizing is turned
        /// off above.
        /// </summary>
        public DbSet<Supplier> Supplier { get; set; }
        public DbSet<Manufacturer> Manufacturer { get; set; }
        public DbSet<Category> Category { get; set; }
        public DbSet<Product> Product { get; set; }
        public DbSet<Employee> Employee { get; set; }
        public DbSet<BoxConditions> BoxConditions { get; set; }
        public DbSet<Colors> Colors { get; set; }
        public DbSet<OrderStatus> OrderStatus { get; set; }
        public DbSet<OrderType> OrderType { get; set; }
        public DbSet<Deliver> Deliver { get; set; }
        public DbSet<OrderDetails> OrderDetails { get; set; }
        public DbSet<OrderDetailsStatus> OrderDetailsStatus { get; set; }
        public DbSet<OrderIn> OrderIn { get; set; }
        public DbSet<OrderOut> OrderOut { get; set; }
        public DbSet<Roles> Roles { get; set; }
        public DbSet<ProductPart> ProductPart { get; set; }
        public DbSet<ProductWarehouse> ProductWarehouse { get; set; }
        public DbSet<ProductConditions> ProductConditions { get; set; }
        public DbSet<OrderTransfer> OrderTransfer { get; set; }
        public DbSet<OrderTransferDetails> OrderTransferDetails { get; set; }
        public DbSet<Prefix> Prefix { get; set; }
        public DbSet<LZEntryOrder> LZEntryOrder { get; set; }
        public DbSet<LZShippingOrder> LZShippingOrder { get; set; }
        public DbSet<LZOrderDetails> LZOrderDetails { get; set; }
        public DbSet<PurchaseOrder> PurchaseOrder { get; set; }
        public DbSet<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }
        public DbSet<ProductTemp> ProductTemp { get; set; }
        public DbSet<PurchaseOrderReceipts> PurchaseOrderReceipts { get; set; }
        public DbSet<ReceiptStatus> ReceiptStatus { get; set; }
        public DbSet<ReturnOrder> ReturnOrder { get; set; }
        public DbSet<ReturnOrderDetails> ReturnOrderDetails { get; set; }

        public DbSet<SalesChannel> SalesChannel { get; set; }
        public DbSet<AdjustmentTypes> AdjustmentTypes { get; set; }
        public DbSet<ReturnOrderReceipts> ReturnOrderReceipts { get; set; }
        public DbSet<ImagePart> ImagePart { get; set; }
        public DbSet<CategorySub> CategorySub { get; set; }
        public DbSet<CategorySubProduct> CategorySubProduct { get; set; }
        public DbSet<Cliente> Cliente { get; set; }
        public DbSet<AttributeEnable> AttributeEnable { get; set; }
        public DbSet<CustomerDisc> CustomerDisc { get; set; }
        public DbSet<TypePrice> TypePrice { get; set; }
        public DbSet<PaymentTypes> PaymentTypes { get; set; }
        public DbSet<OrderOutPayment> OrderOutPayment { get; set; }
        public DbSet<ProductDiscount> ProductDiscount { get; set; }
        public DbSet<ProductTypeDiscount> ProductTypeDiscount { get; set; }
        public DbSet<ProductTypePrice> ProductTypePrice { get; set; }
        public DbSet<ProductAttribute> ProductAttribute { get; set; }
        public DbSet<Seller> Seller { get; set; }


        public DbSet<AuditRecords> AuditRecords { get; set; }
        public DbSet<TypeEgreso> TypeEgreso { get; set; }
        public DbSet<Costos> Costos { get; set; }
        public DbSet<OrderConsignacion> OrderConsignacion { get; set; }
    }
}
