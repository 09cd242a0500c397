/*
 * Describes a named part that belongs to one Product through the Product reference, matching
 * Product.ProductPart on the other side.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ProductPart : IAuditable
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]
        public string Name { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        /// <summary>
        /// Register and LastUpdate are nullable and nothing here sets them, so they stay null until
        /// assigned.
        /// </summary>
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }

        //Navigation
        public virtual Product Product { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
