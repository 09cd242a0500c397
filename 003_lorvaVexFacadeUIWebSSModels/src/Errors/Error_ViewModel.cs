/*
 * Carries only the numeric status code for an error page.
 */
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.Errors
{
    public class Error_ViewModel
    {
        public int StatusCode { get; set; }
    }
}
