/*
 * Holds one payment receipt entry: employee, date, reference number, position, notes, received
 * quantity and payment type. Position is capped at 100 characters and notes at 1000, with notes
 * shown as a text area.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderReceipts_ViewModel
    {
        public int OrderReceipt_Id { get; set; }
        public int Employee_Id { get; set; }

        public DateTime? Date { get; set; }

        [Display(Name = "Num. Referencia: ")]
        public string Receipt { get; set; }

        [StringLength(100)]
        [Display(Name = "Posicion: ")]
        public string Posicion { get; set; }

        [StringLength(1000)]
        [Display(Name = "Notas: ")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        /// <summary>
        /// QtyReceived, TotalReceived and PaymentTypes_Id all start at 0, so an unbound receipt
        /// reads zero rather than empty.
        /// </summary>
        [Display(Name = "Cantidad recibida: ")]
        public int QtyReceived { get; set; } = 0;
        public int TotalReceived { get; set; } = 0;


        [Display(Name = "Tipo de Pago")]
        public int PaymentTypes_Id { get; set; } = 0;

    }
}
