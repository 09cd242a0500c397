using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a product variant: its id, name, SKU and attribute values as text.
    /// </summary>
    public class Basic_DataTable_Variant
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Sku { get; set; }
        public List<string> Att { get; set; }
    }
}
