/*
 * Defines a named status with an Enable flag that two kinds of records share.
 * PurchaseOrderReceipts and OrderOutPayment both reference it, and the two collections are the
 * other sides of those references.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ReceiptStatus : IAuditable
    {
        public ReceiptStatus()
        {
            // Both collections start empty so either kind of record can be attached before the
            // status is saved.
            this.PurchaseOrderReceipts = new HashSet<PurchaseOrderReceipts>();
            this.OrderOutPayment = new HashSet<OrderOutPayment>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [StringLength(100)]
        public string Name { get; set; }

        [StringLength(1000)]
        public string Description { get; set; }

        [Required]
        public bool Enable { get; set; }

        //Collection Table
        public virtual ICollection<PurchaseOrderReceipts> PurchaseOrderReceipts { get; set; }
        public virtual ICollection<OrderOutPayment> OrderOutPayment { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
