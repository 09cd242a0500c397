using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DataTables.AspNet.Core;

namespace lorvaVex.Facade.UI.Web.SS.Framework.Util
{
    /// <summary>
    /// Orders a filtered set by the sort columns of a DataTables request, before the caller pages it.
    /// </summary>
    public class SortDataTable
    {
        /// <summary>
        /// Columns are matched to properties by their data field (or name) without regard to case; a
        /// column that names no property, or a request with no sort, leaves the order unchanged.
        /// </summary>
        public async Task<IEnumerable<T>> SortDataByColumn<T>(IEnumerable<T> data, IDataTablesRequest request)
        {
            return await Task.Run(() =>
            {
                var sorts = (request?.Columns ?? Enumerable.Empty<IColumn>())
                    .Where(column => column.Sort != null)
                    .OrderBy(column => column.Sort.Order)
                    .Select(column => new { Property = FindProperty<T>(column.Field) ?? FindProperty<T>(column.Name), column.Sort.Direction })
                    .Where(sort => sort.Property != null)
                    .ToList();
                if (sorts.Count == 0) return data;

                IOrderedEnumerable<T> ordered = null;
                foreach (var sort in sorts)
                {
                    Func<T, object> key = item => sort.Property.GetValue(item);
                    var descending = sort.Direction == SortDirection.Descending;
                    ordered = ordered == null
                        ? (descending ? data.OrderByDescending(key) : data.OrderBy(key))
                        : (descending ? ordered.ThenByDescending(key) : ordered.ThenBy(key));
                }
                return ordered.ToList();
            });
        }

        private static PropertyInfo FindProperty<T>(string name)
        {
            return string.IsNullOrEmpty(name) ? null
                : typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }
    }
}
