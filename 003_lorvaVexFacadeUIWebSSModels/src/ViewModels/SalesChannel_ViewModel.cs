/*
 * Carries sales channel fields between views and code, with Spanish labels from Display and input
 * rules from the validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class SalesChannel_ViewModel
    {     
        public int SalesChannel_Id { get; set; }

        [Required]
        [StringLength(100)]
        [Display(Name = "Nombre:")]
        public string Name { get; set; }

        /// <summary>
        /// Unlike Name, Description has no length cap; MultilineText asks for a multi-line editor.
        /// </summary>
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
