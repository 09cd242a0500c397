/*
 * Holds a temporary product entry. It has a required item and bar code of up to 100 characters,
 * and an optional description and notes of up to 300. It also has an unbounded sub location plus
 * category, manufacturer and product ids.
 */
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductTemp_ViewModel
    {
        public int ProductTemp_Id { get; set; }

        [Required]
        [StringLength(100)]
        public string Item { get; set; }

        [Required]
        [StringLength(100)]
        public string BarCode { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }
        public string SubLocation { get; set; }

        [Display(Name = "Categoría:")]
        public int Category_Id { get; set; }

        [Display(Name = "Fabricante:")]
        public int Manufacturer_Id { get; set; }
        public int Product_Id { get; set; }
    }
}
