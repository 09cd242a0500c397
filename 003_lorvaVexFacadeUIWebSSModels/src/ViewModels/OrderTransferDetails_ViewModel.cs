/*
 * Holds one line of a transfer order, with quantity, serial, model, meter reading, condition,
 * accessories and a set of named parts. Unlike the order detail model, Serial and the condition
 * are not required here, and Meter is a decimal.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class OrderTransferDetails_ViewModel
    {
        /// <summary>
        /// ProductParts begins empty so parts can be added at once; each ItemParts still needs a
        /// NamePart to pass validation.
        /// </summary>
        public OrderTransferDetails_ViewModel()
        {
            ProductParts = new HashSet<ItemParts>();
        }
        public int OrderTransferDetails_Id { get; set; }
        public int Product_Id { get; set; }
        /// <summary>
        /// Rejects negative quantities; zero passes.
        /// </summary>
        [Range(0, int.MaxValue)]
        public int Qty { get; set; }
        public System.DateTime? Register { get; set; }
        public System.DateTime? LastUpdate { get; set; }
        [StringLength(300)]
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        public string Notes { get; set; }
        public bool IsVerified { get; set; }
        public int Employee_Id { get; set; }
        public int OrderTransfer_Id { get; set; }
        public int OrderDetailsStatus_Id { get; set; }
        public int OrderType_Id { get; set; }


        [Display(Name = "Serial:")]
        public string Serial { get; set; }

        [Display(Name = "Modelo:")]
        public int? Prefix_Id { get; set; }
        public string PrefixDescrion { get; set; }

        /// <summary>
        /// A nullable decimal, so a blank meter binds to null and fractional readings are kept.
        /// </summary>
        [Display(Name = "Medidor:")]
        public decimal? Meter { get; set; }

        [Display(Name = "Condiciones del producto:")]
        public int? ProductConditions_Id { get; set; }

        [Display(Name = "Accesorios:")]
        public string Accesories { get; set; }
        [Display(Name = "Artículos:")]
        public virtual ICollection<ItemParts> ProductParts { get; set; }
    }
}
