/*
 * Holds a product condition's name, description, timestamps and availability flag for forms. The
 * name is required and capped at 30 characters, so 31 characters fail.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductConditions_ViewModel
    { 
        public int ProductConditions_Id { get; set; }

        [Required]
        [StringLength(30)]
        [Display(Name = "Nombre:")]
        public string Name { get; set; }

        /// <summary>
        /// Description is optional: StringLength lets null through and only rejects text over 300
        /// characters.
        /// </summary>
        [StringLength(300)]
        [Display(Name = "Descripción:")]
        [DataType(DataType.MultilineText)]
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
