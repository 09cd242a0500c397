/*
 * Links a product to a price type with an optional whole-number price. Val is null when no price
 * is given.
 */
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductPrice_ViewModel
    {
        public int Productprice_Id { get; set; }
        public int Product_Id { get; set; }
        public int Typeprice_Id { get; set; }

        [Display(Name = "Precio:")]
        public int? Val { get; set; } 
    }
}
