/*
 * Row for a warehouse list: the warehouse's own fields plus TotalProducts, a count that the class
 * stores but does not work out.
 */
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class WarehouseIndex_ViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enable { get; set; }
        public int TotalProducts { get; set; }
    }
}
