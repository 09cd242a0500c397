/*
 * Carries a return order for its forms. It holds dates, invoice, tracking, credit memo and refund
 * fields, sales channel and deliverer ids with their names, the customer and notes, and its detail
 * lines in ListItems. The constructor gives ListItems an empty set so views can enumerate it
 * without a null check.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ReturnOrder_ViewModel
    {
        public ReturnOrder_ViewModel()
        {
            ListItems = new HashSet<ReturnOrderDetails>();
        }

        public int ReturnOrder_Id { get; set; }

        [Display(Name = "Fecha:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }

        [Display(Name = "Fecha estimada de llegada:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? EstimatedDate { get; set; }

        /// <summary>
        /// DateRefound is nullable, so an unset refund date stays null and renders empty instead of
        /// as a default date.
        /// </summary>
        [Display(Name = "Fecha de reembolso:")]
        [DisplayFormat(DataFormatString = "{0:MM/dd/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? DateRefound { get; set; }

        /// <summary>
        /// The "Empleado:" label sits on Employee_Name, not on Employee_Id, so a label built for
        /// the id shows the property name.
        /// </summary>
        public int Employee_Id { get; set; }
        [Display(Name = "Empleado:")]
        public String Employee_Name { get; set; }

        /// <summary>
        /// Required on a string fails for null, empty or whitespace-only input, so an invoice
        /// number must be typed.
        /// </summary>
        [Required]
        [Display(Name = "Número de factura:")]
        public string InvoiceNumber { get; set; }

        [Display(Name = "Número de guía:")]
        public string TrackingNumber { get; set; }

        [Display(Name = "Nota de crédito:")]
        public string CreditMemo { get; set; }

        [Display(Name = "Reembolso:")]
        public string Refund { get; set; }

        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }

        /// <summary>
        /// SalesChannel_Id and SalesChannelName share one label, so either field can back the
        /// caption; the deliverer id and name below use different labels.
        /// </summary>
        [Required]
        [Display(Name = "Canal de venta:")]
        public int SalesChannel_Id { get; set; }
        [Display(Name = "Canal de venta:")]
        public String SalesChannelName { get; set; }

        [Required]
        [Display(Name = "Entrega por:")]
        public int Deliver_Id { get; set; }
        [Display(Name = "Entrega:")]
        public String DeliverName { get; set; }

        [Display(Name = "Cliente:")]
        public string Customer { get; set; }

        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }

        [Display(Name = "Estatus")]
        public int OrderStatus_Id { get; set; }
        [Display(Name = "Estatus")]
        public String OrderStatusName { get; set; }
        public ICollection<ReturnOrderDetails> ListItems { get; set; }
    }
}
