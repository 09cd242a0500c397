// Stand-in for DataTables.AspNet.Core and DataTables.AspNet.Mvc5 (not served here): the server-side
// request of the DataTables grid (draw, start, length, search[value], columns[i][data|name],
// order[i][column|dir]), its model binder, and the JSON response.
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DataTables.AspNet.Core
{
    public enum SortDirection { Ascending, Descending }

    /// <summary>
    /// ISearch here has only Value; the library's also exposes IsRegex, and search[regex] is never
    /// read.
    /// </summary>
    public interface ISearch
    {
        string Value { get; }
    }

    public interface ISort
    {
        int Order { get; }
        SortDirection Direction { get; }
    }

    public interface IColumn
    {
        string Field { get; }
        string Name { get; }
        ISort Sort { get; }
    }

    public interface IDataTablesRequest
    {
        int Draw { get; }
        int Start { get; }
        int Length { get; }
        ISearch Search { get; }
        IEnumerable<IColumn> Columns { get; }
    }
}

namespace DataTables.AspNet.Mvc5
{
    using DataTables.AspNet.Core;

    public class Search : ISearch
    {
        public string Value { get; set; }
    }

    public class Sort : ISort
    {
        public int Order { get; set; }
        public SortDirection Direction { get; set; }
    }

    public class Column : IColumn
    {
        public string Field { get; set; }
        public string Name { get; set; }
        public ISort Sort { get; set; }
    }

    public class DataTablesRequest : IDataTablesRequest
    {
        public int Draw { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public ISearch Search { get; set; }
        public IEnumerable<IColumn> Columns { get; set; }
    }

    /// <summary>
    /// Reads the request from the form or the query string.
    /// </summary>
    public class DataTablesModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var values = bindingContext.ValueProvider;
            string Read(string key) => values.GetValue(key)?.AttemptedValue;
            int Number(string key, int fallback) => int.TryParse(Read(key), out var n) ? n : fallback;

            var columns = new List<Column>();
            // This stub reads only data and name per column; the library binder also reads
            // searchable, orderable and each column's search value.
            for (var i = 0; Read($"columns[{i}][data]") != null || Read($"columns[{i}][name]") != null; i++)
                columns.Add(new Column { Field = Read($"columns[{i}][data]"), Name = Read($"columns[{i}][name]") });
            for (var i = 0; Read($"order[{i}][column]") != null; i++)
            {
                var index = Number($"order[{i}][column]", -1);
                if (index < 0 || index >= columns.Count) continue;
                var descending = string.Equals(Read($"order[{i}][dir]"), "desc", System.StringComparison.OrdinalIgnoreCase);
                columns[index].Sort = new Sort { Order = i, Direction = descending ? SortDirection.Descending : SortDirection.Ascending };
            }
            return new DataTablesRequest
            {
                Draw = Number("draw", 0),
                Start = Number("start", 0),
                Length = Number("length", 10),
                Search = new Search { Value = Read("search[value]") ?? "" },
                Columns = columns
            };
        }
    }

    public static class Configuration
    {
        /// <summary>
        /// Registers the binder for IDataTablesRequest action parameters.
        /// </summary>
        public static void RegisterDataTables()
        {
            ModelBinders.Binders[typeof(IDataTablesRequest)] = new DataTablesModelBinder();
        }
    }

    public class DataTablesResponse
    {
        public int Draw { get; private set; }
        public int TotalRecords { get; private set; }
        public int TotalRecordsFiltered { get; private set; }
        public object Data { get; private set; }

        /// <summary>
        /// Null when there is no request or its draw counter is below 1, as DataTables never sends that.
        /// </summary>
        public static DataTablesResponse Create(IDataTablesRequest request, int totalRecords, int totalRecordsFiltered, object data)
        {
            if (request == null || request.Draw < 1) return null;
            return new DataTablesResponse { Draw = request.Draw, TotalRecords = totalRecords, TotalRecordsFiltered = totalRecordsFiltered, Data = data };
        }

        public override string ToString()
        {
            var settings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.SerializeObject(new { draw = Draw, recordsTotal = TotalRecords, recordsFiltered = TotalRecordsFiltered, data = Data }, settings);
        }
    }

    public class DataTablesJsonResult : JsonResult
    {
        public DataTablesJsonResult(DataTablesResponse response, JsonRequestBehavior behavior)
        {
            Data = response;
            JsonRequestBehavior = behavior;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            if (JsonRequestBehavior == JsonRequestBehavior.DenyGet && context.HttpContext.Request.HttpMethod == "GET")
                throw new System.InvalidOperationException("This request has been blocked because sensitive information could be disclosed to third party web sites when this is used in a GET request.");
            context.HttpContext.Response.ContentType = "application/json";
            context.HttpContext.Response.Write(Data == null ? "null" : Data.ToString());
        }
    }
}
