/*
 * Describes a named adjustment category that can be switched on or off. Inbound, outbound and
 * consignment orders point back to it, and its audit data is carried in SystemFields through
 * IAuditable.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class AdjustmentTypes : IAuditable
    {       
        /// <summary>
        /// Starts OrderIn and OrderOut as empty sets, so a new instance can have orders added
        /// without a null check.
        /// </summary>
        public AdjustmentTypes()
        {            
            this.OrderIn = new HashSet<OrderIn>();
            this.OrderOut = new HashSet<OrderOut>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(100)]        
        public string Name { get; set; }

        [StringLength(300)]
        public string Description { get; set; }

        /// <summary>
        /// A bool is never null, so [Required] here also accepts an unset false.
        /// </summary>
        [Required]
        public bool Enable { get; set; }

        
        public virtual ICollection<OrderConsignacion> OrderConsignacion { get; set; }
        public virtual ICollection<OrderIn> OrderIn { get; set; }
        public virtual ICollection<OrderOut> OrderOut { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
