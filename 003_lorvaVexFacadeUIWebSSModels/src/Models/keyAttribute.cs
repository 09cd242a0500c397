/*
 * An internal attribute with no members; applying it only marks its target.
 */
using System;

namespace lorvaVex.Facade.UI.Web.SS.Models.Models
{
    class keyAttribute : System.Attribute
    {
        public keyAttribute()
        {
            
        }
    }
}
