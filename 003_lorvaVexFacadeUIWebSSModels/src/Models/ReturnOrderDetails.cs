/*
 * Represents one return order line. It links a Product, the ReturnOrder header, an employee, a
 * BoxConditions reference and a detail status to requested and received quantities.
 * ReturnOrderReceipts holds receipts logged against the line. Unlike PurchaseOrderDetails, it has
 * no price and no computed total.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ReturnOrderDetails : IAuditable
    {
        /// <summary>
        /// Both amounts start at 0 when not assigned.
        /// </summary>
        public int RequestedAmount { get; set; } = 0;
        public int ReceivedAmount { get; set; } = 0;
        public ReturnOrderDetails()
        {
            // An empty set lets receipts be added before the line is saved.
            this.ReturnOrderReceipts = new HashSet<ReturnOrderReceipts>();
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public string InvoiceNumber { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        public bool IsVerified { get; set; }
        public bool IsAnExternalProduct { get; set; }

        //Principal
        public virtual Employee Employee { get; set; }

        public virtual ReturnOrder ReturnOrder { get; set; }

        public virtual Product Product { get; set; }

        public virtual BoxConditions BoxConditions { get; set; }

        public virtual OrderDetailsStatus OrderDetailsStatus { get; set; }

        //Collection Table
        public virtual ICollection<ReturnOrderReceipts> ReturnOrderReceipts { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
