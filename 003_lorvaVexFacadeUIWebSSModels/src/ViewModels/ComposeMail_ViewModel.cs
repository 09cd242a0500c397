/*
 * Gathers a mail to send. To, Subject and Body are required, CC and CCO are optional, and a file
 * can be attached.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ComposeMail_ViewModel
    {
        [Required]
        [Display(Name = "Para: ")]
        public string To { get; set; }

        [Display(Name = "CC: ")]
        public string CC { get; set; }

        [Display(Name = "CCO: ")]
        public string CCO { get; set; }

        [Required]
        [Display(Name = "Título: ")]
        public string Subject { get; set; }

        /// <summary>
        /// AllowHtml lets Body carry HTML markup past MVC request validation.
        /// </summary>
        [Required]
        [AllowHtml]
        [DataType(DataType.MultilineText)]
        [Display(Name = "Cuerpo: ")]
        public string Body { get; set; }

        /// <summary>
        /// Bound from a file input, which needs a multipart form post.
        /// </summary>
        [Display(Name = "Archivo adjunto: ")]
        public HttpPostedFileBase AttachedFile { get; set; }
    }
}
