/*
 * Outgoing order header to a Cliente, made through a Seller and a SalesChannel. It holds invoice
 * data, the client discount, the total, expenses and payment state. Its lines are OrderDetails
 * rows and its payments are OrderOutPayment rows, and each points back through an OrderOut
 * property. Seller in turn lists its orders through its own OrderOut collection.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderOut : IAuditable
    {
        /// <summary>
        /// Both collections start empty, so lines and payments can be added to a new order without
        /// a null check.
        /// </summary>
        public OrderOut()
        {
            this.OrderDetails = new HashSet<OrderDetails>();
            this.OrderOutPayment = new HashSet<OrderOutPayment>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [Required]
        public DateTime Date { get; set; }
        public string PONumber { get; set; }
        public string TrackingNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public int? BoxQuantity { get; set; }
        public string Notes { get; set; }
        public bool IsAnAdjustment { get; set; }
        /// <summary>
        /// IsDiscountCliente is a flag and Descuento_cliente an int stored beside it. Nothing here
        /// applies the discount to Total.
        /// </summary>
        public bool IsDiscountCliente { get; set; }
        public int Descuento_cliente { get; set; }
        public double Total { get; set; }
        /// <summary>
        /// PaymentIsCompleted is stored rather than worked out from the OrderOutPayment rows, so
        /// code that records a payment must update it itself.
        /// </summary>
        public bool PaymentIsCompleted { get; set; }
        public double Egresos { get; set; }
        public string Concepto { get; set; }
        public virtual Cliente Cliente { get; set; }
        public virtual Seller Seller { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual Deliver Deliver { get; set; }
        public virtual OrderStatus OrderStatus { get; set; }
        public virtual SalesChannel SalesChannel { get; set; }
        public virtual AdjustmentTypes AdjustmentTypes { get; set; }
        public virtual ICollection<OrderDetails> OrderDetails { get; set; }
        public virtual ICollection<OrderOutPayment> OrderOutPayment { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
