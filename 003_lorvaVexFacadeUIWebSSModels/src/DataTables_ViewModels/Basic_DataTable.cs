using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    /// <summary>
    /// A DataTables row for a simple named record: its id, name, description, creation and
    /// last-update times, and whether it is enabled.
    /// </summary>
    public class Basic_DataTable
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime? Register { get; set; }
        public DateTime? LastUpdate { get; set; }
        public bool Enable { get; set; }
    }
}
