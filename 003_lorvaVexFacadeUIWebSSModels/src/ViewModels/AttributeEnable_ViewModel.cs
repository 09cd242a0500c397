/*
 * Holds the editable fields of an attribute record with Spanish form captions. Name must be
 * present and at most 100 characters, Description is free multiline text, and Register and
 * LastUpdate may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class AttributeEnable_ViewModel
    {
        public int Attribute_Id { get; set; }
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
        /// False still satisfies Required here. It only rejects a missing value.
        /// </summary>
        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
