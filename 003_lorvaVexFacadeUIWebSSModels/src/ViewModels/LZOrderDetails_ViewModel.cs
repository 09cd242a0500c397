/*
 * Defines the model bound when entering one order detail line, the parts list it owns, and a flat
 * report row for a product. LZOrderDetails_ViewModel links a line to entry, shipping and transfer
 * orders through separate id fields, and to source and target warehouses. ProductParts holds
 * ItemParts entries, each of which requires a name. LZProductReport_ViewModel carries
 * display-ready strings plus a day count and a price.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class LZOrderDetails_ViewModel
    {
        /// <summary>
        /// ProductParts begins as an empty set so parts can be added straight away; each ItemParts
        /// must have a NamePart to validate.
        /// </summary>
        public LZOrderDetails_ViewModel()
        {
            ProductParts = new HashSet<ItemParts>();
        }
        public int LZOrderDetails_Id { get; set; }
        public int Product_Id { get; set; }
        /// <summary>
        /// Negative quantities fail validation; zero is accepted.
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
        public int LZEntryOrder_Id { get; set; }
        public int LZShippingOrder_Id { get; set; }
        public int OrderDetailsStatus_Id { get; set; }
        public int OrderType_Id { get; set; }
        public int LZTransferOrder_Id { get; set; }
        public int LZFromTransferOrder_Id { get; set; }
        public int FromWarehouse { get; set; }
        public int ToWarehouse { get; set; }

        [Required]
        [Display(Name = "Serial:")]
        public string Serial { get; set; }

        [Display(Name = "Modelo:")]
        public int? Prefix_Id { get; set; }
        public string PrefixDescrion { get; set; }

        [Display(Name = "Medidor:")]
        public int? Meter { get; set; }

        /// <summary>
        /// Because the field is nullable, it stays null when no condition is chosen, and Required
        /// then fails validation, so a condition must be picked.
        /// </summary>
        [Required]
        [Display(Name = "Condiciones del producto:")]        
        public int? ProductConditions_Id { get; set; }
        /// <summary>
        /// Defaults to 0 rather than null on construction, though binding an empty form field can
        /// still set it to null.
        /// </summary>
        [Display(Name = "Precio:")]
        public double? Price { get; set; } = 0.00;

        [Display(Name = "Accesorios:")]
        public string Accesories { get; set; }
        [Display(Name = "Sub localización:")]
        public string SubLocation { get; set; }
        [Display(Name = "Artículos:")]
        public virtual ICollection<ItemParts> ProductParts { get; set; }
    }
    public class ItemParts
    {
        [Required]
        public string NamePart { get; set; }
        public string DescriptionPart { get; set; }
    }
    public class LZProductReport_ViewModel
    {
        public int Product_Id { get; set; }
        public DateTime Date { get; set; }
        public string ModelNumber { get; set; }
        public string Location { get; set; }
        public string SubLocation { get; set; }
        public string Serial { get; set; }
        public string Meter { get; set; }
        public int DaysOnWarehouse { get; set; }
        public int Qty { get; set; }
        public string ProductConditions { get; set; }
        public string ProductStatus { get; set; }
        public double? Price { get; set; } = 0.00;
    }
}
