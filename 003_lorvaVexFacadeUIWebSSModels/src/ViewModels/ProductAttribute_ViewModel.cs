/*
 * Pairs one attribute, given by id and name, with the value a product holds for it; only Value
 * carries a form label.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductAttribute_ViewModel
    {
        public int ProductAttribute_Id { get; set; }

        public int Attribute_Id { get; set; }

        public string Attribute_Name { get; set; }

        [Display(Name = "Value:")]
        public string Value { get; set; }
    }
}
