/*
 * Marks entities that carry the shared SystemFields audit columns.
 */
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.Auditable
{
    public interface IAuditable
    {
        SystemFields SystemFields { get; set; }
    }
}
