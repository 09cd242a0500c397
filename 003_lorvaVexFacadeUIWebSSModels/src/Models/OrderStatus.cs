/*
 * Lookup row for an order's status, with a name, a description, a Status string and a Colors link.
 * enumOrderStatus compares its Id values, for example 3 for Cancelado and 11 for Cerrado.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class OrderStatus : IAuditable
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public virtual Colors Colors { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
