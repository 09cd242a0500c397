namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    /// <summary>
    /// Ids of the OrderStatus rows that the code compares.
    /// </summary>
    public enum enumOrderStatus
    {
        Cancelado = 3,
        Cerrado = 11
    }

    /// <summary>
    /// Ids of the OrderDetailsStatus rows that the code compares.
    /// </summary>
    public enum enumOrderDetailsStatus
    {
        Confirmado = 2,
        Cancelado = 3,
        Inactivo = 4
    }

    /// <summary>
    /// Ids of the OrderType rows that the code compares.
    /// </summary>
    public enum enumOrderType
    {
        OrdenEntrada = 1
    }

    /// <summary>
    /// The same ids under the names that Products_Framework_Copy uses.
    /// </summary>
    public enum OrderDetailsStatus_Enum
    {
        OPEN = 3,
        DELETE = 4
    }

    public enum OrderStatus_Enum
    {
        CLOSE = 1,
        CLOSED = 5
    }

    public enum TypeOrder_Enum
    {
        In = 1,
        Out = 2
    }

    public enum Warehouse_Enum
    {
        VelvoNo = 2
    }
}
