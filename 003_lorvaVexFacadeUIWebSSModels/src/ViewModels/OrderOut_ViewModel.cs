/*
 * Holds an outbound order header for forms and detail views: client, seller, employee, delivery,
 * sales channel and adjustment ids, each paired with a name string for display, together with
 * dates, tracking and invoice fields, notes and several totals. Data annotations supply the
 * Spanish labels, date formats and validation limits checked by MVC model binding. The view also
 * gets the order's line items, a product list and payment receipt rows, all gathered into this one
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderOut_ViewModel
    {
        /// <summary>
        /// Nullable but initialised to 0, so a new instance reports a value of 0 instead of null
        /// until binding replaces it.
        /// </summary>
        [Display(Name = "Entrega por:")]
        public int? Deliver_Id { get; set; } = 0;


        public int Id_od { get; set; }

        [Display(Name = "Canal de Venta")]
        public int? Sales_Channel_Id { get; set; } = 0;

        public int OrderOut_Id { get; set; }
        /// <summary>
        /// Defaults to 0, which is what a new order carries when no client is chosen.
        /// </summary>
        [Display(Name = "Clientes:")]
        public int Cliente_Id { get; set; } = 0;

        public int Cliente_Desc { get; set; } = 0;

        [Display(Name = "Producto:")]
        public int Producto { get; set; } = 0;

        /// <summary>
        /// Both dates render as month/day/year in display and in edit inputs because
        /// ApplyFormatInEditMode is set.
        /// </summary>
        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        [Display(Name = "Nombre Contacto:")]
        public string PONumber { get; set; }

        [Display(Name = "Fecha de Creación:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime SystemFields_CreationDate { get; set; }

        [Display(Name = "Número de guía:")]
        public string TrackingNumber { get; set; }

        [Display(Name = "Concepto:")]
        public string Concepto { get; set; }

        /// <summary>
        /// StringLength(128) makes values over 128 characters fail validation.
        /// </summary>
        [Display(Name = "Negocio:")]
        [StringLength(128)]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Range only checks a present value, so a null box quantity passes.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad de cajas:")]
        public int? BoxQuantity { get; set; }

        /// <summary>
        /// The integer Range bounds are applied to a double here, limiting the value to 0 through
        /// Int32.MaxValue.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Valor:")]
        public double Egreso { get; set; }

        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }

        [Display(Name = "Vendedor:")]
        public int Seller_Id { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderStatus_Id { get; set; }

        [Display(Name = "Tipo de ajuste:")]
        public int? Adjustment_Id { get; set; } = 0;

        public int Qty { get; set; }

        public string Cliente_Name { get; set; }


        [Display(Name = "¿Es un ajuste?")]
        public bool IsAnAdjustment { get; set; }

        [Display(Name = "¿Descuento Activo?")]
        public bool IsDiscountCliente { get; set; }

        /// <summary>
        /// The remaining balance and the totals below start at 0 rather than null.
        /// </summary>
        [Display(Name = "Total Restante a Pagar:")]
        public double? TotalRes { get; set; } = 0;

        public int TotalAmount { get; set; }
        /// <summary>
        /// Total and the numbered TotalNew fields are plain nullable doubles with no validation or
        /// labels; they hold whatever the caller assigns.
        /// </summary>
        public double? Total{ get; set; } = 0;
        public double? TotalNew { get; set; } = 0;
        public double? TotalNew1 { get; set; } = 0;
        public double? TotalNew2 { get; set; } = 0;
        public double? TotalNew3 { get; set; } = 0;
        public double? TotalNew4 { get; set; } = 0;
        public double? TotalClienteDesc { get; set; } = 0;
        public string Seller_Name { get; set; }
        public string Employee_Name { get; set; }
        public string DeliverName { get; set; }
        public string AdjustmentName { get; set; }
        public string Cliente { get; set; }// esto es para obtener el dato de los clientes y mostrarlo ya que se estaba mostrando el id y no el nombre
        public string OrderStatus_Name { get; set; }

        /// <summary>
        /// Initialised in the constructor, so views can enumerate the line items even when none
        /// were loaded.
        /// </summary>
        public ICollection<Models.OrderDetails> ListItems { get; set; }

        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public ICollection<Models.Product> ListProduct { get; set; }

        /// <summary>
        /// Also left null until assigned, unlike ListItems.
        /// </summary>
        public IEnumerable<DataTables_ViewModels.OrderPayment_DataTable> ListReceipts { get; set; }

        public OrderOut_ViewModel()
        {
            // A fresh empty HashSet per instance means each order owns its own item collection.
            ListItems = new HashSet<Models.OrderDetails>();
        }
    }
}
