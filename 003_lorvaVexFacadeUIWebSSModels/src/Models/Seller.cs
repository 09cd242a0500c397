/*
 * Seller with contact and address data, an Enable flag and the OrderOut rows linked to it.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class Seller : IAuditable
    {
        public Seller()
        {
            // The order set starts empty, so OrderOut is never null on a new seller.
            this.OrderOut = new HashSet<OrderOut>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public DateTime? BirthDay { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State_Province { get; set; }
        public int? PostalCode { get; set; }
        public string Country_Region { get; set; }
        public bool Enable { get; set; }
        /// <summary>
        /// FullName is built on each read and never stored. String concatenation turns a null part
        /// into empty text, so Name "X" with a null LastName gives "X " with a trailing space.
        /// </summary>
        [NotMapped]
        public string FullName => Name + " " + LastName;

        public virtual ICollection<OrderOut> OrderOut { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
