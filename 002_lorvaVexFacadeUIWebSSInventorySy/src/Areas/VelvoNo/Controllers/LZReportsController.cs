/*
 * Serves report data for products, entry orders and shipping orders. It returns paged JSON for
 * DataTables grids and full lists for printable views. Each data action loads the whole list from
 * its framework object and can narrow it to an inclusive date range. It then keeps rows whose
 * fields contain the search text and, for grids, sorts and pages them through SortDataTable.
 * Product reports go through DataFilter for the date range and a status filter picked by filterBy.
 * The print actions apply the same kind of filters from plain query parameters but skip sorting
 * and paging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;


namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Areas.VelvoNo.Controllers
{
    /// <summary>
    /// The attribute on the class covers every action here, including those without their own
    /// ActionAuthorize.
    /// </summary>
    [ActionAuthorize]
    public class LZReportsController : Controller
    {
        #region Constructor

        /// <summary>
        /// Helpers are created per controller instance in the constructor and never swapped, so
        /// each request works with its own set.
        /// </summary>
        private readonly SortDataTable _sortDataTable;
        private readonly Products_Framework _productsFramework;
        private readonly LZEntryOrder_Framework _entryOrderFramework;
        private readonly LZShippingOrder_Framework _shippingOrderFramework;

        public LZReportsController()
        {
            _sortDataTable = new SortDataTable();
            _productsFramework = new Products_Framework();
            _entryOrderFramework = new LZEntryOrder_Framework();
            _shippingOrderFramework = new LZShippingOrder_Framework();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Answers a DataTables grid request for products: the date and status filters, then a
        /// search on the grid's search box, then sort, then page.
        /// </summary>
        [ActionAuthorize]
        public async Task<JsonResult> GetListProducts(IDataTablesRequest request, int filterBy, string startDate,
            string endDate)
        {
            var data = await  _productsFramework.GetListForDataTableVelvoNo();
            // DataFilter applies the date range and the status choice before the text search, so
            // the search only sees rows already inside the range.
            var dataFilter = DataFilter(data, request.Search.Value,  filterBy, startDate, endDate);
            // Each field is lower-cased, with null strings turned into empty ones, so a search for
            // "abc" matches "ABC" and rows with missing values are just not matched rather than
            // failing. An empty search value is contained in every string, so it keeps all rows.
            var filteredData = dataFilter
                .Where(_item => _item.Date.ToString().ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.ModelNumber ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Location ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Serial ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Meter ?? "").ToString().Contains(request.Search.Value.ToLower()) ||
                                (_item.ProductConditions ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            // Sorting follows the column and direction chosen in the grid request and runs on the
            // search result, before paging.
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            // Start and Length come from the grid. For example, Start 20 and Length 10 give the
            // 21st to 30th sorted rows.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            // The total count is taken from the unfiltered list and the filtered count from the
            // searched list, so the grid can show "filtered from" totals. Both counts enumerate
            // their sequences again.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Its numeric values are compared against the filterBy argument in DataFilter.
        /// </summary>
        private enum ProductStatus
        {
            Sold = 1,
            Transfer = 2,
            InStock = 3
        }

        private enum StatusOrder
        {
            Pending = 1,
            Shipped = 2,
            Canceled = 3,
            Expired = 4,
            Confirmed = 5
        }

        /// <summary>
        /// Same grid flow as products, but for entry orders, with the date range applied inline on
        /// DateAdded instead of through DataFilter.
        /// </summary>
        public async Task<ActionResult> GetListEntryOrders(IDataTablesRequest request, string  startDate, string endDate )
        {
            var data = await _entryOrderFramework.ListOrdersForDataTable();
            var dataFilterDates = data;
            // The range is applied only when both dates are non-empty. With one or both empty,
            // every order stays in.
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);
                // Only the date parts are compared, so the range is inclusive of whole days. An
                // order added late on the end day still passes.
                dataFilterDates = dataFilterDates.Where(x =>
                    x.DateAdded.Date >= newStartDate.Date && x.DateAdded.Date <= newEndDate.Date);
            }
            // Order_Id is matched against the search text as typed, while the text fields are
            // matched lower-cased.
            var filteredData = dataFilterDates
                .Where(_item => _item.Order_Id.ToString().Contains(request.Search.Value) ||
                                (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.ReferenceNumber ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                _item.PurchasePrice.ToString().Contains(request.Search.Value.ToLower()) ||
                                _item.Qty.ToString().Contains(request.Search.Value.ToLower()) ||
                                (_item.Serial ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                _item.Total.ToString().Contains(request.Search.Value.ToLower()) ||
                                (_item.Employee_Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Supplier_Name ?? "").ToLower().Contains(request.Search.Value.ToLower()));
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Shipping-order counterpart of the entry-order grid. It also searches the Deliver value
        /// and has no Item field.
        /// </summary>
        public async Task<ActionResult> GetListShippingOrders(IDataTablesRequest request, string  startDate, string endDate )
        {
            var data = await _shippingOrderFramework.ListOrdersForDataTable();
            var dataFilterDates = data;
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);
                dataFilterDates = dataFilterDates.Where(x =>
                    x.DateAdded.Date >= newStartDate.Date && x.DateAdded.Date <= newEndDate.Date);
            }
            var filteredData = dataFilterDates
                .Where(_item => _item.Order_Id.ToString().Contains(  request.Search.Value) ||
                                (_item.Employee_Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Supplier_Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Serial ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                (_item.ReferenceNumber ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                                _item.Deliver.ToString().Contains(request.Search.Value.ToLower()) ||
                                _item.Qty.ToString().Contains(request.Search.Value.ToLower()) ||
                                _item.PurchasePrice.ToString().Contains(request.Search.Value.ToLower()) ||
                                _item.Total.ToString().Contains(request.Search.Value.ToLower()) );
             
            var dataResults = await _sortDataTable.SortDataByColumn(filteredData, request);
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Reports()
        {
            return View();
        }

        /// <summary>
        /// Returns only the partial view for the entry-order report, to be placed inside a page
        /// that already exists.
        /// </summary>
        public ActionResult EntryOrderReport()
        {
            return PartialView("_EntryOrderReport");
        }

        public ActionResult ShippingOrderReport()
        {
            return PartialView("_ShippingOrderReport");
        }

        /// <summary>
        /// Printable product report. It takes the search text as a plain parameter instead of a
        /// grid request and returns every matching row, unsorted and unpaged.
        /// </summary>
        [ActionAuthorize]
        public async Task<ActionResult> PrintReport(string search, int filterBy,string startDate, string endDate)
        {
            var data =await _productsFramework.GetListForDataTableVelvoNo();
            var dataFilter = DataFilter(data, search,  filterBy, startDate, endDate);
            // Matches fewer fields than the grid version: location and sub-location are not
            // searched here.
            var filteredData = dataFilter
                .Where(_item => _item.Date.ToString().ToLower().Contains(search.ToLower()) ||
                                (_item.ModelNumber ?? "").ToLower().Contains(search.ToLower()) ||
                                (_item.Serial ?? "").ToLower().Contains(search.ToLower()) ||
                                (_item.Meter ?? "").ToString().Contains(search.ToLower()) ||
                                (_item.ProductConditions ?? "").ToLower().Contains(search.ToLower()));
            // The filter is a deferred query, so it runs when the view enumerates the model.
            return View("PrintReport", filteredData);
        }

        /// <summary>
        /// Printable entry-order report with the same date rule as the grid, searching the given
        /// text instead of the grid's search box.
        /// </summary>
        public async Task<ActionResult> PrintEntryCopiersReport(string  search, string startDate, string endDate)
        {
            var data = await _entryOrderFramework.ListOrdersForDataTable();
            var dataFilterDates = data;
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);
                dataFilterDates = dataFilterDates.Where(x =>
                    x.DateAdded.Date >= newStartDate.Date && x.DateAdded.Date <= newEndDate.Date);
            }
            // The search text is lower-cased before matching. Item and ReferenceNumber are
            // compared without lower-casing the stored value, so their upper-case letters will not
            // match.
            var filteredData = dataFilterDates
                .Where(_item =>   _item.Order_Id.ToString().Contains(search.ToLower()) ||
                                (_item.Item ?? "").Contains(search.ToLower().ToLower()) ||
                                (_item.Description ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                (_item.ReferenceNumber ?? "").Contains(search.ToLower().ToLower()) ||
                                _item.PurchasePrice.ToString().Contains(search.ToLower().ToLower()) ||
                                _item.Qty.ToString().Contains(search.ToLower().ToLower()) ||
                                (_item.Serial ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                _item.Total.ToString().Contains(search.ToLower().ToLower()) ||
                                (_item.Employee_Name ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                (_item.Supplier_Name ?? "").ToLower().Contains(search.ToLower().ToLower()));
            return View("PrintEntryCopierReport", filteredData);
        }

        /// <summary>
        /// Printable shipping-order report mirroring the grid's fields, without sorting or paging.
        /// </summary>
        public async Task<ActionResult> PrintShippingCopiersReport(string search, string startDate, string endDate)
        {
            var data = await _shippingOrderFramework.ListOrdersForDataTable();
            var dataFilterDates = data;
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);
                dataFilterDates = dataFilterDates.Where(x =>
                    x.DateAdded.Date >= newStartDate.Date && x.DateAdded.Date <= newEndDate.Date);
            }
            var filteredData = dataFilterDates
                .Where(_item => _item.Order_Id.ToString().Contains(search.ToLower()) ||
                                (_item.Employee_Name ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                (_item.Supplier_Name ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                (_item.Serial ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                (_item.Description ?? "").ToLower().Contains(search.ToLower().ToLower()) ||
                                (_item.ReferenceNumber ?? "").Contains(search.ToLower().ToLower()) ||
                                _item.Deliver.ToString().Contains(search.ToLower().ToLower()) ||
                                _item.Qty.ToString().Contains(search.ToLower().ToLower()) ||
                                _item.PurchasePrice.ToString().Contains(search.ToLower().ToLower()) ||
                                _item.Total.ToString().Contains(search.ToLower().ToLower()));
            return View("PrintShippingCopierReport", filteredData);
        }

        /// <summary>
        /// Shared by the product grid and print actions. The search argument is accepted but not
        /// used inside; callers apply their own text search afterwards.
        /// </summary>
        public IEnumerable<LZProductReport_ViewModel> 
            DataFilter(IEnumerable<LZProductReport_ViewModel> data, string search, int  filterBy, string startDate, string endDate)
        {
            IEnumerable<LZProductReport_ViewModel> inputData = null;

            // When both dates are given, rows are kept whose Date falls between them, with whole
            // days included at both ends. Otherwise the input passes through unchanged.
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);
                inputData = data.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }
            else
            {
                inputData = data;
            }


            // ProductStatus is compared as text against the rows. Any filterBy value without a
            // case here, such as 1 or 0, leaves the rows unfiltered by status.
            switch (filterBy)
            {
                 case (int) ProductStatus.Transfer:
                    inputData = inputData.Where(x => x.ProductStatus == "Transfer" || x.ProductStatus == "InStock");
                    break;
                case (int) ProductStatus.InStock:
                    inputData = inputData.Where(x => x.ProductStatus == "Sold");
                    break;
            }

            // Returns a lazy query over the input, so nothing is filtered until the caller
            // enumerates it.
            return inputData;
        }

        #endregion
    }
}
