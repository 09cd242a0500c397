using System.Threading;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem
{
    /// <summary>
    /// Mono's System.Web has no ASP.NET synchronization context, so after an await the rest of an
    /// action runs without HttpContext.Current and views are not found. This context runs each
    /// continuation with the request's HttpContext and user, one after another as the request's code
    /// awaits them. Mono keeps HttpContext.Current in the thread's call context, which a continuation
    /// run under a captured execution context does not see, so the request's code runs with the flow
    /// of the execution context suppressed and its continuations come back through this context.
    /// </summary>
    public class RequestSynchronizationContext : SynchronizationContext
    {
        private readonly HttpContext _context;

        public RequestSynchronizationContext(HttpContext context)
        {
            _context = context;
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            ThreadPool.QueueUserWorkItem(_ => Send(callback, state));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            var previous = Current;
            HttpContext.Current = _context;
            Thread.CurrentPrincipal = _context.User;
            SetSynchronizationContext(this);
            var flow = ExecutionContext.IsFlowSuppressed() ? (AsyncFlowControl?)null : ExecutionContext.SuppressFlow();
            try
            {
                lock (_context)
                    callback(state);
            }
            finally
            {
                flow?.Undo();
                SetSynchronizationContext(previous);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Called as a request starts: its code and continuations run through this context.
        /// </summary>
        public static void Begin(HttpContext context)
        {
            SetSynchronizationContext(new RequestSynchronizationContext(context));
            if (!ExecutionContext.IsFlowSuppressed()) ExecutionContext.SuppressFlow();
        }
    }
}
