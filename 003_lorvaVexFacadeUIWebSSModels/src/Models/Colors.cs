/*
 * Defines a named color with its hex code, style class name and label text, used by the order
 * statuses listed in OrderStatus; audit data comes through IAuditable.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{    
    public partial class Colors : IAuditable
    {
        
        public Colors()
        {
            this.OrderStatus = new HashSet<OrderStatus>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        [Required]
        [StringLength(30)]
        public string Name { get; set; }

        /// <summary>
        /// Holds at most 7 characters, which is room for a '#' and six hex digits such as #FF8800.
        /// </summary>
        [Required]
        [StringLength(7)]
        public string HexCode { get; set; }

        /// <summary>
        /// ClassName and LabelName must both be non-blank text, of at most 10 and 20 characters.
        /// </summary>
        [Required]
        [StringLength(10)]
        public string ClassName { get; set; }

        [Required]
        [StringLength(20)]
        public string LabelName { get; set; }

        public  ICollection<OrderStatus> OrderStatus { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
