/*
 * Holds a lighter product record with item, barcode, description, notes and sub-location. Purchase
 * order lines can reference it through PurchaseOrderDetails.ProductTemp alongside their Product
 * reference.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ProductTemp : IAuditable
    {
        public ProductTemp()
        {
            this.PurchaseOrderDetails = new HashSet<PurchaseOrderDetails>();
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]
        public string Item { get; set; }

        [Required]
        [StringLength(100)]
        public string BarCode { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        public string SubLocation { get; set; }

        /// <summary>
        /// Category_Id and Manufacturer_Id are plain ints with no navigation properties. They
        /// default to 0, and nothing here checks that a matching category or manufacturer exists.
        /// </summary>
        public int Category_Id { get; set; }

        public int Manufacturer_Id { get; set; }

        public virtual ICollection<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
