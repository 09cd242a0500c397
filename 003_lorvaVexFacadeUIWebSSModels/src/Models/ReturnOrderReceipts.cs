/*
 * Receipt recorded against one ReturnOrderDetails line. It holds a date, receipt text, notes and
 * received counts, with links to the employee, a receipt status and the box condition.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ReturnOrderReceipts : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public DateTime? Date { get; set; }
        public string Receipt { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// QtyReceived and TotalReceived are ints, so TotalReceived cannot hold fractions, and
        /// neither value is worked out here.
        /// </summary>
        public int QtyReceived { get; set; }
        public int TotalReceived { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual ReturnOrderDetails ReturnOrderDetails { get; set; }
        public virtual ReceiptStatus ReceiptStatus { get; set; }
        public virtual BoxConditions BoxConditions { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
