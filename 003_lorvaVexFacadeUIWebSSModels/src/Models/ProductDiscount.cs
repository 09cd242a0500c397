/*
 * Named discount kind with the shared lookup shape: a required Name of up to 100 characters, an
 * optional Description of up to 300 and an Enable flag. ProductTypeDiscount rows apply it to a
 * product with an integer Value.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class ProductDiscount : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        [Required]
        [StringLength(100)]
        public string Name { get; set; }
        [StringLength(300)]
        public string Description { get; set; }
        [Required]
        public bool Enable { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
