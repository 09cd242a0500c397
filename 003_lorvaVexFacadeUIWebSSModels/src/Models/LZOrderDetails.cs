/*
 * Records one product quantity line linked to both LZEntryOrder and LZShippingOrder. It carries
 * the employee, order type and line status, a verification flag, and its own Register and
 * LastUpdate times instead of IAuditable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class LZOrderDetails
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// Qty carries no range attribute, so any int value is accepted.
        /// </summary>
        public int Qty { get; set; }

        public DateTime? Register { get; set; }

        public DateTime? LastUpdate { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        public bool IsVerified { get; set; }

        public virtual LZEntryOrder LZEntryOrder { get; set; }
        public virtual LZShippingOrder LZShippingOrder { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual Product Product { get; set; }
        public virtual OrderType OrderType { get; set; }
        public virtual OrderDetailsStatus OrderDetailsStatus { get; set; }

        public LZOrderDetails()
        { }
    }
}
