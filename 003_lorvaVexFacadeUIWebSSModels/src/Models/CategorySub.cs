/*
 * Sub-category under one Category. It reaches products through CategorySubProduct rows rather than
 * a direct product list, and unlike Category it puts no length or required rules on its Name.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class CategorySub : IAuditable
    {
        /// <summary>
        /// The link collection starts empty, so a new sub-category can take CategorySubProduct rows
        /// straight away.
        /// </summary>
        public CategorySub()
        {
            this.CategorySubProduct = new HashSet<CategorySubProduct>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enable { get; set; }
        public virtual Category Category { get; set; }
        public virtual ICollection<CategorySubProduct> CategorySubProduct { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
