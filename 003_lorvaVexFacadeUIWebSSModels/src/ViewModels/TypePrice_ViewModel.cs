/*
 * Holds a price type's name, description, timestamps, availability flag and default-price flag.
 * The default flag is wired to a remote validation call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class TypePrice_ViewModel
    {
        public int TypePrice_Id { get; set; }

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

        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }

        /// <summary>
        /// Remote makes client-side validation call the Product controller's IsProductNameExist
        /// action, sending IsPriceDefault and TypePrice_Id. It does not run on the server, and
        /// Required never rejects false.
        /// </summary>
        [Required]
        [Remote("IsProductNameExist", "Product", AdditionalFields = "TypePrice_Id", ErrorMessage = "Product name already exists")]
        public bool IsPriceDefault { get; set; }
    }
}
