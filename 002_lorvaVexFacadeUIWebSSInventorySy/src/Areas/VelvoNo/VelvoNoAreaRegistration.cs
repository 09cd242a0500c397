using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo
{
    /// <summary>
    /// Registers the "VelvoNo" area so its controllers are reached under the "VelvoNo/" URL
    /// prefix.
    /// </summary>
    public class VelvoNoAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "VelvoNo";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // No controller default is given, so a URL must name the controller; the action falls
            // back to Index.
            context.MapRoute(
                "VelvoNo_default",
                "VelvoNo/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
