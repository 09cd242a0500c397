/*
 * Holds one product's record for a form: bar code, sub location, notes, timestamps, accessories,
 * days in warehouse, an integer Meter, model and condition as id-name pairs, price, image URL, and
 * lists of parts and warehouse entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductVelvoNo_ViewModel
    {
        public int Product_Id { get; set; }

        [StringLength(100)]
        [Display(Name = "Código de barras:")]
        public string BarCode { get; set; }

        [StringLength(300)]
        [Display(Name = "Sub localización:")]
        public string Location { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Notas:")]
        public string NotesVelvoNo { get; set; }

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }
        public string Accesories { get; set; }
        public int DaysOnWarehouse { get; set; }
        public int Meter { get; set; }       
        /// <summary>
        /// Prefix_Id and Conditions_Id hold the ids. The matching _Name properties hold the text
        /// labelled as model and conditions.
        /// </summary>
        public int Prefix_Id { get; set; }

        [Display(Name = "Modelo:")]
        public string Prefix_Name { get; set; }
        public int Conditions_Id { get; set; }

        [Display(Name = "Condiciones:")]
        public string Conditions_Name { get; set; }

        /// <summary>
        /// Price starts at 0 instead of null, so a new instance shows 0 until a value is bound.
        /// </summary>
        [Display(Name = "Precio:")]
        public Nullable<double> Price { get; set; } = 0;
        [Display(Name = "Imagen del producto")]
        [DataType(DataType.ImageUrl)]
        public string ProductImageUrl { get; set; }

        public virtual List<ProductPart_ViewModel> ProductParts { get; set; } 
        public virtual List<ProductWarehouse_ViewModel> ProductWarehouse_ViewModel { get; set; }
    }
}
