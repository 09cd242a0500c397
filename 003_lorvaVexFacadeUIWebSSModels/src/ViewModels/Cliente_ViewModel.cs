/*
 * Describes a customer for its forms, from contact names and phones to address, web page, notes
 * and an email. Only FirstName and Enable carry Required. The other strings have length caps only,
 * and a null string passes StringLength. The two Nullable<int> properties start at 0, not null, on
 * a new instance.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Cliente_ViewModel
    {
        public int Cliente_Id { get; set; }
        [Required]
        [Display(Name = "Nombre de contacto:")]
        [StringLength(100)]
        public string FirstName { get; set; }
        [Display(Name = "Apellido de contacto:")]
        [StringLength(100)]
        public string LastName { get; set; }
        [Display(Name = "Teléfono de negocio:")]
        [DataType(DataType.PhoneNumber)]
        [StringLength(20)]
        public string BusinessPhone { get; set; }
        [Display(Name = "Teléfono de contacto:")]
        [DataType(DataType.PhoneNumber)]
        [StringLength(20)]
        public string MobilePhone { get; set; }
        [Display(Name = "Número de fax :")]
        [StringLength(30)]
        public string FaxNumber { get; set; }
        [Display(Name = "Dirección 1:")]
        [DataType(DataType.MultilineText)]
        [StringLength(200)]
        public string Address1 { get; set; }
        [Display(Name = "Dirección 2:")]
        [DataType(DataType.MultilineText)]
        [StringLength(200)]
        public string Address2 { get; set; }
        [Display(Name = "Ciudad:")]
        [StringLength(100)]
        public string City { get; set; }
        [Display(Name = "Estado:")]
        [StringLength(100)]
        public string State_Province { get; set; }
        [Display(Name = "País:")]
        [StringLength(100)]
        public string Country_Region { get; set; }
        [Display(Name = "Página web:")]
        [StringLength(100)]
        public string WebPage { get; set; }
        [Display(Name = "Notas:")]
        [DataType(DataType.MultilineText)]
        [StringLength(300)]
        public string Notes { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Última actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }

        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }
        /// <summary>
        /// The regular expression enforces the format, not the DataType hint. It needs a local part
        /// of letters, digits, underscore, dot or hyphen, then an @, one or more labels each ending
        /// in a dot, and finally 2 to 6 letters. An empty field is not rejected, since Email is not
        /// required.
        /// </summary>
        [Display(Name = "Email:")]
        [StringLength(80)]
        [DataType(DataType.EmailAddress)]
        [RegularExpression("^[a-zA-Z0-9_\\.-]+@([a-zA-Z0-9-]+\\.)+[a-zA-Z]{2,6}$")]
        public string Email { get; set; }
        /// <summary>
        /// The initializer runs at construction, so an instance built without binding reports 0
        /// here rather than null.
        /// </summary>
        [Display(Name = "Código postal:")]
        [DataType(DataType.PostalCode)]
        public Nullable<int> PostalCode { get; set; } = 0;
        /// <summary>
        /// Also defaults to 0 like PostalCode, and no attribute restricts its range.
        /// </summary>
        [Display(Name = "Descuento por cliente:")]
        public Nullable<int> customerdisc_id { get; set; } = 0;


    }
}
