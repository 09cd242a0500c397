/*
 * Defines a named grouping that products point to, with an Enable flag. The Product collection is
 * the other side of Product.Prefix.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class Prefix : IAuditable
    {
        public Prefix()
        {
            // An empty set lets products be added to a new prefix before it is saved or loaded.
            this.Product = new HashSet<Product>();
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]
        public string Name { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        [Required]
        public bool Enable { get; set; }

        //Collection Table
        public virtual ICollection<Product> Product { get; set; }

        public SystemFields SystemFields { get; set; }
    }
}
