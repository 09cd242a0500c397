/*
 * Models a box condition for its forms. Name is mandatory and capped at 50 characters, Description
 * is optional but capped at 300, and the timestamps are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class BoxConditions_ViewModel
    {
        public int BoxConditions_Id { get; set; }
        [Required]
        [Display(Name = "Nombre:")]
        [StringLength(50)]
        public string Name { get; set; }
        [Display(Name = "Descripción:")]
        [StringLength(300)]
        [DataType(DataType.MultilineText)]
        public string Description { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Última actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }
        /// <summary>
        /// Required accepts both true and false. Only an absent value fails.
        /// </summary>
        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
    }
}
