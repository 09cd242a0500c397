/*
 * Carries one shipping order between controller and view. It holds header fields with Spanish
 * labels, MVC validation limits on Reference and Notes, and its detail lines in ListItems. A
 * second class holds the same order flattened to plain strings, as one row of a table listing.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class LZShippingOrder_ViewModel
    {
        public LZShippingOrder_ViewModel()
        {
            // Starting with an empty set lets code add or loop over detail lines without a null
            // check, though the setter can still replace it with null.
            ListItems = new HashSet<LZOrderDetails>();
        }

        public int LZShippingOrder_Id { get; set; }

        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        /// <summary>
        /// Model validation rejects a Reference longer than 128 characters, so 129 characters fail;
        /// a null Reference passes because StringLength checks only non-null strings.
        /// </summary>
        [StringLength(128)]
        [Display(Name = "Referencia:")]
        public string Reference { get; set; }

        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }

        /// <summary>
        /// The id and the name share the label "Empleado:", so a label rendered for either field
        /// shows the same caption.
        /// </summary>
        [Display(Name = "Empleado:")]
        public string Employee_Name { get; set; }

        [Display(Name = "Entrega:")]
        public int Deliver_Id { get; set; }

        [Display(Name = "Entrega:")]
        public string Deliver_Name { get; set; }

        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }

        [StringLength(300)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderStatus_Id { get; set; }
        public ICollection<LZOrderDetails> ListItems { get; set; }
    }

    public class DataTableLZShippingOrder_ViewModel
    {
        public int ShippingOrder_Id { get; set; }
        public DateTime Date { get; set; }
        public String Reference { get; set; }
        public String Employee { get; set; }
        public String Deliver { get; set; }
        public String Status { get; set; }
        public String ClassName { get; set; }
    }
}
