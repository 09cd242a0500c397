/*
 * Stores one image URL with an optional description, tied to a single Product, with audit data
 * carried in SystemFields via IAuditable.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    public partial class ImagePart : IAuditable
    {
                
        public ImagePart()
        {            
            
        }  

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// UrlImage has no length limit and no [Required]; ImageUrl is only a data-type hint.
        /// </summary>
        [DataType(DataType.ImageUrl)]
        public string UrlImage { get; set; }

        [StringLength(300)]
        public string Descripcion { get; set; }


        public virtual Product Product { get; set; }
        public SystemFields SystemFields { get; set; }
    }
}
