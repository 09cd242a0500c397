/*
 * Holds four summary figures, an inventory value and three counts, for display on a home page.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class LZHome_ViewModel
    {
        public double InventoryValue { get; set; }
        public int TotalEntryCopiers { get; set; }
        public int TotalShippingCopiers { get; set; }
        public int TotalTransfers { get; set; }
    }
}
