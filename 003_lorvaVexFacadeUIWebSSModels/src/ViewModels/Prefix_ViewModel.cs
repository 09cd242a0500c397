/*
 * Pairs a prefix form model with a small summary type. The form model holds a name, description,
 * timestamps, an availability flag and a product id. The summary row holds an id, name,
 * description and an integer total.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Prefix_ViewModel
    {
        public int Prefix_Id { get; set; }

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

        /// <summary>
        /// Unlike its sibling view models, Enable has no Required attribute. As a non-nullable bool
        /// it still defaults to false.
        /// </summary>
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
        public int Product_Id { get; set; }
    }

    public class TotalProductsByPrefix
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Total { get; set; }
    }
}
