/*
 * Holds one receipt entry for a return order detail line, with the same fields as the purchase
 * receipt except that it links through ReturnOrderDetails_Id. Every numeric field starts at 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ReturnOrderReceipts_ViewModel
    {
        public int ReturnOrderPaymets_Id { get; set; }

        public DateTime? Date { get; set; }

        [Display(Name = "# Referencia: ")]
        public string Receipt { get; set; }

        [Display(Name = "Cantidad recibida: ")]
        public int QtyReceived { get; set; } = 0;

        public int TotalReceived { get; set; } = 0;

        /// <summary>
        /// Notes are limited to 1000 characters and render as a multi-line text area.
        /// </summary>
        [StringLength(1000)]
        [Display(Name = "Notas: ")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        //Claves foráneas

        public int Employee_Id { get; set; } = 0;

        public int ReceiptStatus_Id { get; set; } = 0;

        public int ReturnOrderDetails_Id { get; set; } = 0;

        [Display(Name = "Condiciones de la caja: ")]
        public int BoxConditions_Id { get; set; } = 0;
    }
}
