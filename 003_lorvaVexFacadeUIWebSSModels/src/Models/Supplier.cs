/*
 * Describes a supplier company with contact details and three flags about system access. The
 * AspNetUserId string and Email sit beside those flags. The collections link the supplier to its
 * OrderIn, LZEntryOrder, PurchaseOrder and PurchaseOrderDetails records. Company is the only
 * required string; the other text fields may be null.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class Supplier : IAuditable
    {
        /// <summary>
        /// PostalCode is nullable but initialized to 0, so a new supplier reads 0 rather than null
        /// unless something assigns null.
        /// </summary>
        public int? PostalCode { get; set; } = 0;
        /// <summary>
        /// [Required] on a non-nullable bool is met by either value, so these three flags always
        /// pass validation and simply default to false.
        /// </summary>
        [Required]
        public bool EnableSystemAccess { get; set; } = false;
        [Required]
        public bool AlreadyHasSystemAccess { get; set; } = false;
        [Required]
        public bool PasswordChanged { get; set; } = false;

        public Supplier()
        {
            // All four collections start empty so related records can be added to an unsaved
            // supplier.
            this.OrderIn = new HashSet<OrderIn>();
            this.LZEntryOrder = new HashSet<LZEntryOrder>();
            this.PurchaseOrder = new HashSet<PurchaseOrder>();
            this.PurchaseOrderDetails = new HashSet<PurchaseOrderDetails>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]
        public string Company { get; set; }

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
        public string Address { get; set; }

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

        [DataType(DataType.ImageUrl)]
        public string ProfilePicUrl { get; set; }

        /// <summary>
        /// AspNetUserId is a plain string capped at 128 characters with no navigation property.
        /// Nothing here checks that it matches an existing user.
        /// </summary>
        [StringLength(128)]
        public string AspNetUserId { get; set; }

        [StringLength(80)]
        [DataType(DataType.EmailAddress)]
        public string Email { get; set; }

        public virtual ICollection<OrderIn> OrderIn { get; set; }
        public virtual ICollection<LZEntryOrder> LZEntryOrder { get; set; }

        public virtual ICollection<PurchaseOrder> PurchaseOrder { get; set; }

        public virtual ICollection<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
