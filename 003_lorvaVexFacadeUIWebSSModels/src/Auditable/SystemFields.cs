using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorvaVex.Facade.UI.Web.SS.Models.Auditable
{
    /// <summary>
    /// Audit columns shared by every IAuditable entity; ServerDbContext fills them on each save.
    /// </summary>
    [ComplexType]
    public class SystemFields
    {
        public DateTime? CreationDate { get; set; }
        public string CreationUser { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationUser { get; set; }
    }
}
