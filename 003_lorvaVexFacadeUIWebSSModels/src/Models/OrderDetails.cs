/*
 * One order line that can belong to an OrderIn, an OrderOut or an OrderConsignacion header; each
 * of these lists its lines through an OrderDetails collection. OrderType and OrderDetailsStatus
 * classify the line, and BoxConditions records the state of the box.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderDetails : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        /// <summary>
        /// RequestedAmount always has a value. ReceivedAmount, AmountSent and Amount are nullable,
        /// so null marks a count not yet recorded rather than zero.
        /// </summary>
        public int RequestedAmount { get; set; }
        public int? ReceivedAmount { get; set; }
        public int? AmountSent { get; set; }
        public int? Amount { get; set; }
        /// <summary>
        /// Prices are nullable doubles; null means no price was set on this line, which is
        /// different from a price of zero.
        /// </summary>
        public double? PurchasePrice { get; set; }
        public double? SalePrice { get; set; }
        public int Descuento_Id { get; set; }
        public bool IsVerified { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Expiration holds a date and Expiration_Days a count of days. The class does not work out
        /// either one from the other.
        /// </summary>
        public DateTime? Expiration { get; set; }
        public int? Expiration_Days { get; set; }
        public virtual Product Product { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual OrderIn OrderIn { get; set; }
        public virtual OrderOut OrderOut { get; set; }
        public virtual OrderConsignacion OrderConsignacion { get; set; }
        public virtual OrderType OrderType { get; set; }
        public virtual OrderDetailsStatus OrderDetailsStatus { get; set; }
        public virtual BoxConditions BoxConditions { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
