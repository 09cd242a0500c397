/*
 * Carries a subcategory-product link's ids and name between MVC views and controllers; only Name
 * has a display label.
 */
using System.Web;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class CategorySubProduct_ViewModel
    {
        public int CategorySubProduct_Id { get; set; }
        public int CategorySub_Id { get; set; }

        [Display(Name = "Nombre de Subcategoria")]
        public string Name { get; set; }
        /// <summary>
        /// The 0 initializer equals the int default, so unset ids stay 0.
        /// </summary>
        public int Product_Id { get; set; } = 0;
    }
}
