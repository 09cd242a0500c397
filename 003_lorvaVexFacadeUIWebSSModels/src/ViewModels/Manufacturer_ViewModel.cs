/*
 * Holds a manufacturer's editable fields for a form: the name is required and capped at 100
 * characters, the description is capped at 300 and shown in a text area, and Enable is shown as a
 * yes-or-no question.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Manufacturer_ViewModel
    {
        public int Manufacturer_Id { get; set; }
        [Required]
        [StringLength(100)]
        [Display(Name = "Nombre:")]
        public string Name { get; set; }

        [StringLength(300)]
        [DataType(DataType.MultilineText)]
        [Display(Name = "Descripción:")]
        public string Description { get; set; }
        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }
        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
