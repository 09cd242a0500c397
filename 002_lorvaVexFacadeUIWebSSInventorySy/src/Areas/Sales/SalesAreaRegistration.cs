using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.Sales
{
    /// <summary>
    /// Registers the "Sales" area so its controllers are reached under the "Sales/" URL prefix.
    /// </summary>
    public class SalesAreaRegistration : AreaRegistration
    {
        public override string AreaName => "Sales";

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Sales_default",
                "Sales/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
