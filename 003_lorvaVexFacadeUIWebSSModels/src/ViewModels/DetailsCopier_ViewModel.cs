/*
 * Carries the details of one copier entry with no validation attributes. Price is a nullable
 * double so it can be absent, while Qty defaults to 0 when unset.
 */
using System;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class DetailsCopier_ViewModel
    {
        public int EntryCopier_Id { get; set; }
        public string Serie { get; set; }
        public string Model { get; set; }
        public string Conditions { get; set; }
        public string Meter { get; set; }
        public string Accesories { get; set; }
        public string SubLocation { get; set; }
        public Nullable<double> Price { get; set; }
        public int Qty { get; set; }
        public string Notes { get; set; }
    }
}
