/*
 * Carries one product's data between ASP.NET MVC forms and controllers. Data-annotation attributes
 * supply the field labels and the validation rules that model binding checks, and the
 * HttpPostedFileBase properties receive files uploaded through a multipart form. Related rows
 * (warehouse locations, category links, price and discount types, attributes, images and order
 * details) travel on the same object, so one view can show or edit them together. Only the two
 * order-detail collections are created up front; the other lists stay null until something assigns
 * them.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Product_ViewModel
    {
        public int Product_Id { get; set; }

        /// <summary>
        /// Required makes a missing or empty Item fail validation, and StringLength rejects
        /// anything longer than 100 characters.
        /// </summary>
        [Required]
        [Display(Name = "Item:")]
        [StringLength(100)]
        public string Item { get; set; }

        [Required]
        [Display(Name = "Código de barras:")]
        [StringLength(100)]
        public string BarCode { get; set; }

        [Display(Name = "Nombre del Producto:")]
        [StringLength(200)]
        public string Nombre { get; set; }

        [Display(Name = "SKU:")]
        [StringLength(100)]
        public string Sku { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Descripción:")]
        public string Description { get; set; }

        [Display(Name = "Localización:")]
        [StringLength(300)]
        public string Location { get; set; }

        [Display(Name = "Balance inicial:")]
        public int BeginningBalance { get; set; }

        [Display(Name = "Nivel de stock")]
        public int LevelStock { get; set; }

        /// <summary>
        /// The range only rejects negative numbers; null still passes because the field is not
        /// Required. Defaulting to 0 means a fresh instance shows 0 instead of a blank field.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Alarma de balance bajos:")]
        public int? LowBalance { get; set; } = 0;

        [Range(0, Int32.MaxValue)]
        [Display(Name = "Nivel de stock objetivos:")]
        public int? TargetStockLevel { get; set; } = 0;

        [Display(Name = "Precio de compra:")]
        public double? Price { get; set; }

        [Display(Name = "¿Descontinuado?")]
        public bool Discontinue { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Comentarios:")]
        public string Comments { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Notas:")]
        public string Notes { get; set; }

        [Display(Name = "Nombre del almacén:")]
        public string WarehouseName { get; set; }

        /// <summary>
        /// These nullable ids default to 0 rather than null, so a new instance carries 0 unless
        /// binding or code sets another value.
        /// </summary>
        [Display(Name = "Categoría:")]
        public int? Category_Id { get; set; } = 0;

        [Display(Name = "Subcategoria:")]
        public int? SubCategory_Id { get; set; } = 0;

        [Display(Name = "Almacén:")]
        public int Warehouse_Id { get; set; }

        [Display(Name = "Fabricante:")]
        public int? Manufacturer_Id { get; set; } = 0;

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }

        [Display(Name = "Usado en:")]
        [DataType(DataType.MultilineText)]
        public string UsedIn { get; set; }

        /// <summary>
        /// This holds the stored image address for display, while ProductImage below receives a
        /// newly uploaded file; both use the same label.
        /// </summary>
        [Display(Name = "Imagen del producto")]
        [DataType(DataType.ImageUrl)]
        public string ProductImageUrl { get; set; }

        [Display(Name = "Imagen del producto")]
        public HttpPostedFileBase ProductImage { get; set; }

        [Display(Name = "Precio promedio:")]
        public double? AveragePrice { get; set; }

        [Display(Name = "Actualización de nivel de stock:  ")]
        public bool UpdateLevelStock { get; set; }

        [Display(Name = "Sub categorias Seleccionadas")]
        [DataType(DataType.MultilineText)]
        public string Nametag { get; set; }

        /// <summary>
        /// This is bound from a multi-value form field and stays null unless values are posted or
        /// code assigns it.
        /// </summary>
        [Display(Name = "Sub Categorias:")]
        public List<int> Subcategoria_ids { get; set; }

        /// <summary>
        /// These entries are id/text pairs of the nested Tags type.
        /// </summary>
        public List<Tags> TagList { get; set; }

        [Display(Name = "¿Registrar ubicaciones?")]
        public bool CreateWithWarehouse { get; set; }

        /// <summary>
        /// This receives several uploaded files from one form input. It has no Display attribute,
        /// so no label text is set here.
        /// </summary>
        public List<HttpPostedFileBase> carga { get; set; }

        public int ProductVariant_Id { get; set; } = 0;
        public virtual List<ImagePart> ListImagePart { get; set; }
        /// <summary>
        /// Both order-detail collections start as empty sets, so code can add to them or enumerate
        /// them without a null check.
        /// </summary>
        public virtual ICollection<OrderDetails> ListOrderDetailsOrderIn { get; set; } = new HashSet<OrderDetails>();
        public virtual ICollection<OrderDetails> ListOrderDetailsOrderOut { get; set; } = new HashSet<OrderDetails>();
        public virtual ProductWarehouse_ViewModel ProductWarehouse_ViewModel { get; set; }
        public virtual List<ProductWarehouse_ViewModel> ListProductWarehouse_ViewModel { get; set; }
        public virtual CategorySubProduct_ViewModel CategorySubProduct_ViewModel { get; set; }
        public virtual List<CategorySubProduct_ViewModel> ListCategorySubProduct_ViewModel { get; set; }
        /// <summary>
        /// Each of these pairs of lists has the same element type, but nothing here links the two
        /// members of a pair; each one is filled independently.
        /// </summary>
        public List<TypePrices_ViewModel> TypePrices { get; set; }
        public List<TypePrices_ViewModel> TypePrices_ViewModel { get; set; }
        public List<TypeDiscount_ViewModel> TypeDiscount { get; set; }
        public List<TypeDiscount_ViewModel> TypeDiscount_ViewModel { get; set; }
        public List<ProductAttribute_ViewModel> ProductAttribute { get; set; }
        public List<ProductAttribute_ViewModel> ProductAttribute_ViewModel { get; set; }

        /// <summary>
        /// Tags is a plain id/text pair nested in the product model and used by TagList.
        /// </summary>
        public class Tags
        {
            public int Id { get; set; }
            public string Text { get; set; }
        }

    }
}
