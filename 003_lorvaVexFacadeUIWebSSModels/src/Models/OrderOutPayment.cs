/*
 * One payment against an OrderOut. It holds the amounts, two reference strings, a receipt type and
 * id, and a picture string, with links to the employee, payment type and receipt status.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderOutPayment : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        /// <summary>
        /// Date and Qty are nullable and stay null until set. CreationDateReg is a non-nullable
        /// DateTime and holds default(DateTime) until it is assigned.
        /// </summary>
        public DateTime? Date { get; set; }
        public double? Qty { get; set; }
        public string Referencia { get; set; }
        public string ReferenciaT { get; set; }
        /// <summary>
        /// TotalRecive, Total, Balance and AmountPaid are separate stored doubles; this class does
        /// not work out Balance from the others.
        /// </summary>
        public double TotalRecive { get; set; }
        public double Total { get; set; }
        public double Balance { get; set; }
        public string ReceiptType { get; set; }
        public int ReceiptId { get; set; }
        public string Picture { get; set; }
        public DateTime CreationDateReg { get; set; }
        public double AmountPaid { get; set; }
        public virtual OrderOut OrderOut { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual PaymentTypes PaymentTypes { get; set; }
        public virtual ReceiptStatus ReceiptStatus { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
