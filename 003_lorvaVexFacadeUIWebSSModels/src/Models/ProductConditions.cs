/*
 * Describes a named condition that products can reference. The Product collection is the other
 * side of Product.ProductConditions.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ProductConditions : IAuditable
    {
        public ProductConditions()
        {
            // An empty set lets products be attached before the condition is saved.
            this.Product = new HashSet<Product>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// Name is limited to 30 characters but, unlike Prefix.Name, is not required, so it may be
        /// null.
        /// </summary>
        [StringLength(30)]
        public string Name { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        public bool Enable { get; set; }

        //Collection Table
        public virtual ICollection<Product> Product { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
