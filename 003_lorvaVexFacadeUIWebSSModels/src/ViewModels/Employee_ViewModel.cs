/*
 * Models an employee account form holding personal and contact data, a list of role ids, and a
 * profile picture given either as a stored URL string or a new upload. Name, LastName, Email,
 * Roles_Id and Enable are required. Password is not, so the form may be posted without one.
 * Register and LastUpdate are nullable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Employee_ViewModel
    {
        public int Employee_Id { get; set; }
        [Required]
        [Display(Name = "Nombre:")]
        [StringLength(100)]
        public string Name { get; set; }
        [Required]
        [Display(Name = "Apellido:")]
        [StringLength(50)]
        public string LastName { get; set; }
        /// <summary>
        /// Required makes an empty address fail first, and the regular expression then checks the
        /// format.
        /// </summary>
        [Required]
        [Display(Name = "Email:")]
        [StringLength(80)]
        [DataType(DataType.EmailAddress)]
        [RegularExpression("^[a-zA-Z0-9_\\.-]+@([a-zA-Z0-9-]+\\.)+[a-zA-Z]{2,6}$")]
        public string Email { get; set; }
        [Display(Name = "Contraseña:")]
        [DataType(DataType.Password)]
        [StringLength(100)]
        public string Password { get; set; }
        /// <summary>
        /// Formats as a four-digit year, month and day joined by hyphens, in edit fields too, which
        /// is the shape an HTML date input reads.
        /// </summary>
        [Display(Name = "Fecha de nacimiento:")]
        [DisplayFormat(DataFormatString = "{0:yyyy-MM-dd}", ApplyFormatInEditMode = true)]
        public Nullable<System.DateTime> BirthDay { get; set; }
        [Display(Name = "Número telefónico:")]
        [StringLength(25)]
        public string Phone { get; set; }
        [Display(Name = "Celular:")]
        [StringLength(25)]
        public string MobilePhone { get; set; }
        [Display(Name = "Dirección:")]
        [DataType(DataType.MultilineText)]
        [StringLength(100)]
        public string Address { get; set; }
        [Display(Name = "Ciudad:")]
        [StringLength(100)]
        public string City { get; set; }
        [Display(Name = "Estado:")]
        [StringLength(100)]
        public string State_Province { get; set; }
        [Display(Name = "Código postal:")]
        [DataType(DataType.PostalCode)]
        public Nullable<int> PostalCode { get; set; }
        [Display(Name = "País:")]
        [StringLength(20)]
        public string Country_Region { get; set; }

        [StringLength(128)]
        public string AspNetUser_Id { get; set; }
        [Display(Name = "Registro:")]
        public Nullable<System.DateTime> Register { get; set; }
        [Display(Name = "Última actualización:")]
        public Nullable<System.DateTime> LastUpdate { get; set; }
        /// <summary>
        /// Required rejects only a null list, so an empty list of ids passes.
        /// </summary>
        [Required]
        [Display(Name = "Roles:")]
        public List<int> Roles_Id { get; set; }

        [Required]
        [Display(Name = "¿Disponible?")]
        public bool Enable { get; set; }

        [DataType(DataType.ImageUrl)]
        public string ProfilePicUrl { get; set; }
        /// <summary>
        /// Bound from an uploaded file, so the form must post as multipart. ProfilePicUrl is the
        /// separate string field.
        /// </summary>
        [Display(Name = "Foto de perfil")]
        public HttpPostedFileBase ProfilePic { get; set; }
    }
}
