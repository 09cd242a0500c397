/*
 * Defines two shapes of a warehouse transfer order. One is an editable form model with ids and
 * matching display names. The other is a flat row of ready-made strings for a table listing. Both
 * carry the same order id, so a row can be traced back to its form model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using lorvaVex.Facade.UI.Web.SS.Models.Models;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderTransfer_ViewModel
    {
        /// <summary>
        /// Initialising ListItems avoids a null collection on a new instance. Duplicates are
        /// decided by the element type's own equality.
        /// </summary>
        public OrderTransfer_ViewModel()
        {
            ListItems = new HashSet<OrderTransferDetails>();
        }
        public int OrderTransfer_Id { get; set; }

        /// <summary>
        /// Date renders as month/day/four-digit year in both display and edit mode, so day 5 of
        /// month 3 shows as 03/05 followed by the year.
        /// </summary>
        [Required]
        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        [StringLength(128)]
        [Display(Name = "Número de guía:")]
        public string TrackingNumber { get; set; }

        [Display(Name = "Fecha de entrega:")]
        public DateTime? DateDelivered { get; set; }
        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }
        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [StringLength(500)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name ="Estatus:")]
        public int OrderStatus_Id { get; set; }


        [Display(Name ="Responsable:")]
        public int Employee_Id { get; set; }

        /// <summary>
        /// Each warehouse and employee id has a name property with the same label, so a view can
        /// show the text next to the id.
        /// </summary>
        [Display(Name = "Responsable:")]
        public string Employee_Name { get; set; }

        [Display(Name = "Almacén origen:")]
        public int FromWareHouse_Id { get; set; }

        [Display(Name = "Almacén origen:")]
        public string FromWareHouse_Name { get; set; }

        [Display(Name = "Almacén destino:")]
        public int ToWareHouse_Id { get; set; }

        [Display(Name = "Almacén destino:")]
        public string ToWareHouse_Name { get; set; }

        public ICollection<OrderTransferDetails> ListItems { get; set; }
    }

    public class DataTableOrderTransfer_ViewModel
    {
        public int OrderTransfer_Id { get; set; }
        public DateTime Date { get; set; }
        public string TrackingNumber { get; set; }
        public string FromWarehouse { get; set; }
        public string ToWarehouse { get; set; }
        public string Responsible { get; set; }
        public string Notes { get; set; }
        public string Status { get; set; }
        public string ClassName { get; set; }
    }
}
