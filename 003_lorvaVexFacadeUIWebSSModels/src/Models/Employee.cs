/*
 * Models a staff member: name, contact and address details, a required account key in
 * AspNetUserId, a profile picture URL and an enable flag. Its collections record which orders and
 * order lines the employee handled across inbound, outbound, transfer, entry, shipping, purchase,
 * return and consignment flows, and which payments. FullName is computed from Name and LastName on
 * each read, and audit data rides on SystemFields via IAuditable.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class Employee : IAuditable
    {

        /// <summary>
        /// Sets thirteen of the navigation collections to empty sets, so records can be attached to
        /// a new employee before it is saved.
        /// </summary>
        public Employee()
        {
            this.OrderIn = new HashSet<OrderIn>();
            this.OrderOut = new HashSet<OrderOut>();
            this.OrderDetails = new HashSet<OrderDetails>();
            this.OrderTransfer = new HashSet<OrderTransfer>();
            this.OrderTransferDetails = new HashSet<OrderTransferDetails>();
            this.LZEntryOrder = new HashSet<LZEntryOrder>();
            this.LZShippingOrder = new HashSet<LZShippingOrder>();
            this.LZOrderDetails = new HashSet<LZOrderDetails>();
            this.PurchaseOrder = new HashSet<PurchaseOrder>();
            this.PurchaseOrderDetails = new HashSet<PurchaseOrderDetails>();
            this.PurchaseOrderReceipts = new HashSet<PurchaseOrderReceipts>();
            this.ReturnOrder = new HashSet<ReturnOrder>();
            this.ReturnOrderDetails = new HashSet<ReturnOrderDetails>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]       
        public string Name { get; set; }

        [Required]
        [StringLength(50)]        
        public string LastName { get; set; }


        /// <summary>
        /// This property is read-only and rebuilt on each read by joining Name and LastName with
        /// one space: Name "N" and LastName "L" give "N L". A null part becomes empty text in the
        /// join, so a null LastName yields "N " with a trailing space.
        /// </summary>
        public string FullName 
        {
            get { return Name + " " + LastName; }                    
        }

        [Required]
        [StringLength(80)]
        [DataType(DataType.EmailAddress)]
        public string Email { get; set; }

        /// <summary>
        /// BirthDay and PostalCode are nullable, so both may be left empty.
        /// </summary>
        public DateTime? BirthDay { get; set; }
        [StringLength(25)]     
        public string Phone { get; set; }

        [StringLength(25)]      
        public string MobilePhone { get; set; }

        [StringLength(100)]       
        public string Address { get; set; }

        [StringLength(100)]       
        public string City { get; set; }

        [StringLength(100)]       
        public string State_Province { get; set; }
                
        public int? PostalCode { get; set; }

        [StringLength(20)]        
        public string Country_Region { get; set; }

        /// <summary>
        /// This field is required and holds up to 128 characters; an employee without this account
        /// key fails validation.
        /// </summary>
        [Required]
        [StringLength(128)]
        public string AspNetUserId { get; set; }

        [DataType(DataType.ImageUrl)]        
        public string ProfilePicUrl { get; set; }

        /// <summary>
        /// As a non-nullable bool, Enable always has a value, so [Required] never rejects it; false
        /// is the default.
        /// </summary>
        [Required]
        public bool Enable { get; set; }
        

        public virtual ICollection<OrderConsignacion> OrderConsignacion { get; set; }
        public virtual ICollection<OrderIn> OrderIn { get; set; }
        public virtual ICollection<OrderOut> OrderOut { get; set; }
        public virtual ICollection<OrderDetails> OrderDetails { get; set; }
        public virtual ICollection<OrderTransfer> OrderTransfer { get; set; }
        public virtual ICollection<OrderTransferDetails> OrderTransferDetails { get; set; }
        public virtual ICollection<LZEntryOrder> LZEntryOrder { get; set; }
        public virtual ICollection<LZShippingOrder> LZShippingOrder { get; set; }
        public virtual ICollection<LZOrderDetails> LZOrderDetails { get; set; }
        public virtual ICollection<PurchaseOrder> PurchaseOrder { get; set; }
        public virtual ICollection<PurchaseOrderDetails> PurchaseOrderDetails { get; set; }
        public virtual ICollection<PurchaseOrderReceipts> PurchaseOrderReceipts { get; set; }
        public virtual ICollection<ReturnOrder> ReturnOrder { get; set; }
        public virtual ICollection<ReturnOrderDetails> ReturnOrderDetails { get; set; }
        public virtual ICollection<OrderOutPayment> OrderOutPayment { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
