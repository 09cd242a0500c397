/*
 * Incoming order header from a Supplier. It holds the date, PO and tracking numbers, box count,
 * notes and an adjustment flag, with links to the employee, deliverer, status and adjustment type.
 * Its lines are OrderDetails rows that point back through their OrderIn property.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderIn : IAuditable
    {
        /// <summary>
        /// Lines start as an empty set, so a new order can take details straight away.
        /// </summary>
        public OrderIn()
        {
            this.OrderDetails = new HashSet<OrderDetails>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [Required]
        public DateTime Date { get; set; }
        public string PONumber { get; set; }
        public string TrackingNumber { get; set; }
        /// <summary>
        /// A null BoxQuantity means the count was not given, which is different from zero boxes.
        /// </summary>
        public int? BoxQuantity { get; set; }
        public string Notes { get; set; }
        public bool IsAnAdjustment { get; set; }
        public virtual Supplier Supplier { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual Deliver Deliver { get; set; }
        public virtual OrderStatus OrderStatus { get; set; }
        public virtual AdjustmentTypes AdjustmentTypes { get; set; }
        public virtual ICollection<OrderDetails> OrderDetails { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
