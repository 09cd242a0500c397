/*
 * Carries a purchase order header for its forms: dates, supplier and deliverer ids with display
 * names, shipping and invoice numbers, and money totals. It also holds two child collections, the
 * detail lines and the receipts. Dates show as MM/dd/yyyy both when displayed and when edited.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class PurchaseOrder_ViewModel
    {
        public PurchaseOrder_ViewModel()
        {
            // ListItems stays an ICollection so code can add lines to it, but ListReceipts is
            // exposed as IEnumerable, so adding receipts after construction means assigning a new
            // sequence.
            ListItems = new HashSet<PurchaseOrderDetails>();
            ListReceipts = new HashSet<OrderReceiptsByOrder_DataTable>();
        }

        public int PurchaseOrder_Id { get; set; }

        /// <summary>
        /// ApplyFormatInEditMode applies the two-digit month, two-digit day, four-digit year format
        /// to editors as well as displays, so the time part is never shown.
        /// </summary>
        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        [Display(Name = "Fecha estimada de llegada:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? EstimatedDate { get; set; }

        [Display(Name = "Fecha de llegada:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ArrivalDate { get; set; }

        [Display(Name = "Empleado:")]
        public int Employee_Id { get; set; }
        public string EmployeeName { get; set; }

        [Required]
        [Display(Name = "Proveedor:")]
        public int Supplier_Id { get; set; }
        public string SupplierName { get; set; }

        [Required]
        [Display(Name = "Entrega por:")]
        public int Deliver_Id { get; set; }
        public string DeliverName { get; set; }

        [Display(Name = "Número de orden de compra:")]
        public string PONumber { get; set; }

        [Display(Name = "Número de guía:")]
        public string TrackingNumber { get; set; }

        /// <summary>
        /// A negative box count fails Range; a null count passes.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad de cajas:")]
        public int? BoxQuantity { get; set; }

        [Display(Name = "Número de factura:")]
        public string InvoiceNumber { get; set; }

        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        public string BarcodeOrder { get; set; }

        [Display(Name = "Estatus:")]
        public int OrderStatus_Id { get; set; }
        public String OrderStatusName { get; set; }
        /// <summary>
        /// Total, TotalRequested, Totaldiscount and Remaining are plain decimals with no
        /// calculation here, so whatever fills the model must set them consistently.
        /// </summary>
        public decimal Total { get; set; }
        public decimal TotalRequested { get; set; }
        public decimal Totaldiscount { get; set; }
        public ICollection<PurchaseOrderDetails> ListItems { get; set; }
        public IEnumerable<OrderReceiptsByOrder_DataTable> ListReceipts { get; set; }
        public decimal Remaining { get; set; }

        [Display(Name = "Creado por: ")]
        public bool IsCreatedByGW { get; set; }
    }
}
