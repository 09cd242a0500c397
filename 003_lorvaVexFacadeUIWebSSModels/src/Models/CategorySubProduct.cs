/*
 * Join row that ties one CategorySub to one Product, so each side can relate to many of the other.
 * It holds nothing beyond the two references, its generated Id and SystemFields.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class CategorySubProduct : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public virtual CategorySub CategorySub { get; set; }
        public virtual Product Product { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
