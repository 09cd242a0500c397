/*
 * One line of an OrderTransfer: a product, an integer quantity, notes and a verified flag. It also
 * records the employee and uses the same OrderType and OrderDetailsStatus lookups as OrderDetails.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderTransferDetails : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        /// <summary>
        /// Qty is a plain int, so every line has a count, and it is zero until set.
        /// </summary>
        public int Qty { get; set; }
        public string Notes { get; set; }
        public bool IsVerified { get; set; }
        public virtual OrderTransfer OrderTransfer { get; set; }
        public virtual Product Product { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual OrderType OrderType { get; set; }
        public virtual OrderDetailsStatus OrderDetailsStatus { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
