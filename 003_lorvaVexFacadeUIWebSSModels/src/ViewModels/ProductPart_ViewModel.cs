/*
 * Holds a product part's name, description, timestamps and owning product id. The name is required
 * and capped at 100 characters. There are no Display attributes, so labels fall back to the
 * property names.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductPart_ViewModel
    {
        public int ProductPart_Id { get; set; }

        [Required]
        [StringLength(100)]
        public string Name { get; set; }

        [StringLength(300)]
        public string Description { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        public int Product_Id { get; set; }
    }
}
