/*
 * Holds one flat row of report output: order, supplier, item, price, quantity and total. It keeps
 * the added date both as a DateTime and as a string, so whoever fills DateAddedString decides its
 * format.
 */
using System;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Reports_ViewModel
    {
        public DateTime DateAdded { get; set; }
        public String DateAddedString { get; set; }
        public int Order_Id { get; set; }
        public string Supplier_Name { get; set; }
        public string Item { get; set; }
        public string Description { get; set; }
        public string PONumber { get; set; }
        public int Qty { get; set; }
        public double PurchasePrice { get; set; }
        public double Total { get; set; }
        public string Serial { get; set; }
        public string Employee_Name { get; set; }
        public string ReferenceNumber { get; set; }
        public string Deliver { get; set; }
    }
}
