/*
 * Header for returned goods. It holds the dates, tracking, invoice and credit memo numbers, the
 * customer as plain text and refund details. It links to employee, deliverer, sales channel and
 * status, and holds its ReturnOrderDetails lines.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ReturnOrder : IAuditable
    {
        /// <summary>
        /// Details start as an empty set, so lines can be added to a new return.
        /// </summary>
        public ReturnOrder()
        {
            this.ReturnOrderDetails = new HashSet<ReturnOrderDetails>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [Required]
        public DateTime Date { get; set; }
        /// <summary>
        /// Only Date is required; EstimatedDate, DateRefound, Register and LastUpdate are nullable
        /// and stay null until set.
        /// </summary>
        public DateTime? EstimatedDate { get; set; }
        public string TrackingNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string CreditMemo { get; set; }
        /// <summary>
        /// Customer is a string here, not a Cliente reference as on OrderOut.
        /// </summary>
        public string Customer { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Refund is free text, and nothing here ties it to DateRefound.
        /// </summary>
        public string Refund { get; set; }
        public DateTime? DateRefound { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual Deliver Deliver { get; set; }
        public virtual SalesChannel SalesChannel { get; set; }
        public virtual OrderStatus OrderStatus { get; set; }
        public virtual ICollection<ReturnOrderDetails> ReturnOrderDetails { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
