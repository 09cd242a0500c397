using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    /// <summary>
    /// Puesto que necesito insertar manualmente los datos recolectados de la tabla DataTable de jquery, 
    /// debo crear una instancia local a esos valores en donde serán modificados y guardados en una coleccion de lista
    /// para luego ser procesados en la info del formulario.
    /// </summary>
    public class BindTableForShippingOrder
    {
        public int Id { get; set; }
        public int Product_Id { get; set; }
        /// <summary>
        /// No range rule, so zero or negative quantities reach the server unchanged.
        /// </summary>
        public int Qty { get; set; }
        public int BoxConditions_Id { get; set; }
        public string Notes { get; set; }
    }
}
