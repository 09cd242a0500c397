/*
 * Holds a customer record with name, phones, postal address, web and email contact, and an
 * optional discount tier through CustomerDisc. It also lists the outbound and consignment orders
 * placed under the customer, and its audit data rides on SystemFields via IAuditable.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class Cliente : IAuditable
    {
        /// <summary>
        /// The type is nullable, yet every new instance starts at 0, so an untouched record holds 0
        /// rather than null; only an explicit null assignment leaves it empty.
        /// </summary>
        public int? PostalCode { get; set; } = 0;

        public Cliente()
        {
            this.OrderOut = new HashSet<OrderOut>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// FirstName is the only mandatory name field: [Required] rejects null, empty and
        /// whitespace-only text, while LastName may be left null.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string FirstName { get; set; }

        [StringLength(100)]
        public string LastName { get; set; }

        [StringLength(20)]
        public string BusinessPhone { get; set; }

        [StringLength(20)]
        public string MobilePhone { get; set; }

        [StringLength(30)]
        public string FaxNumber { get; set; }

        [StringLength(100)]
        public string Address1 { get; set; }

        [StringLength(100)]
        public string Address2 { get; set; }

        [StringLength(100)]
        public string City { get; set; }

        [StringLength(100)]
        public string State_Province { get; set; }

        [StringLength(20)]
        public string Country_Region { get; set; }

        [StringLength(100)]
        public string WebPage { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        [Required]
        public bool Enable { get; set; }

        [StringLength(80)]
        [DataType(DataType.EmailAddress)]
        public string Email { get; set; }

        public virtual ICollection<OrderOut> OrderOut { get; set; }
        public virtual ICollection<OrderConsignacion> OrderConsignacion { get; set; }
        /// <summary>
        /// This is a single reference, so each customer links to at most one discount tier, while
        /// CustomerDisc lists its customers.
        /// </summary>
        public virtual CustomerDisc CustomerDisc { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
