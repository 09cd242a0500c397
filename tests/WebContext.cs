using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using Microsoft.Owin.Security;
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
        private static readonly TestSession _session = new TestSession();

        public WebContext(IPrincipal user = null, string method = "GET")
        {
            User = user ?? new GenericPrincipal(new GenericIdentity(""), new string[0]);
            _request = new TestRequest(method);
        }

        public override IDictionary Items => _items;
        public override HttpRequestBase Request => _request;
        public override HttpResponseBase Response => _response;
        public override IPrincipal User { get; set; }
        public override HttpSessionStateBase Session => _session;

        /// <summary>
        /// A request of the signed-in user with the given roles (the first user of the schema script).
        /// </summary>
        public static WebContext SignedIn(string method = "GET", params string[] roles)
        {
            var identity = new ClaimsIdentity(CookieAuthentication.AuthenticationType);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, "a0000000-0000-0000-0000-000000000001"));
            identity.AddClaim(new Claim(ClaimTypes.Name, "admin"));
            foreach (var role in roles) identity.AddClaim(new Claim(ClaimTypes.Role, role));
            return new WebContext(new ClaimsPrincipal(identity), method);
        }

        /// <summary>
        /// Validates a posted view model as MVC's model binding does, into the controller's ModelState.
        /// </summary>
        public static T Posted<T>(Controller controller, T model)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(model, new ValidationContext(model), results, true);
            foreach (var result in results)
                foreach (var member in result.MemberNames.DefaultIfEmpty(""))
                    controller.ModelState.AddModelError(member, result.ErrorMessage);
            return model;
        }

        /// <summary>
        /// A property of an action's JSON answer (an anonymous object), or of a DataTables answer.
        /// </summary>
        public static object Json(ActionResult result, string name)
        {
            var data = ((JsonResult)result).Data;
            return data.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(data);
        }

        /// <summary>
        /// A DataTables request for the first page, with a search text and optional sort columns.
        /// </summary>
        public static IDataTablesRequest Grid(string search = "", params (string field, bool descending)[] sorts)
        {
            return new DataTablesRequest
            {
                Draw = 1, Start = 0, Length = 50, Search = new Search { Value = search },
                Columns = sorts.Select((s, i) => new Column { Field = s.field, Sort = new Sort { Order = i, Direction = s.descending ? SortDirection.Descending : SortDirection.Ascending } }).ToList()
            };
        }

        /// <summary>
        /// The rows of a DataTables answer.
        /// </summary>
        public static List<T> Rows<T>(ActionResult result)
        {
            return ((IEnumerable<T>)((DataTablesResponse)((JsonResult)result).Data).Data).ToList();
        }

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

        /// <summary>
        /// One session for every request of a test run, as one browser keeps it.
        /// </summary>
        private class TestSession : HttpSessionStateBase
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            public override object this[string name]
            {
                get => _values.TryGetValue(name, out var value) ? value : null;
                set => _values[name] = value;
            }
        }

        private class TestResponse : HttpResponseBase
        {
            private readonly HttpCookieCollection _cookies = new HttpCookieCollection();
            public override HttpCookieCollection Cookies => _cookies;
            public override string ApplyAppPathModifier(string virtualPath) => virtualPath;
            public override int StatusCode { get; set; } = 200;
        }
    }
}
