/*
 * Cost record with a decimal Valor, an integer ClassCosto and a TypeEgreso reference. Unlike most
 * entities here, it does not implement IAuditable and keeps its own nullable CreationDate instead.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public class Costos
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Valor is a decimal, while the order totals in the other classes use double.
        /// </summary>
        public decimal Valor { get; set; }
        public int ClassCosto { get; set; }
        public DateTime? CreationDate { get; set; }
        public virtual TypeEgreso TypeEgreso { get; set; }
    }
}
