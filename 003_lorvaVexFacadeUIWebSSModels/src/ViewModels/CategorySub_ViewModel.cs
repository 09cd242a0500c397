/*
 * Carries a sub-category's fields between controller and view. Name is required and limited to 100
 * characters, Description has no length limit and is multiline, and both timestamps may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class CategorySub_ViewModel
    {
        public int CategorySub_Id { get; set; }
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

        /// <summary>
        /// Either bool value passes Required.
        /// </summary>
        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
