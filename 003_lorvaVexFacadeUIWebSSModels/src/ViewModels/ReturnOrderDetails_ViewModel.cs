/*
 * Describes one product line on a return order, with the requested and received amounts (both
 * starting at 0), a verification flag and a box-condition id.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ReturnOrderDetails_ViewModel
    {
        public int ReturOderDetails_Id { get; set; }

        [Display(Name = "Producto:")]
        public int Product_Id { get; set; }

        [Display(Name = "Artículo:")]
        public string Item { get; set; }

        [Display(Name = "Descripción:")]
        public string Description { get; set; }

        [Display(Name = "Notas:")]
        public string Notes { get; set; }

        [Display(Name = "Condiciones de la caja:")]
        public int BoxConditions_Id { get; set; }

        public bool IsVerified { get; set; }

        public int RequestedAmount { get; set; } = 0;

        public int ReceivedAmount { get; set; } = 0;


    }

}
