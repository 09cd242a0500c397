/*
 * Defines a discount tier with an integer Discount value and an optional name, shared by the
 * customers in Cliente.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class CustomerDisc : IAuditable
    {        
        public CustomerDisc()
        {            
            this.Cliente = new HashSet<Cliente>();
        }
    
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// [Required] cannot fail on an int, so an unset Discount is kept as 0.
        /// </summary>
        [Required]
        public int Discount { get; set; }
                
        /// <summary>
        /// Name has no length cap and no [Required], so null passes validation.
        /// </summary>
        public string Name { get; set; }

        [Required]
        public bool Enable { get; set; }

        public virtual ICollection<Cliente> Cliente { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
