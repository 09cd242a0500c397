/*
 * Holds one cost record's fields for MVC forms; data annotations drive validation and labels, and
 * only Name is required.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Costos_ViewModel
    {
        public int Costos_Id { get; set; }

        /// <summary>
        /// An empty name, or one longer than 50 characters, fails model validation.
        /// </summary>
        [Required]
        [StringLength(50)]
        [Display(Name = "Nombre Costo:*")]
        public string Name { get; set; }

        [StringLength(50)]
        [Display(Name = "Descripcion:")]
        public string Description { get; set; }

        [StringLength(50)]
        [Display(Name = "Notas:")]
        public string Notes { get; set; }

        [StringLength(50)]
        [Display(Name = "Tipo de Costo")]
        public string ClassCosto { get; set; }
        
        /// <summary>
        /// Nullable, so a form can leave the date unset.
        /// </summary>
        [Display(Name = "Fecha")]
        public DateTime? CreationDate { get; set; }

        [Display(Name = "Valor")]
        public decimal Valor { get; set; }

        public string TypeEgresoname { get; set; }

        /// <summary>
        /// The 0 initializer equals the int default; this id, not TypeEgresoname, carries the
        /// display label.
        /// </summary>
        [Display(Name = "Tipo de Egreso")]
        public int TypeEgreso_Id { get; set; } = 0;
    }
}
