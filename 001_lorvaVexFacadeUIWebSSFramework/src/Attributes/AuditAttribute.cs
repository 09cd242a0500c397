/*
 * Writes one audit row for each MVC action it decorates, before that action runs. The row holds
 * the user name, client address, raw URL and local server time, and is saved immediately in
 * OnActionExecuting before control passes to the base filter.
 */
using lorvaVex.Facade.UI.Web.SS.Models.Auditable;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using System;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.Framework.Attributes
{
    public class AuditAttribute : ActionFilterAttribute, IDisposable
    {
        private readonly ServerDbContext _context;

        public AuditAttribute()
        {
            _context = new ServerDbContext();
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var actionParameters = filterContext.HttpContext.Request;

            // Unauthenticated requests and authenticated ones without a named identity are both
            // logged as "Anonymous"; the X-Forwarded-For header is stored as sent when present,
            // otherwise the connecting address.
            var audit = new AuditRecords()
            {
                AuditID = Guid.NewGuid(),
                UserName = actionParameters.IsAuthenticated
                    ? !string.IsNullOrEmpty(filterContext.HttpContext.User?.Identity?.Name)
                        ? filterContext.HttpContext.User.Identity.Name
                        : "Anonymous"
                    : "Anonymous",
                IPAddress = actionParameters.ServerVariables["HTTP_X_FORWARDED_FOR"] ?? actionParameters.UserHostAddress,
                AreaAccessed = actionParameters.RawUrl,
                Timestamp = DateTime.Now
            };

            // MVC caches filter attributes and shares them between requests, so each record is saved
            // through a context of its own.
            using (var context = new ServerDbContext())
            {
                context.AuditRecords.Add(audit);
                // An exception from this save stops the request before the action executes.
                context.SaveChanges();
            }

            base.OnActionExecuting(filterContext);
        }

        #region IDisposable

        private bool dispose = false;

        ~AuditAttribute()
        {
            Dispose(false);
        }

        /// <summary>
        /// The flag makes repeated calls do nothing; the held context is disposed only on the
        /// explicit Dispose path, never from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                }

                dispose = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
