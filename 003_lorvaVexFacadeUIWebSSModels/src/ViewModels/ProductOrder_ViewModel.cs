/*
 * Groups three order entities in one model. It also defines a flat row with seller, product, sent
 * and received amounts, status and date.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Models;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class ProductOrder_ViewModel
    { 
        public LZEntryOrder LZEntryOrder { get; set; }
        public LZShippingOrder LZShippingOrder { get; set; }
        public OrderTransfer OrderTransfer { get; set; }
    }

    public class ConsignacionInfo
    {
        public int Order_Id { get; set; }
        public string Vendedor { get; set; }
        public string Producto { get; set; }
        /// <summary>
        /// Sent and received amounts are kept apart, so a row can show, for example, 10 sent and 7
        /// received.
        /// </summary>
        public int qtyAmountSent { get; set; }
        public int qtyReceivedAmount { get; set; }
        public string OrderStatus { get; set; }
        public System.DateTime Fecha { get; set; }
    }
}
