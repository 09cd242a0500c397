/*
 * Shipping order header with a required Date, reference text and notes, links to Employee, Deliver
 * and OrderStatus, and its own LZOrderDetails lines. It does not implement IAuditable, so it
 * records times through the nullable Register, LastUpdate and OrderConfirmDate fields rather than
 * SystemFields.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class LZShippingOrder
    {
        /// <summary>
        /// Lines start as an empty set, so a new order can take details before it is saved.
        /// </summary>
        public LZShippingOrder()
        {
            this.LZOrderDetails = new HashSet<LZOrderDetails>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [Required]
        public DateTime Date { get; set; }
        public string Reference { get; set; }
        public string Notes { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        public DateTime? OrderConfirmDate { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual Deliver Deliver { get; set; }
        public virtual OrderStatus OrderStatus { get; set; }
        public virtual ICollection<LZOrderDetails> LZOrderDetails { get; set; }
    }
}
