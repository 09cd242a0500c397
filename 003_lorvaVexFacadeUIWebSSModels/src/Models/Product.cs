/*
 * Describes a catalog item that most other models point to. Order, transfer, purchase and return
 * detail lines, warehouse stock rows, parts, images, and per-type prices and discounts all
 * reference it through the collections below. Category, Manufacturer, ProductConditions and Prefix
 * are single references it holds. The virtual navigation properties let a proxying data layer load
 * them on first access. Stock figures are plain integers and prices are nullable doubles, so an
 * unset price reads as null rather than zero.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class Product : IAuditable
    {
        /// <summary>
        /// Starts at 0 when nothing assigns it. An int cannot be null, so 0 is its only unset
        /// value.
        /// </summary>
        public int ProductVariant_Id { get; set; } = 0;
        /// <summary>
        /// Most collections start as empty HashSets so Add works on an unsaved product. The class
        /// does not override Equals, so the sets compare by reference and the same instance added
        /// twice is stored once.
        /// </summary>
        public Product()
        {
            this.CategorySubProduct = new HashSet<CategorySubProduct>();
            this.ImagePart = new HashSet<ImagePart>();
            this.ProductWarehouse = new HashSet<ProductWarehouse>();
            this.ProductPart = new HashSet<ProductPart>();
            this.OrderDetails = new HashSet<OrderDetails>();
            this.OrderTransferDetails = new HashSet<OrderTransferDetails>();
            this.LZOrderDetails = new HashSet<LZOrderDetails>();
            this.PurchaseOrderDetails = new HashSet<PurchaseOrderDetails>();
            this.ReturnOrderDetails = new HashSet<ReturnOrderDetails>();
            this.ImagePart = new HashSet<ImagePart>();
            this.ProductTypePrice = new HashSet<ProductTypePrice>();
            this.ProductTypeDiscount = new HashSet<ProductTypeDiscount>();
        }

        /// <summary>
        /// The database assigns Id on insert, so a new Product reads 0 until it is saved.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// Item and BarCode are both required and capped at 100 characters, while Nombre allows 200
        /// and may be null.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string Item { get; set; }

        [Required]
        [StringLength(100)]
        public string BarCode { get; set; }

        [StringLength(200)]
        public string Nombre { get; set; }

        [StringLength(100)]
        public string Sku { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        public int BeginningBalance { get; set; }
        public int LevelStock { get; set; }
        public int LowBalance { get; set; }

        /// <summary>
        /// Price and AveragePrice are double?, so null means no price was recorded, which is
        /// distinct from a price of 0.
        /// </summary>
        public double? Price { get; set; }

        public double? AveragePrice { get; set; }

        public bool Discontinue { get; set; }

        [StringLength(300)]
        public string Comments { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        public string UsedIn { get; set; }

        public int TargetStockLevel { get; set; }

        [DataType(DataType.ImageUrl)]
        public string UrlImage { get; set; }

        public bool Enable { get; set; }

        public int? Meter { get; set; }

        [StringLength(300)]
        public string Accesories { get; set; }

        [StringLength(300)]
        public string Notes_VelvoNo { get; set; }

        //Navigation
        //Category
        public virtual Category Category { get; set; }

        //Manufacturer
        public virtual Manufacturer Manufacturer { get; set; }

        //ProductWarehouse
        public virtual ICollection<ProductWarehouse> ProductWarehouse { get; set; }

        //ProductPrice
        public virtual ICollection<ProductPrice> ProductPrice { get; set; }

        //ProductAttribute
        public virtual ICollection<ProductAttribute> ProductAttribute { get; set; }

        //Collection Table
        public virtual ICollection<CategorySubProduct> CategorySubProduct { get; set; }
        public virtual ICollection<ProductPart> ProductPart { get; set; }
        public virtual ICollection<OrderDetails> OrderDetails { get; set; }
        public virtual ICollection<OrderTransferDetails> OrderTransferDetails { get; set; }
        public virtual ProductConditions ProductConditions { get; set; }
        public virtual Prefix Prefix { get; set; }
        public virtual ICollection<LZOrderDetails> LZOrderDetails { get; set; }
        public virtual ICollection<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }
        public virtual ICollection<ReturnOrderDetails> ReturnOrderDetails { get; set; }
        public virtual ICollection<ImagePart> ImagePart { get; set; }
        public virtual ICollection<ProductTypePrice> ProductTypePrice { get; set; }
        public virtual ICollection<ProductTypeDiscount> ProductTypeDiscount { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
