/*
 * Holds warehouse fields for forms and views, with Spanish display labels. Name must be non-blank
 * text of up to 100 characters, and Description is optional, up to 300.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.UI.WebControls;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Warehouse_ViewModel
    {        
        public int Warehouse_Id { get; set; }

        [Required]
        [StringLength(100)]
        [Display(Name = "Nombre:")]
        public string Name { get; set; }

        [StringLength(300)]
        [DataType(DataType.MultilineText)]
        [Display(Name = "Descripción:")]
        public string Description { get; set; }

        /// <summary>
        /// Register and LastUpdate are nullable, so a new warehouse can be shown before either time
        /// exists.
        /// </summary>
        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
