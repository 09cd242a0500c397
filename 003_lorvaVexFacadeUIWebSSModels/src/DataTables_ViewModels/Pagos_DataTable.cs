using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a payment against an order, with its date, amounts, reference, payment
    /// type and the people involved, under Spanish field names.
    /// </summary>
    public class Pagos_DataTable
    {
        public int Order { get; set; }
        public double Cantidad { get; set; }
        public DateTime Date { get; set; }
        public string Descripcion { get; set; }
        public string Empleado { get; set; }
        public double Monto { get; set; }
        public string Referencia { get; set; }
        public string TipoPago { get; set; }
        public string Vendedor { get; set; }
    }
}
