/*
 * Groups an int pk with name and value strings, without validation.
 */
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Editable_ViewModel
    {
        public int pk { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }
}
