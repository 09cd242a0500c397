/*
 * Flat row for a supplier table: contact fields, notes and the Enable flag, with no navigation
 * properties, so a query can fill it directly.
 */
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels
{
    public class Supplier_DataTable
    {
        public int Id { get; set; }
        public string Company { get; set; }
        public string ContactName { get; set; }
        public string BusinessPhone { get; set; }
        public string FaxNumber { get; set; }
        public string Notes { get; set; }
        public bool Enable { get; set; }
        public string Email { get; set; }
    }
}
