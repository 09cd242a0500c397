using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for one receipt of goods: when and by whom it was taken in, the quantity
    /// received, its document, notes, conditions and status.
    /// </summary>
    public class OrderReceipts_DataTable
    {
        public int Receipt_Id { get; set; }
        public DateTime? Date { get; set; }
        public string Employee { get; set; }
        public int QtyReceived { get; set; }
        public string Receipt { get; set; }
        public string Notes { get; set; }
        public string Conditions { get; set; }
        public string Status { get; set; }
    }
}
