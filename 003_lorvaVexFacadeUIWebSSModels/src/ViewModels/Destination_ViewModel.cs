/*
 * Holds destination fields with no Display captions, so labels fall back to property names. Name
 * is required, Description is capped at 300, and Enable is unconstrained.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Models.ViewModels
{
    public class Destination_ViewModel
    {
        public int Destination_Id { get; set; }
        [Required]
        public string Name { get; set; }
        [StringLength(300)]
        public string Description { get; set; }
        public Nullable<System.DateTime> Register { get; set; }
        public Nullable<System.DateTime> LastUpdate { get; set; }
        public bool Enable { get; set; }
    }
}
