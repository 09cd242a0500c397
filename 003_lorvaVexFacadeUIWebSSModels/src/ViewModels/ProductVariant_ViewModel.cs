/*
 * Describes a product variant for a form: its parent product id, names, stock levels, flags, and
 * lists of warehouse, price, discount and attribute view models. Range checks keep the stock
 * targets from going negative, and the list properties start out null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductVariant_ViewModel
    {
        public int ParentProduct_Id { get; set; }

        public int ProductVariant_Id { get; set; }

        [StringLength(200)]
        [Display(Name = "Nombre del Producto:")]
        public string Nombre { get; set; }

        [StringLength(100)]
        [Display(Name = "SKU:")]
        public string Sku { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Descripción:")]
        public string Description { get; set; }

        /// <summary>
        /// BeginningBalance is a plain int, so a blank input fails binding rather than becoming
        /// null as the nullable stock fields do.
        /// </summary>
        [Display(Name = "Balance inicial:")]
        public int BeginningBalance { get; set; }

        /// <summary>
        /// Range ignores null, so an unset value passes. The value -1 fails, while 0 through
        /// int.MaxValue pass. The initializer makes new instances start at 0, not null.
        /// </summary>
        [Range(0, int.MaxValue)]
        [Display(Name = "Nivel de stock objetivos:")]
        public int? TargetStockLevel { get; set; } = 0;

        [Display(Name = "Nivel de stock")]
        public int LevelStock { get; set; }

        [Range(0, int.MaxValue)]
        [Display(Name = "Alarma de balance bajos:")]
        public int? LowBalance { get; set; } = 0;

        [Display(Name = "¿Descontinuado?")]
        public bool Discontinue { get; set; }

        [Display(Name = "Actualización de nivel de stock:  ")]
        public bool UpdateLevelStock { get; set; }

        [Display(Name = "¿Registrar ubicaciones?")]
        public bool CreateWithWarehouse { get; set; }


        public virtual ProductWarehouse_ViewModel ProductVariantWarehouse_ViewModel { get; set; }
        public virtual List<ProductWarehouse_ViewModel> ListProductVariantWarehouse_ViewModel { get; set; }
        /// <summary>
        /// Each list type appears twice under two names. The two members are independent and must
        /// be filled separately.
        /// </summary>
        public List<TypePrices_ViewModel> ProductVariantTypePrices { get; set; }
        public List<TypePrices_ViewModel> ProductVariantTypePrices_ViewModel { get; set; }
        public List<TypeDiscount_ViewModel> ProductVariantTypeDiscount { get; set; }
        public List<TypeDiscount_ViewModel> ProductVariantTypeDiscount_ViewModel { get; set; }
        public List<ProductAttribute_ViewModel> ProductVariantAttribute { get; set; }
        public List<ProductAttribute_ViewModel> ProductVariantAttribute_ViewModel { get; set; }
    }
}
