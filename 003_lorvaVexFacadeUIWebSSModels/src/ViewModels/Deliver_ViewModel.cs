/*
 * Represents a delivery company for its forms. CompanyName is required and limited to 50
 * characters, Description is optional up to 300, and Register and LastUpdate may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Deliver_ViewModel
    {
        public int Deliver_Id { get; set; }
        [Required]
        [Display(Name = "Nombre de la compañía:")]
        [StringLength(50)]
        public string CompanyName { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Última actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }
        [Display(Name = "Descripción:")]
        [DataType(DataType.MultilineText)]
        [StringLength(300)]
        public string Description { get; set; }

        /// <summary>
        /// Required never rejects false here, only a missing value.
        /// </summary>
        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
