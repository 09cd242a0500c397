/*
 * Moves stock between two warehouses. A header holds the dates, tracking number, notes, employee
 * and status, and its OrderTransferDetails lines each name a product and a quantity.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderTransfer : IAuditable
    {
        public OrderTransfer()
        {
            // Details start empty, so lines can be added before the transfer is saved.
            this.OrderTransferDetails = new HashSet<OrderTransferDetails>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [Required]
        public DateTime Date { get; set; }
        public string TrackingNumber { get; set; }
        public string Notes { get; set; }
        public DateTime? DateDelivered { get; set; }
        public DateTime? OrderConfirmDate { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        public virtual Employee Employee { get; set; }
        /// <summary>
        /// FromWarehouse and ToWarehouse are two references to the same Warehouse type, so the
        /// mapping must tell them apart. Nothing here checks that they differ.
        /// </summary>
        public virtual Warehouse FromWarehouse { get; set; }
        public virtual Warehouse ToWarehouse { get; set; }
        public virtual OrderStatus OrderStatus { get; set; }
        public virtual ICollection<OrderTransferDetails> OrderTransferDetails { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
