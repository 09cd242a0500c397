/*
 * Holds a user's picture string, name and role names. RoleUser stays null until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class DataUser_ViewModel
    {
        public string ProfilePic { get; set; }
        public string NameUser { get; set; }
        public List<string> RoleUser { get; set; }
    }
}
