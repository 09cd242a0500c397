/*
 * Defines the view models for an entry order form and for a row of its listing table.
 * LZEntryOrder_ViewModel carries the order header, with paired id and name fields for employee,
 * supplier, delivery and warehouse, plus its detail lines in ListItems. Data-annotation attributes
 * supply the Spanish labels, the date format, the length limits and the required checks used by
 * model validation. DataTableLZEntryOrder_ViewModel is a flat row of display strings and counts
 * for a table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using lorvaVex.Facade.UI.Web.SS.Models.Models;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class LZEntryOrder_ViewModel
    {
        /// <summary>
        /// Starts ListItems as an empty set so a new instance can be enumerated or added to without
        /// a null check; the setter can still replace it.
        /// </summary>
        public LZEntryOrder_ViewModel()
        {
            ListItems = new HashSet<LZOrderDetails>();
        }
        public int LZEntryOrder_Id { get; set; }
        /// <summary>
        /// Both display and edit modes render the month first with two digits, so day 5 of month 3
        /// shows as 03/05 followed by the four-digit year.
        /// </summary>
        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }
        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }
        [Display(Name = "Empleado:")]
        public string Employee_Name { get; set; }
        /// <summary>
        /// Model validation rejects more than 128 characters; null or empty passes because the
        /// field is not required.
        /// </summary>
        [StringLength(128)]
        [Display(Name = "Número de referencia:")]
        public string ReferenceNumber { get; set; }
        [Required]
        [Display(Name = "Proveedor:")]
        public int Supplier_Id { get; set; }
        [Display(Name = "Proveedor:")]
        public string Supplier_Name { get; set; }

        [Required]
        [Display(Name = "Entrega:")]
        public int Deliver_Id { get; set; }

        [Display(Name = "Entrega:")]
        public string Deliver_Name { get; set; }
        public DateTime? DateDelivered { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        [Display(Name = "Buscar producto:")]
        public string Product { get; set; }
        /// <summary>
        /// Notes over 300 characters fail validation, and MultilineText makes editor templates
        /// render a text area.
        /// </summary>
        [StringLength(300)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderStatus_Id { get; set; }

        [Display(Name = "Almacén origen:")]
        public int ToWareHouse_Id { get; set; }

        [Display(Name = "Almacén destino:")]
        public string ToWareHouse_Name { get; set; }
        public ICollection<LZOrderDetails> ListItems { get; set; }

    }
    public class DataTableLZEntryOrder_ViewModel
    {
        public int CopierEntryOrder_Id { get; set; }
        public DateTime Date { get; set; }
        public string Employee { get; set; }
        public string ReferenceNumber { get; set; }
        public string Register { get; set; }
        public string Status { get; set; }
        public string ClassName { get; set; }
        public string Supplier { get; set; }
        public int Qty{ get; set; }
    }
}
