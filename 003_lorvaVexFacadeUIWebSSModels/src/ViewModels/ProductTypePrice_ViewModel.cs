/*
 * Declares an empty view model with no properties.
 */
namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductTypePrice_ViewModel
    {
      
    }
}
