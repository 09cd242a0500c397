/*
 * Carries the fields of a copier entry order between form and server: dates, the employee, source
 * and destination warehouse ids, a tracking number, notes, a status id and a set of detail lines.
 * The data annotations drive labels, formatting and validation when the model is bound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using lorvaVex.Facade.UI.Web.SS.Models.Models;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class CopierEntryOrder_ViewModel
    {
        /// <summary>
        /// Starting ListItems as an empty set lets callers add detail lines without a null check.
        /// The setter can still replace it.
        /// </summary>
        public CopierEntryOrder_ViewModel()
        {
            ListItems = new HashSet<OrderTransferDetails>();
        }
        public int CopierEntryOrder_Id { get; set; }

        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }

        /// <summary>
        /// StringLength accepts null, so an empty tracking number passes validation, while 129
        /// characters fail.
        /// </summary>
        [StringLength(128)]
        [Display(Name = "Número de guía:")]
        public string TrackingNumber { get; set; }

        [Required]
        [Display(Name = "Almacén origen:")]
        public int FromWarehouse_Id { get; set; }

        [Required]
        [Display(Name = "Almacén destino:")]
        public int ToWarehouse_Id { get; set; }

        public DateTime? DateDelivered { get; set; }

        public DateTime? Register { get; set; }

        public DateTime? LastUpdate { get; set; }

        [Display(Name = "Buscar producto:")]
        public string Product { get; set; }

        [StringLength(300)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderStatus_Id { get; set; }

        public ICollection<OrderTransferDetails> ListItems { get; set; }
    }
}
