/*
 * Backs the create and edit forms for an adjustment type. Captions come from Display, only Name
 * has presence and length rules, and the two nullable timestamps can stay empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class AdjustmentTypes_ViewModel
    {
        public int AdjustmentTypes_Id { get; set; }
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
        /// Required does not force true. False passes, and only a missing value fails.
        /// </summary>
        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
