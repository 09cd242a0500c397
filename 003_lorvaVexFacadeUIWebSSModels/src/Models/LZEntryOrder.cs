/*
 * Represents an entry order with a required date, an optional reference number, timestamps and
 * status. It links the employee, carrier and supplier involved, the destination warehouse and its
 * LZOrderDetails lines. It lacks IAuditable, so Register and LastUpdate hold its times directly.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class LZEntryOrder
    {        
        /// <summary>
        /// Starts LZOrderDetails empty, so lines can be added to a new order straight away.
        /// </summary>
        public LZEntryOrder()
        {            
            this.LZOrderDetails = new HashSet<LZOrderDetails>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// This DateTime is non-nullable: left unset it holds DateTime.MinValue and still passes
        /// [Required].
        /// </summary>
        [Required]
        public System.DateTime Date { get; set; }

        [StringLength(128)]        
        public string ReferenceNumber { get; set; }

        public DateTime? DateDelivered { get; set; }

        public DateTime? Register { get; set; }

        public DateTime? LastUpdate { get; set; }

        public DateTime? OrderConfirmDate { get; set; }

        [StringLength(500)]        
        public string Notes { get; set; }

        
        public virtual OrderStatus OrderStatus { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual Deliver Deliver { get; set; }
        public virtual Supplier Supplier { get; set; }
        public virtual Warehouse ToWarehouse { get; set; }
        public virtual ICollection<LZOrderDetails> LZOrderDetails { get; set; }
    }
}
