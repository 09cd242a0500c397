/*
 * Models a named box condition that order details, purchase order receipts and return order
 * details refer to. Each of those can be reached from here as a collection, and audit data comes
 * through IAuditable.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class BoxConditions : IAuditable
    {
        
        /// <summary>
        /// Gives all three collections an empty set, so a new instance can be filled before saving
        /// without null checks.
        /// </summary>
        public BoxConditions()
        {
            this.OrderDetails = new HashSet<OrderDetails>();
            this.PurchaseOrderReceipts = new HashSet<PurchaseOrderReceipts>();
            this.ReturnOrderDetails = new HashSet<ReturnOrderDetails>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]        
        public string Name { get; set; }

        [StringLength(300)]        
        public string Description { get; set; }


        /// <summary>
        /// Unlike Name, this flag has no [Required]; when unset it reads as false.
        /// </summary>
        public bool Enable { get; set; }

        
        public virtual ICollection<OrderDetails> OrderDetails { get; set; }
        public virtual ICollection<PurchaseOrderReceipts> PurchaseOrderReceipts { get; set; }
        public virtual ICollection<ReturnOrderDetails> ReturnOrderDetails { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
