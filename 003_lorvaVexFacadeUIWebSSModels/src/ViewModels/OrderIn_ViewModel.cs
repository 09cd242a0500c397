/*
 * Defines the form model for an incoming order and the row model for items staged while such an
 * order is built. OrderIn_ViewModel holds header fields, nullable ids for supplier, delivery and
 * adjustment that start at 0, name fields for display, a Total, and its detail lines in ListItems.
 * OrderTempItems tracks one line's requested, received and sent quantities, its balance, price,
 * total and discount. It also carries flags for whether the product is new, external or matched.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderIn_ViewModel
    {
        /// <summary>
        /// ListItems starts as an empty set so the order can be shown or filled without a null
        /// check.
        /// </summary>
        public OrderIn_ViewModel()
        {
            ListItems = new HashSet<OrderDetails>();
        }
        public int OrderIn_Id { get; set; }
        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }
        [Display(Name = "Empleado:")]

        public int Employee_Id { get; set; }


        /// <summary>
        /// Starts at 0 rather than null, so an untouched instance reports its supplier as 0; the
        /// same holds for Deliver_Id and Adjustment_Id.
        /// </summary>
        [Display(Name = "Proveedor:")]
        public int? Supplier_Id { get; set; } = 0;

        [Display(Name = "Número de orden de compra:")]
        public string PONumber { get; set; }


        [Display(Name = "Número de guía:")]
        public string TrackingNumber { get; set; }

        [Display(Name = "Entrega por:")]
        public int? Deliver_Id { get; set; } = 0;


        /// <summary>
        /// Optional, but when a value is given it must be zero or more.
        /// </summary>
        [Display(Name = "Cantidad de cajas:")]
        [Range(0, int.MaxValue)]
        public int? BoxQuantity { get; set; }

        [Display(Name = "Origen:")]
        public string Origin { get; set; }
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }
        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }
        [Display(Name = "Última actuallización:")]
        public DateTime? LastUpdate { get; set; }
        [Display(Name = "Orden de compra / Reembolso :")]
        public bool PurchaseOrder_Refund { get; set; }
        [Display(Name = "Estatus:")]
        public int OrderStatus_Id { get; set; }
        [Display(Name = "Tipo de ajuste:")]
        public int? Adjustment_Id { get; set; } = 0;
        public int Qty { get; set; }

        [Display(Name = "¿Es un ajuste?")]
        public bool IsAnAdjustment { get; set; }
        public string Employee_Name { get; set; }
        public string SupplierName { get; set; }
        public string DeliverName { get; set; }
        public string AdjustmentName { get; set; }
        /// <summary>
        /// Total is a double here, while OrderTempItems uses decimal for Price and Total, so
        /// converting between them needs an explicit cast.
        /// </summary>
        public double Total { get; set; }
        public string OrderStatus_Name { get; set; }
        public ICollection<OrderDetails> ListItems { get; set; }
    }
    public class OrderTempItems
    {
        public int TempItem_Id { get; set; }
        public int Product_Id { get; set; }
        public string Barcode { get; set; }
        public string Item { get; set; }
        public string Description { get; set; }
        public string SubLocation { get; set; }
        public int QtyRequested { get; set; }
        public int QtyReceived { get; set; }
        public int Balance { get; set; }
        public int QtySent { get; set; }
        public decimal Price { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// A sales line's discount, in percent of its Total.
        /// </summary>
        public int Discount { get; set; }
        public string BoxConditions { get; set; }
        public string Notes { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsNewProduct { get; set; }
        public bool IsAnExternalProduct { get; set; }
        public bool ProductIsMatched { get; set; }
        public string Warehouse { get; set; }
    }
}
