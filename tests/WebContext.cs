using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    /// <summary>
    /// A request to a controller outside a web server: form and query values, cookies in and out,
    /// the signed-in principal and the per-request items.
    /// </summary>
    public class WebContext : HttpContextBase
    {
        private readonly IDictionary _items = new Dictionary<object, object>();
        private readonly TestRequest _request;
        private readonly TestResponse _response = new TestResponse();

        public WebContext(IPrincipal user = null, string method = "GET")
        {
            User = user ?? new GenericPrincipal(new GenericIdentity(""), new string[0]);
            _request = new TestRequest(method);
        }

        public override IDictionary Items => _items;
        public override HttpRequestBase Request => _request;
        public override HttpResponseBase Response => _response;
        public override IPrincipal User { get; set; }

        /// <summary>
        /// Gives the controller this request, as MVC does before it runs an action.
        /// </summary>
        public T Run<T>(T controller) where T : Controller
        {
            var route = new RouteData();
            route.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            controller.ControllerContext = new ControllerContext(this, route, controller);
            controller.Url = new UrlHelper(new RequestContext(this, route), new RouteCollection());
            return controller;
        }

        private class TestRequest : HttpRequestBase
        {
            private readonly string _method;
            private readonly HttpCookieCollection _cookies = new HttpCookieCollection();
            public TestRequest(string method) { _method = method; }
            public override string HttpMethod => _method;
            public override HttpCookieCollection Cookies => _cookies;
            public override NameValueCollection Headers { get; } = new NameValueCollection();
            public override NameValueCollection Form { get; } = new NameValueCollection();
            public override NameValueCollection QueryString { get; } = new NameValueCollection();
            public override string ApplicationPath => "/";
            public override string AppRelativeCurrentExecutionFilePath => "~/";
            public override string PathInfo => "";
        }

        private class TestResponse : HttpResponseBase
        {
            private readonly HttpCookieCollection _cookies = new HttpCookieCollection();
            public override HttpCookieCollection Cookies => _cookies;
            public override string ApplyAppPathModifier(string virtualPath) => virtualPath;
        }
    }
}
