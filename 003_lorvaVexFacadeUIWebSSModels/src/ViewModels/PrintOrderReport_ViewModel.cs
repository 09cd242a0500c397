/*
 * Holds a report filter as three plain strings: free text plus start and end dates, so binding
 * does no date conversion or check.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class PrintOrderReport_ViewModel
    {
        public string Text { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
