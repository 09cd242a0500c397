/*
 * Extends the basic category fields with several multiline strings and a bool for handling
 * sub-categories in the same form. Only Name and Enable carry Required, and every sub-category
 * string is optional with no length limit.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Category_ViewModel
    {
        public int Category_Id { get; set; }
        [Required]
        [Display(Name = "Nombre:")]
        [StringLength(100)]
        public string Name { get; set; }
        [Display(Name = "Descripción:")]
        [DataType(DataType.MultilineText)]
        public string Description { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Última actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }

        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }

        [Display(Name = "¿Deshabilitadar sub categorías?")]
        public bool UnableAll { get; set; }

        [Display(Name = "Ingresa Sub categorías:")]
        [DataType(DataType.MultilineText)]
        public string Subinputenable { get; set; }

        [Display(Name = "Sub categorías deshabilitadas:")]
        [DataType(DataType.MultilineText)]
        public string Subinputdisable { get; set; }

        /// <summary>
        /// Uses the same caption as Subinputenable, so both fields show identical labels.
        /// </summary>
        [Display(Name = "Ingresa Sub categorías:")]
        [DataType(DataType.MultilineText)]
        public string SubCategoria { get; set; }

        /// <summary>
        /// Has no Display attribute, so a generated label shows the property name itself.
        /// </summary>
        public string ListaSubdisable { get; set; }

        public string ListaSubenable { get; set; }
    }
}
