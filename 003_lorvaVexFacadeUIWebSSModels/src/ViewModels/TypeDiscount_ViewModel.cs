/*
 * Links a product to one named discount type, with the discount held as a whole number that starts
 * at 0.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class TypeDiscount_ViewModel
    {
        public int TypeDiscount_Id { get; set; }
        public int ProductTypeDiscount_Id { get; set; }
        public string TypeDiscount_Name { get; set; }

        [Display(Name = "Descuento:")]
        public int Value { get; set; } = 0;

    }
}
