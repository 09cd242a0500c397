/*
 * Describes a product's stock in one warehouse: where it sits inside it, its quantity, whether the
 * product is there, and whether this is its main warehouse, with Spanish labels and validation for
 * the form.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductWarehouse_ViewModel
    {
        public int ProductWarehouse_Id { get; set; }

        [Display(Name = "Producto:")]
        public int Product_Id { get; set; }

        [Display(Name = "Almacén:")]
        [Required]
        public int Warehouse_Id { get; set; }

        [StringLength(100)]
        [Display(Name = "Ubicación:")]
        public String SubLocation { get; set; }

        /// <summary>
        /// Range rejects negative quantities such as -1 but lets null through, so an empty quantity
        /// stays valid.
        /// </summary>
        [Range(0, Int32.MaxValue)]
        [Display(Name = "Cantidad:")]
        public int? Qty { get; set; }

        [Display(Name = "¿Existe en almacén?")]
        public bool IsInWarehouse { get; set; }

        [Display(Name = "Almacén principal")]
        public bool IsDefaultWarehouse { get; set; }

        public string Warehouse_Name { get; set; }

        /// <summary>
        /// Only WarehouseName has a label; Warehouse_Name carries the same kind of text without
        /// one.
        /// </summary>
        [Display(Name = "Almacén:")]
        public string WarehouseName { get; set; }

        /// <summary>
        /// New instances start active unless binding or code sets the flag to false.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }
}
