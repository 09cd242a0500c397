/*
 * Represents one purchase order line. It ties a Product or ProductTemp, a ProductWarehouse, a
 * Supplier and a status to a requested quantity, a received quantity and a unit price. Receipts
 * logged against the line hang off PurchaseOrderReceipts. Total is derived from PurchasePrice and
 * ReceivedAmount on every read.
 */
using System;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class PurchaseOrderDetails : IAuditable
    {
        /// <summary>
        /// Both amounts start at 0, so a new line's Total is 0 until a received amount is set.
        /// </summary>
        public int RequestedAmount { get; set; } = 0;
        public int ReceivedAmount { get; set; } = 0;
        private decimal _purchasePrice;
        public PurchaseOrderDetails()
        {
            // An empty set lets receipts be added before the line is saved.
            this.PurchaseOrderReceipts = new HashSet<PurchaseOrderReceipts>();
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [StringLength(300)]
        public string Notes { get; set; }

        /// <summary>
        /// PurchasePrice is a pass-through to the _purchasePrice field. Under the default decimal(18,2)
        /// mapping, only two decimal places are stored.
        /// </summary>
        public decimal PurchasePrice
        {
            get
            {
                return _purchasePrice;
            }
            set
            {
                _purchasePrice = value;
            }
        }

        public decimal Discount { get; set; }

        /// <summary>
        /// Total has no setter and is recomputed on each read. For PurchasePrice 12.50 and
        /// ReceivedAmount 4 it returns 50.00; the int is widened to decimal before multiplying.
        /// </summary>
        public decimal Total
        {
            get
            {
                return PurchasePrice * ReceivedAmount;
            }
        }

        public bool IsVerified { get; set; }

        public bool IsNewProduct { get; set; }
        public bool ProductIsMatched { get; set; }

        //Principal
        public virtual Product Product { get; set; }

        //Nullable Principal
        public virtual ProductTemp ProductTemp { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual ProductWarehouse ProductWarehouse { get; set; }
        public virtual Supplier Supplier { get; set; }
        public virtual OrderType OrderType { get; set; }

        public virtual PurchaseOrder PurchaseOrder { get; set; }
        public virtual OrderDetailsStatus OrderDetailsStatus { get; set; }

        //Collection Table
        public virtual ICollection<PurchaseOrderReceipts> PurchaseOrderReceipts { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
