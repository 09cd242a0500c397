/*
 * Records one receipt event against a PurchaseOrderDetails line. It holds the employee who logged
 * it, a ReceiptStatus and a BoxConditions reference.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class PurchaseOrderReceipts : IAuditable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public DateTime? Date { get; set; }
        public string Receipt { get; set; }

        [StringLength(1000)]
        public string Notes { get; set; }

        /// <summary>
        /// QtyReceived and TotalReceived both start at 0. Nothing here keeps TotalReceived in step
        /// with QtyReceived or with the line's ReceivedAmount.
        /// </summary>
        public int QtyReceived { get; set; } = 0;

        public int TotalReceived { get; set; } = 0;

        public virtual Employee Employee { get; set; }
        public virtual PurchaseOrderDetails PurchaseOrderDetails { get; set; }
        public virtual ReceiptStatus ReceiptStatus { get; set; }
        public virtual BoxConditions BoxConditions { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
