/*
 * Holds a seller's contact data for a form. It has a required name and last name, phones, two
 * address lines, city, state, country, email, postal code, timestamps and a required availability
 * flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Seller_ViewModel
    {
        public int Seller_Id { get; set; }
        [Required]
        [StringLength(100)]
        public string Name { get; set; }

        [Required]
        [StringLength(50)]
        public string LastName { get; set; }

        public DateTime? BirthDay { get; set; }

        [StringLength(25)]
        public string Phone { get; set; }

        [StringLength(25)]
        public string MobilePhone { get; set; }

        [StringLength(1000)]
        public string Address { get; set; }

        [StringLength(1000)]
        public string Address2 { get; set; }

        [StringLength(100)]
        public string City { get; set; }

        [StringLength(100)]
        public string State_Province { get; set; }

        [StringLength(20)]
        public string Country_Region { get; set; }

        [Display(Name = "Registro:")]
        public DateTime? Register { get; set; }

        [Display(Name = "Última actualización:")]
        public DateTime? LastUpdate { get; set; }

        [Required]
        public bool Enable { get; set; }

        /// <summary>
        /// Email starts as an empty string, not null. DataType.EmailAddress only hints at rendering
        /// and adds no format check.
        /// </summary>
        [StringLength(80)]
        [DataType(DataType.EmailAddress)]
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// PostalCode is a nullable int starting at 0, so leading zeros are not kept: 01234 binds
        /// as 1234.
        /// </summary>
        public int? PostalCode { get; set; } = 0;
    }
}
