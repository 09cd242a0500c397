/*
 * Links one Product to one Warehouse as a stock row holding a quantity, a sub-location and two
 * flags. Purchase order lines can point back to a specific row through
 * PurchaseOrderDetails.ProductWarehouse.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ProductWarehouse : IAuditable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public virtual Product Product { get; set; }
        public virtual Warehouse Warehouse { get; set; }

        [StringLength(100)]
        public string SubLocation { get; set; }

        /// <summary>
        /// StaticBeginningBalance defaults to 0 explicitly. Qty has no initializer, but as an int
        /// it also starts at 0.
        /// </summary>
        public int StaticBeginningBalance { get; set; } = 0;
        public int Qty { get; set; }
        public bool IsInWarehouse { get; set; }

        public bool IsDefaultWarehouse { get; set; }

        //Collection Table
        public virtual ICollection<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
