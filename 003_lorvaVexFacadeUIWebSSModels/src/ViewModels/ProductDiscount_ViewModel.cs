/*
 * Holds a product discount's name, description, timestamps and availability flag for forms,
 * validated by its data annotations on binding.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductDiscount_ViewModel
    { 
        public int ProductDiscount_Id { get; set; }

        /// <summary>
        /// Name must be present and at most 50 characters. An empty string fails Required by
        /// default.
        /// </summary>
        [Required]
        [StringLength(50)]
        [Display(Name = "Nombre:")]
        public string Name { get; set; }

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
