/*
 * Defines a customer discount with a required whole-number percentage and an optional name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class CustomerDisc_ViewModel
    {
       /// <summary>
       /// The Range(0,100) check is inclusive, so 0 and 100 pass while -1 or 101 fail. A fraction
       /// such as 12.5 cannot bind to int.
       /// </summary>
       [Required]
        [Display(Name = "Porcentaje de Descuento:")]
        [Range(0,100)]
        public int Discount { get; set; } 

        public int CustomerDisc_Id { get; set; } 
        [Display(Name = " Nombre:")]
        public string Name { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Última actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }

        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
