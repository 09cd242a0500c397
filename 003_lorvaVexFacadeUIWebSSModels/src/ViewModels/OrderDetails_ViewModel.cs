/*
 * Holds one order line as a form and view model: the product and its variant, the requested,
 * received and sent quantities, sale and purchase prices, status, warehouse, price type and
 * discount ids, plus employee and client names for display. The data annotations give each field
 * its Spanish label and the validation rules that MVC model binding checks before an action sees
 * the model. The three nullable order ids let the same line shape point at an inbound, outbound or
 * consignment order.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderDetails_ViewModel
    {
        public int OrderInDetails_Id { get; set; }
        public int Client_Id { get; set; }
        public double? SubTotal { get; set; }

        [Display(Name = "Orden:")]
        public int? OrderIn_Id { get; set; }

        [Display(Name = "Orden:")]
        public int? OrderOut_Id { get; set; }

        [Display(Name = "Orden:")]
        public int? OrderConsignacion_Id { get; set; }

        [Display(Name = "Orden:")]
        public DateTime? DateAdd { get; set; }

        /// <summary>
        /// Marked Required and shown with the product search prompt, so the form must bind a
        /// product id before the line validates.
        /// </summary>
        [Required]
        [Display(Name = "Buscar producto por código de barras, artículo o descripción:")]
        public int Product_Id { get; set; }

        public int Variante_IdChangue { get; set; }

        [Display(Name = "Artículo:")]
        public string Item { get; set; }

      [Display(Name = "Código de barras:")]
        public string Codebar { get; set; }

        /// <summary>
        /// The Range bounds apply only when a value is present; a null quantity passes, so the
        /// three nullable quantities may be left empty.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad de orden de compra:")]
        public int? RequestedAmount { get; set; }

        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad recibida:")]
        public int? ReceivedAmount { get; set; }

   [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad enviada:")]
        public int? AmountSent { get; set; }

        /// <summary>
        /// Uses the double overload of Range, so prices from 0 to 1e16 are accepted, fractions
        /// included; null still passes.
        /// </summary>
        [Range(0d, 1e+16)]
        [Display(Name = "Precio de venta:")]
        public double? SalePrice { get; set; }

        [Range(0d, 1e+16)]
        [Display(Name = "Precio de compra:")]
        public double? PurchasePrice { get; set; }

        /// <summary>
        /// Unlike SubTotal, Total is a non-nullable double and reads 0 until it is assigned.
        /// </summary>
        [Display(Name = "Total:")]
        public double Total { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Descripción:")]
        public string Description { get; set; }

        [Display(Name = "Localización:")]
        public string Location { get; set; }

        [Display(Name = "Condiciones de la caja:")]
        public int? BoxConditions_Id { get; set; }
        public int ProductVariante { get; set; }

        /// <summary>
        /// StringLength(300) makes notes longer than 300 characters fail validation; MultilineText
        /// asks editor templates for a text area.
        /// </summary>
        [StringLength(300)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "'Ultima actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderDetailsStatus_Id { get; set; }

        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }
        [Display(Name = "Tipo de orden:")]
        public int OrderType_Id { get; set; }

        public bool IsVerified { get; set; }

        [Required]
        [Display(Name = "Precio:")]
        public int TypePrice_Id { get; set; }

        [Required]
        [Display(Name = "Almacen:")]
        public int Warehouse_Id { get; set; }

        [Display(Name = "Descuento:")]
        public int TypeDiscount_Id { get; set; }

        /// <summary>
        /// Starts at 0, so a line created without a discount carries discount id 0 rather than an
        /// unset value.
        /// </summary>
        public int Descuento_Id { get; set; } = 0;
 [Display(Name = "Variante:")]
        public int Variante_Id { get; set; }

        public string Employee { get; set; }
        public string Cliente { get; set; }// esto es para obtener el dato de los clientes y mostrarlo ya que se estaba mostrando el id y no el nombre


    }
}
