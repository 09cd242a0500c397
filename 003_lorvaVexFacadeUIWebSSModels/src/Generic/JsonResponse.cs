/*
 * Result shape for JSON replies: a success flag, a message and, optionally, the caught exception.
 */
using System;
using System.Collections.Generic;

namespace lorvaVex.Facade.UI.Web.SS.Models.Generic
{
    public class JsonResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
}
