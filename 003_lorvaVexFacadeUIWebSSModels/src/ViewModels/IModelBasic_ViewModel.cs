/*
 * Holds a named record with Spanish captions plus two flags. Enable is required and ShowInSystem
 * is not.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class IModelBasic_ViewModel
    {
        public int IModelBasic_Id { get; set; }
        /// <summary>
        /// Name must be present and no longer than 100 characters, so 101 fails.
        /// </summary>
        [Required]
        [Display(Name = "Nombre:")]
        [StringLength(100)]
        public string Name { get; set; }
        [Display(Name = "Descripción:")]
        [DataType(DataType.MultilineText)]
        public string Description { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Ultima actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }

        [Required]
        [Display(Name = "¿Activo?")]
        public bool Enable { get; set; }
        /// <summary>
        /// Has no Required attribute, unlike Enable.
        /// </summary>
        [Display(Name = "¿Mostrar en el sistema?")]
        public bool ShowInSystem { get; set; }
    }
}
