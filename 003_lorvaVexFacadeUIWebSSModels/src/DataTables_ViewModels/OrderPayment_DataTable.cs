using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a payment on a receipt. It holds the picture, user, registration and
    /// update times as preformatted text, the receipt and payment types, the amount paid, the
    /// status with its display color, and Qyt.
    /// </summary>
    public class OrderPayment_DataTable
    {
        public int Id { get; set; }
        public int ReceiptId { get; set; }
        public string Picture { get; set; }
        public string User { get; set; }
        public string Register { get; set; }
        public string Register_Update { get; set; }
        public string ReceiptType { get; set; }
        public string PaymentType { get; set; }
        public double AmountPaid { get; set; }
        public string ReceiptStatus { get; set; }
        public string StatusColor { get; set; }
        public double Qyt { get; set; }
    }
}
