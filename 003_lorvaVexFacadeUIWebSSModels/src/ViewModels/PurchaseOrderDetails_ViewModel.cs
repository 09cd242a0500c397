/*
 * Carries one purchase-order line for create and edit forms. It holds the product, the requested
 * and received amounts, the price, the warehouse, discount and status ids, and flags about
 * matching the product. Several nullable numbers start at 0 instead of null.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class PurchaseOrderDetails_ViewModel
    {
        public int PurchaseOrderDetails_Id { get; set; }

        /// <summary>
        /// Required fails only for null, so the starting 0 passes validation; only a binding that
        /// sets the value to null, as an empty posted value for an int? does, makes it fail.
        /// </summary>
        [Display(Name = "Buscar producto por código de barras, artículo o descripción:")]
        [Required]
        public int? Product_Id { get; set; } = 0;

        public int? TempProduct_Id { get; set; } = 0;

        /// <summary>
        /// Range accepts 0 up to Int32.MaxValue: -5 fails and null passes, while the default of 0
        /// keeps the value non-null until binding changes it.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad solicitada:")]
        public int? RequestedAmount { get; set; } = 0;

        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad recibida:")]
        public int? ReceivedAmount { get; set; } = 0;

        [Display(Name = "Artículo:")]
        public string Item { get; set; }

        /// <summary>
        /// PurchasePrice is decimal but Total is double, so computing one from the other needs an
        /// explicit cast.
        /// </summary>
        [Display(Name = "Precio de compra:")]
        public decimal PurchasePrice { get; set; }

        [Display(Name = "Total:")]
        public double Total { get; set; }

        /// <summary>
        /// MultilineText makes MVC editor templates render a textarea instead of a single-line
        /// input.
        /// </summary>
        [Display(Name = "Descripción:")]
        [DataType(DataType.MultilineText)]
        public string Description { get; set; }

        [Display(Name = "Sub localización:")]
        public string SubLocation { get; set; }

        [Display(Name = "Condiciones de la caja:")]
        public int BoxConditions_Id { get; set; }

        [Required]
        [Display(Name = "Precio:")]
        public int TypePrice_Id { get; set; }

        [Required]
        [Display(Name = "Almacen:")]
        public int Warehouse_Id { get; set; }

        [Display(Name = "Descuento:")]
        public int TypeDiscount_Id { get; set; }

        [Display(Name = "Variantes:")]
        public int Variante_Id { get; set; }

        /// <summary>
        /// Notes is capped at 300 characters by validation and is also edited as a textarea.
        /// </summary>
        [StringLength(300)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderDetailsStatus_Id { get; set; }

        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }

        [Display(Name = "Proveedor:")]
        public int? Supplier_Id { get; set; }

        [Display(Name = "Tipo de orden:")]
        public int OrderType_Id { get; set; }

        [Display(Name = "Orden de compra:")]
        public int PurchaseOrder_Id { get; set; }

        public bool IsVerified { get; set; }
        public bool IsNewProduct { get; set; }

        public bool ProductIsMatched { get; set; }

        public bool IsParentProduct { get; set; }
    }
}
