/*
 * Describes a delivery company by name and description, with audit data in SystemFields through
 * IAuditable. It links the company to the inbound, outbound, consignment, entry, shipping,
 * purchase and return orders that refer to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class Deliver : IAuditable
    {
        
        /// <summary>
        /// Prepares the order collections listed here as empty sets, so orders can be attached to a
        /// new carrier before it is saved.
        /// </summary>
        public Deliver()
        {
            this.OrderIn = new HashSet<OrderIn>();
            this.OrderOut = new HashSet<OrderOut>();
            this.LZEntryOrder = new HashSet<LZEntryOrder>();
            this.LZShippingOrder = new HashSet<LZShippingOrder>();
            this.PurchaseOrder = new HashSet<PurchaseOrder>();
            this.ReturnOrder = new HashSet<ReturnOrder>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
                
        /// <summary>
        /// CompanyName is the only mandatory text, capped at 50 characters; Description may be null
        /// but no longer than 300.
        /// </summary>
        [StringLength(50)]
        [Required]
        public string CompanyName { get; set; }

        [StringLength(300)]        
        public string Description { get; set; }
                
        [Required]
        public bool Enable { get; set; }


        public virtual ICollection<OrderConsignacion> OrderConsignacion { get; set; }
        public virtual ICollection<OrderIn> OrderIn { get; set; }        
        public virtual ICollection<OrderOut> OrderOut { get; set; }
        public virtual ICollection<LZEntryOrder> LZEntryOrder { get; set; }
        public virtual ICollection<LZShippingOrder> LZShippingOrder { get; set; }
        public virtual ICollection<PurchaseOrder> PurchaseOrder { get; set; }
        public virtual ICollection<ReturnOrder> ReturnOrder { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
