/*
 * Carries a product's editable fields for a form: codes, names, stock numbers, price, category,
 * supplier and manufacturer ids, notes, flags and an image URL. Only BarCode and Item are
 * required. Most numeric fields are nullable, so blank inputs bind as null instead of raising a
 * binding error.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductPartial_ViewModel
    {
        public int Product_Id { get; set; }

        [Required]
        [StringLength(30)]
        [Display(Name = "Código de barras:")]
        public string BarCode { get; set; }

        [Required]
        [StringLength(100)]
        [Display(Name = "Artículo:")]
        public string Item { get; set; }

        [StringLength(100)]
        [Display(Name = "Nombre del Producto")]
        public string Nombre { get; set; }

        [StringLength(100)]
        [Display(Name = "SKU")]
        public string Sku { get; set; }

        /// <summary>
        /// Description has no StringLength, so validation does not cap its length.
        /// </summary>
        [DataType(DataType.MultilineText)]
        [Display(Name = "Descripción:")]
        public string Description { get; set; }

        [StringLength(300)]
        [Display(Name = "Localización:")]
        public string Location { get; set; }

        [Display(Name = "Balance inicial:")]
        public int? BeginningBalance { get; set; }

        [Display(Name = "Precio:")]
        public double? Price { get; set; }

        [Display(Name = "Alarma de balance bajo:")]
        public int? LowBalance { get; set; }

        /// <summary>
        /// Discontinue is a nullable bool with three states: true, false, or null when never set.
        /// </summary>
        [Display(Name = "¿Descontinuado?")]
        public bool? Discontinue { get; set; }

        [Display(Name = "Categoría:")]
        public int Category_Id { get; set; }

        [Display(Name = "Nombre del almacén:")]
        public string WarehouseName { get; set; }

        /// <summary>
        /// Supplier_Id is nullable while Category_Id and Manufacturer_Id are plain ints, so only
        /// the supplier can be left empty.
        /// </summary>
        [Display(Name = "Proveedor:")]
        public int? Supplier_Id { get; set; }

        [Display(Name = "Fabricante:")]
        public int Manufacturer_Id { get; set; }

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Display(Name = "Notas:")]
        public string Notes { get; set; }

        [Display(Name = "Nivel de stock objetivo:")]
        public int TargetStockLevel { get; set; }

        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }

        /// <summary>
        /// DataType.ImageUrl only hints how to render the value; it adds no URL check.
        /// </summary>
        [Display(Name = "Imagen del producto")]
        [DataType(DataType.ImageUrl)]
        public string ProductImageUrl { get; set; }
    }
}
