/*
 * Links a product to one named price type and its price.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class TypePrices_ViewModel
    {        
        public int ProductTypePrices_Id { get; set; }
        public int TypePrice_Id { get; set; }
        public string TypePrice_Name { get; set; }

        /// <summary>
        /// The backing field starts at 0, so Value reads 0 until it is set. Using decimal keeps
        /// prices exact in base ten.
        /// </summary>
        private decimal _value = 0;
        [Display(Name = "Precio:")]
        public decimal Value
        {
            get { return _value; }
            set { _value = value; }
        }

    }
}
