/*
 * Validates a password change form. All three fields are required and rendered as password inputs.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ChangePassword_ViewModel
    {
        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Contraseña anterior:")]
        public string OldPassword { get; set; }

        /// <summary>
        /// Length must fall between 6 and 100 inclusive, so a 5-character entry fails and a
        /// 6-character one passes.
        /// </summary>
        [Required]
        [StringLength(100, MinimumLength = 6)]
        [DataType(DataType.Password)]
        [Display(Name = "Nueva contraseña:")]
        public string NewPassword { get; set; }

        /// <summary>
        /// Compare fails unless this value equals NewPassword exactly.
        /// </summary>
        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Confirmar contraseña:")]
        [Compare("NewPassword")]
        public string ConfirmPassword { get; set; }
    }
}
