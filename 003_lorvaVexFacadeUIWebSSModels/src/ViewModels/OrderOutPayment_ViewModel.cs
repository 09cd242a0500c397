/*
 * Holds one payment recorded against an outbound order: payment type, reference, card reference,
 * date and amount, plus the order's total, amount received and balance for display. Payment type,
 * date and amount are Required, and both reference fields are capped at 100 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderOutPayment_ViewModel
    {
        public int OrderStatus_Id { get; set; }
        public int OrderOutPayment_Id { get; set; }

        public int OrderOut_Id { get; set; }

        [Required]
        [Display(Name = "Tipo de Pago:")]
        public int Payment_Id { get; set; }

        public int Employee_Id { get; set; }
        [StringLength(100)]
        [Display(Name = "Referencia:")]
        public string Reference { get; set; }

        /// <summary>
        /// DisplayFormat with ApplyFormatInEditMode renders the date as month/day/year both when
        /// shown and inside edit inputs.
        /// </summary>
        [Required]
        [DataType(DataType.Date)]
        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        [Required]
        [Display(Name = "Cantidad:")]

        public double Qty { get; set; }


        [StringLength(100)]
        [Display(Name = "No. Refencia de la Tarjeta:")]
        public string ReferenceT { get; set; }
        /// <summary>
        /// Starts at 0 until a receipt status is assigned.
        /// </summary>
        public int ReceiptStatus_Id { get; set; } = 0;

        /// <summary>
        /// TotalRecive, Total and Balance carry no validation attributes, so any double binds here.
        /// </summary>
        public double TotalRecive { get; set; }
        public double Total { get; set; }
        public double Balance { get; set; }

    }
}
