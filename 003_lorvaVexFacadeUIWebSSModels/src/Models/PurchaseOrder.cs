/*
 * Represents a purchase order header with its dates, reference numbers and notes. It refers to an
 * Employee, a Supplier, a Deliver and an OrderStatus. The PurchaseOrderDetails lines carry the
 * products, amounts and prices. No total is stored here; each line computes its own Total.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class PurchaseOrder : IAuditable
    {
        public PurchaseOrder()
        {
            this.PurchaseOrderDetails = new HashSet<PurchaseOrderDetails>();
        }
        /// <summary>
        /// The database assigns Id on insert. PONumber is a separate string and is not tied to it
        /// here.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// Date is a non-nullable DateTime, so it is never null and reads DateTime.MinValue when
        /// unset. EstimatedDate and ArrivalDate may be null.
        /// </summary>
        public DateTime Date { get; set; }
        public DateTime? EstimatedDate { get; set; }
        public DateTime? ArrivalDate { get; set; }

        [StringLength(128)]
        public string PONumber { get; set; }

        [StringLength(128)]
        public string TrackingNumber { get; set; }

        public int? BoxQuantity { get; set; }

        [StringLength(128)]
        public string InvoiceNumber { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        public string BarcodeOrder { get; set; }
        public bool IsCreatedByGW { get; set; }

        //Principal
        public virtual Employee Employee { get; set; }

        public virtual Supplier Supplier { get; set; }

        public virtual Deliver Deliver { get; set; }

        //Collection Table
        public virtual ICollection<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }

        public SystemFields SystemFields { get; set; }

        public virtual OrderStatus OrderStatus { get; set; }
    }
}
