/*
 * Serves the inventory system's report pages in three kinds of actions: view actions that render a
 * report screen and fill its drop-down lists, JSON actions that feed jQuery DataTables grids, and
 * print actions that render a whole filtered list. Every grid action takes the same path: it loads
 * all rows from a framework class, narrows them by optional date, product or customer filters,
 * keeps rows where any listed field contains the grid's search text, sorts through SortDataTable,
 * then cuts out the requested page and wraps it with total and filtered counts. Print actions
 * repeat the load and filters with a plain text argument but skip sorting and paging. Product
 * detail screens go through viewModelProducts, which maps a Product entity and its order lines by
 * comparing ids against the private enums.
 */
using DataTables.AspNet.Core;
using DataTables.AspNet.Mvc5;
using GS1Mx.Framework.Generic.Attributes;
using lorvaVex.Facade.UI.Web.SS.Framework;
using lorvaVex.Facade.UI.Web.SS.Framework.Util;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using lorvaVex.Models.Identity.DBContext;
using lorvaVex.Models.Identity.Identity;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace lorvaVex.Facade.UI.Web.SS.InventorySystem.Controllers
{
    /// <summary>
    /// The attribute on the class reaches every action, including those that do not repeat it on
    /// the method.
    /// </summary>
    [ActionAuthorize]
    public class ReportsController : Controller
    {
        private enum WarehouseName
        {
            Wauconda = 1,
            VelvoNo = 2,
            Otro = 3
        }

        /// <summary>
        /// Inventory reads these member names back with Enum.GetNames and passes each name to
        /// User.IsInRole, so a member's name must match the identity role name exactly. Renaming a
        /// member changes which role is checked, and its number is the value that reaches the view.
        /// </summary>
        private enum Role
        {
            Admin = 1,
            Warehouse = 2,
            Sales = 3,
            LZAdmin = 4,
            SuperAdmin = 5,
            Supplier = 6,
            PurchaseOrders = 7,
            ReturnOrders = 8
        }
        /// <summary>
        /// Order status ids as numbers; viewModelProducts keeps order lines whose parent order has
        /// the Pending or Confirmed id.
        /// </summary>
        private enum StatusOrder
        {
            Pending = 1,
            Shipped = 2,
            Canceled = 3,
            Expired = 4,
            Confirmed = 5
        }

        /// <summary>
        /// Order line type ids; viewModelProducts uses them to split a product's order lines into
        /// incoming and outgoing lists.
        /// </summary>
        private enum OrderDetailsType
        {
            OrderIn = 1,
            OrderOut = 2
        }

        /// <summary>
        /// Order line status ids. ProductsIn and ProductsOut keep only Pending and Accepted lines,
        /// while viewModelProducts drops Removed and Canceled lines.
        /// </summary>
        private enum StatusOrderDetails
        {
            Pending = 1,
            Accepted = 2,
            Canceled = 3,
            Removed = 4
        }

        /// <summary>
        /// The framework objects are created once per controller instance in the constructor, and
        /// each action of that instance reuses them.
        /// </summary>
        private Cliente_Framework _cliente;
        private Seller_Framework _seller;
        private Products_Framework _productsFramework;
        private OrderDetails_Framework _orderDetailsFramework;
        private readonly PurchaseOrder_Framework _purchaseOrderFramework;
        /// <summary>
        /// This field is filled only through the private setter of UserManager; while it is null
        /// the getter looks the manager up again on each read.
        /// </summary>
        private ApplicationUserManager _userManager;
        /// <summary>
        /// Sorting for every grid action is handed to this object together with the DataTables
        /// request.
        /// </summary>
        private SortDataTable _sortDataTable;

        /// <summary>
        /// Nothing is injected; each dependency is built with new, so replacing one for tests means
        /// changing this constructor.
        /// </summary>
        public ReportsController()
        {
            this._cliente = new Cliente_Framework();
            this._seller = new Seller_Framework();
            this._productsFramework = new Products_Framework();
            this._orderDetailsFramework = new OrderDetails_Framework();
            this._purchaseOrderFramework = new PurchaseOrder_Framework();
            this._sortDataTable = new SortDataTable();
        }

        public ApplicationUserManager UserManager
        {
            get
            {
                // Returns the stored manager when one was set. Otherwise it resolves the manager
                // from the current request's OWIN context, without storing it, so each read
                // repeats the lookup.
                return this._userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            private set
            {
                this._userManager = value;
            }
        }

        /// <summary>
        /// Overwrites the warehouse row's Qty with cantidad, so a value of 7 leaves Qty at 7
        /// whatever it held before. The row is then saved through the products framework's
        /// EditEntry.
        /// </summary>
        private async System.Threading.Tasks.Task EditQtyProductWarehouseAdd(ProductWarehouse editQTY, int cantidad)
        {
            editQTY.Qty = cantidad;
            await this._productsFramework.EditEntry(editQTY);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetReportInventory(IDataTablesRequest request)
        {
            // The whole inventory report is loaded, and search, sort and paging all run in memory
            // on it.
            var data = await this._productsFramework.GetReportInventory();

            // String.Contains is case-sensitive, so both sides are lowered; null text fields
            // become empty strings first. An empty search value is contained in every string, so
            // an empty search keeps all rows. AveragePrice is matched on its ToString text, so a
            // search of 5 also matches 15 or 0.5.
            var filteredData = data
                .Where(_item => (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Name ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.AveragePrice.ToString().Contains(request.Search.Value.ToLower()) ||
                (_item.Category ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            // The filtered sequence is still deferred, so sorting, the page cut and the filtered
            // count each re-run the Where clause over the loaded rows.
            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            // Start is the zero-based index of the first row and Length the page size; Start 20
            // with Length 10 returns rows 21 to 30 of the sorted result.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The second argument is the row count before searching and the third is the count
            // after searching, which DataTables shows as "filtered from" totals.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            // AllowGet lets this JSON be returned to a GET request, which MVC otherwise refuses
            // for JsonResult.
            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetListProducts(IDataTablesRequest request)
        {
            // Loads the full product list for the grid; the Low and high actions below take the
            // same shape with their own framework lists.
            var data = await this._productsFramework.GetListForDataTable();

            // Each listed field is a separate or-branch, so a row is kept when any one of them
            // contains the search text. Quantity is matched on its number text, so searching 12
            // keeps quantities 12, 112 and 120.
            var filteredData = data
                .Where(_item => (_item.Enable && (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower())) ||
                (_item.Codebar ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.AveragePrice.ToString().Contains(request.Search.Value.ToLower()) ||
                (_item.Warehouse ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.Quantity.ToString().ToLower().Contains(request.Search.Value.ToLower()));


            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            // Skip and Take run on the sorted sequence, so the page reflects the order chosen in
            // the grid.
            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The total passed here is the count of every loaded product, before any search.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);


            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetListProductsLow(IDataTablesRequest request)
        {
            // The list comes from GetListForDataTableLow; the search fields, sort and paging match
            // GetListProducts.
            var data = await this._productsFramework.GetListForDataTableLow();

            var filteredData = data
                .Where(_item => (_item.Enable && (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower())) ||
                (_item.Codebar ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.AveragePrice.ToString().Contains(request.Search.Value.ToLower()) ||
                (_item.Warehouse ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.Quantity.ToString().ToLower().Contains(request.Search.Value.ToLower()));


            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetListProductshigh(IDataTablesRequest request)
        {
            // The list comes from GetListForDataTablehigh; search, sort and paging follow the same
            // steps as the other product grids.
            var data = await this._productsFramework.GetListForDataTablehigh();

            var filteredData = data
                .Where(_item => (_item.Enable && (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower())) ||
                (_item.Codebar ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.AveragePrice.ToString().Contains(request.Search.Value.ToLower()) ||
                (_item.Warehouse ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                (_item.SubLocation ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                _item.Quantity.ToString().ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetListOrders(IDataTablesRequest request, string startDate, string endDate)
        {
            // All order rows are loaded first, and the date range and search are then applied in
            // memory.
            var data = await this._orderDetailsFramework.ListOrdersForDataTable();

            IEnumerable<Reports_ViewModel> dataFilterDates = data;
            // Si viene startDate y endDate
            if (startDate != "" && endDate != "")
            {
                // Convert.ToDateTime parses with the current culture, so the page must send dates
                // in a format that culture reads; text it cannot read throws a FormatException.
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                // Both ends compare dates only and are inclusive. With the same day as start and
                // end, every row added at any time on that day is kept, including one at 23:59.
                dataFilterDates = dataFilterDates.Where(x => x.DateAdded.Date >= newStartDate.Date && x.DateAdded.Date <= newEndDate.Date);
            }

            // Order_Id is matched on its digits without lowering, which is enough for a number;
            // the text fields are lowered on both sides.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Order_Id.ToString().Contains(request.Search.Value) ||
                    (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Serial ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.PONumber ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Supplier_Name ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The total is counted on data, before the date filter, so a date range lowers only
            // the filtered count.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetListOrdersConsignacion(IDataTablesRequest request, string startDate, string endDate, int? product=0, int? cliente_Id=0)
        {
            // Both string arguments are empty, so the framework receives no date limits and the
            // date range is applied below in memory.
            var data = await this._orderDetailsFramework.ReporteConsignacion("",""); 


            IEnumerable<OrderDetails_ViewModel> dataFilterDates = data;
            // Si viene startDate y endDate
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                // DateAdd is nullable. A null date makes both comparisons false, so rows without a
                // date drop out whenever a range is given.
                dataFilterDates = dataFilterDates.Where(x => x.DateAdd?.Date >= newStartDate.Date && x.DateAdd?.Date <= newEndDate.Date);
            }
            if (product != 0)
            {
                dataFilterDates = dataFilterDates.Where(x => x.Product_Id == product);
            }
            // A cliente_Id of 0, the default, leaves rows for every customer; any other id keeps
            // only that customer's rows.
            if (cliente_Id != 0)
            {
                dataFilterDates = dataFilterDates.Where(x => x.Client_Id == cliente_Id);
            }

            // The two amount fields are searched on their number text, so a search of 3 matches
            // amounts 3, 30 and 13.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.OrderConsignacion_Id.ToString().Contains(request.Search.Value) ||
                    (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.AmountSent.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ReceivedAmount.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()));
                    
            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The total counts all consignment rows, before the date, product, customer and search
            // filters.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The method carries no attribute of its own and relies on the one on the class.
        /// dateSearch selects a single day, not a range.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> GetListPurchaseOrder(IDataTablesRequest request, string dateSearch)
        {
            var data = await this._purchaseOrderFramework.ReportPurchaseOrderDataTables();
            IEnumerable<ReportPurchaseOrder_DataTable> dataFilterDates = data;

            // The check is IsNullOrEmpty here, so a missing dateSearch parameter and an empty one
            // both skip the date filter.
            if(!string.IsNullOrEmpty(dateSearch))
            {
                var estimatedDate = Convert.ToDateTime(dateSearch);

                // Only rows with an estimated date that falls on the chosen day are kept; rows
                // with no estimated date drop out whenever a date is given.
                dataFilterDates = dataFilterDates.Where(x => x.EstimatedDate.HasValue && x.EstimatedDate.Value.Date == estimatedDate.Date);
            }

            // Item, Employee, Supplier and StatusName are lowered directly, so the ?? fallback
            // after ToLower is never reached for them; the numeric fields are matched on their
            // text.
            var filteredData = dataFilterDates
                .Where(x =>
                    (x.OrderId.ToString() ?? "").Contains(request.Search.Value) ||
                    (x.Item.ToLower() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.Employee.ToLower() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.Supplier.ToLower() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.QtyRequested.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.QtyReceived.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.Balance.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.PurchasePrice.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.Total.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (x.StatusName.ToLower() ?? "").Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// productName, cliente_Id and seller_Id go straight to the framework query; only the dates
        /// and the search text are applied here.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> GetListShippingOrders(IDataTablesRequest request, string productName, string startDate, string endDate, int? cliente_Id = 0, int? seller_Id = 0)
        {
            var data = await this._orderDetailsFramework.ListShippingOrdersForDataTable(productName, cliente_Id, seller_Id);
            // The variable is typed as IEnumerable so the date filter below can swap in a deferred
            // Where without changing type.
            IEnumerable<ShippingOrder_DataTable> dataFilterDates = data;

            // This check compares with the empty string, so the page must send both dates as empty
            // text to turn the filter off.
            if(startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                // Both ends are inclusive and compare calendar days only, as in GetListOrders.
                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }

            // Besides the order text fields, this search covers the product category and the money
            // fields, each matched on its number text after lowering.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Order_Id.ToString().Contains(request.Search.Value) ||
                    (_item.Invoice ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Seller ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Customer ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ProductName ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.CategoriaProducto ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Qty.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.SalePrice.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.SubTotal.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Discount.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Total.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        public async System.Threading.Tasks.Task<JsonResult> GetListShipping(IDataTablesRequest request, string startDate, string endDate, int? cliente_Id = 0, int? seller_Id = 0)
        {
            // The dates go both to the framework query and to the in-memory filter below, so a row
            // must fall inside the range in both places to show.
            var data = await this._orderDetailsFramework.ListShippingOrdersForTable(cliente_Id, seller_Id, startDate, endDate);
            IEnumerable<ShippingOrder_DataTable> dataFilterDates = data;

            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }

            // Unlike GetListShippingOrders, this search covers CanalDeVenta instead of the product
            // category.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Order_Id.ToString().Contains(request.Search.Value) ||
                    (_item.Invoice ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Seller ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Customer ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ProductName ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.CanalDeVenta ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Qty.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.SalePrice.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.SubTotal.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.Discount.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.Total.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }


        public async System.Threading.Tasks.Task<JsonResult> ReporteVentasList(IDataTablesRequest request, string startDate, string endDate, int? cliente_Id = 0, int? seller_Id = 0)
        {
            // Loads sales rows for the customer, seller and dates; the same dates are applied
            // again in memory below.
            var data = await this._orderDetailsFramework.ListVentasTable(cliente_Id, seller_Id, startDate, endDate);
            IEnumerable<ShippingOrder_DataTable> dataFilterDates = data;

            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }

            // This search also covers Notas and OrderStatus_Id, so typing a status number such as
            // 2 keeps rows whose status id contains that digit.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Order_Id.ToString().Contains(request.Search.Value) ||
                    (_item.Invoice ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Notas ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.OrderStatus_Id.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Employee ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Seller ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Customer ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ProductName ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.CanalDeVenta ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Qty.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.SalePrice.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.SubTotal.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.Discount.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.Total.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }
        public async System.Threading.Tasks.Task<JsonResult> ReportePagosList(IDataTablesRequest request, string startDate, string endDate, int? cliente_Id = 0, int? seller_Id = 0)
        {
            // Payment rows are loaded with the same customer, seller and date arguments as the
            // sales report.
            var data = await this._orderDetailsFramework.ReportePagos(cliente_Id, seller_Id, startDate, endDate);
            IEnumerable<Pagos_DataTable> dataFilterDates = data;

            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }

            // Date is searched on its full ToString text, which includes the time and follows the
            // current culture's format.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Date.ToString().Contains(request.Search.Value) ||
                    (_item.Referencia ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Descripcion ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Order.ToString() ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Empleado ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.TipoPago ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Monto.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.Cantidad.ToString()?? "").Contains(request.Search.Value.ToLower()));
                    

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Id is passed to the framework to choose the incoming lines; the dates only narrow what
        /// it returns.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> ProductsIn(IDataTablesRequest request, string startDate, string endDate, int Id)
        {
            // The status filter on the next line turns the result into a list, so all later counts
            // run on that list.
            var data = await this._orderDetailsFramework.ProductsIn(Id);

            // Only pending or accepted rows are kept. The ToList means the total count sent back
            // already excludes the others.
            data = data.Where(x => x.Status == (int)StatusOrderDetails.Accepted || x.Status == (int)StatusOrderDetails.Pending).ToList();
            IEnumerable<ProductInandOut_DataTable> dataFilterDates = data;

            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                // The range is checked against DateIn, inclusive at both ends and by calendar day.
                dataFilterDates = dataFilterDates.Where(x => x.DateIn.Date >= newStartDate.Date && x.DateIn.Date <= newEndDate.Date);
            }

            // Amounts and prices are matched on their number text, so a search of 10 also matches
            // 100 or 2.10.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.OrderInId.ToString().Contains(request.Search.Value) ||
                    (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ProductWarehose ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ReceivedAmount.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.PurchasePrice.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.TotalIn.ToString() ?? "").Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // Because data was already narrowed to Pending and Accepted lines, the total sent back
            // counts only those lines.
            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// The query-string names here are startDateout and endDateout, so the page must send those
        /// names.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> ProductsOut(IDataTablesRequest request, string startDateout, string endDateout,int Id)
        {
            // Outgoing lines for Id, narrowed on the next line to the same two statuses as
            // ProductsIn.
            var data = await this._orderDetailsFramework.ProductsOut(Id);

            // Same pending or accepted rule as ProductsIn, applied before the total is counted.
            data = data.Where(x => x.Status == (int)StatusOrderDetails.Accepted || x.Status == (int)StatusOrderDetails.Pending).ToList();
            IEnumerable<ProductInandOut_DataTable> dataFilterDates = data;

            if (startDateout != "" && endDateout != "")
            {
                var newStartDate = Convert.ToDateTime(startDateout);
                var newEndDate = Convert.ToDateTime(endDateout);

                // The range is checked against DateOut, inclusive and by calendar day.
                dataFilterDates = dataFilterDates.Where(x => x.DateOut.Date >= newStartDate.Date && x.DateOut.Date <= newEndDate.Date);
            }

            // OrderOutId is matched on its digits; the text fields are lowered before matching.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.OrderOutId.ToString().Contains(request.Search.Value) ||
                    (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Description ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.ProductWarehose ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.AmountSent.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.SalePrice.ToString() ?? "").Contains(request.Search.Value.ToLower()) ||
                    (_item.TotalOut.ToString() ?? "").Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            var response = DataTablesResponse.Create(request, data.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<JsonResult> GetListBestSellingProducts(IDataTablesRequest request, string startDate, string endDate)
        {
            // Filled by one of two framework calls; unlike the other grids, the date range is
            // applied in the query, not in memory.
            IEnumerable<BestSellingProducts_DataTable> dataFilterDates;
            
            // Both dates non-empty picks the ranged overload; otherwise the overload without
            // arguments is called.
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                dataFilterDates = await _orderDetailsFramework.ListBestSeellingProducts(newStartDate, newEndDate);
            }
            else
            {
                dataFilterDates = await _orderDetailsFramework.ListBestSeellingProducts();
            }

            // Only identifier and text fields are searched here; quantities and prices are not.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Product_Id.ToString().Contains(request.Search.Value) ||
                    (_item.Item ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Barcode ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Sku ?? "").ToLower().Contains(request.Search.Value.ToLower()) ||
                    (_item.Category ?? "").ToLower().Contains(request.Search.Value.ToLower()));

            var dataResults = await this._sortDataTable.SortDataByColumn(filteredData, request);

            var dataPage = dataResults.Skip(request.Start).Take(request.Length);

            // The total comes from dataFilterDates, which is already limited by date, so here a
            // date range lowers the total as well as the filtered count.
            var response = DataTablesResponse.Create(request, dataFilterDates.Count(), filteredData.Count(), dataPage);

            return new DataTablesJsonResult(response, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns a full view; most other report screens here return partial views loaded inside a
        /// page.
        /// </summary>
        [ActionAuthorize]
        public ActionResult Index()
        {
            return View();
        }

        [ActionAuthorize]
        public ActionResult Inventory()
        {
            // Enum.GetNames returns the names in value order: Admin, Warehouse, Sales, LZAdmin,
            // SuperAdmin, Supplier, PurchaseOrders, ReturnOrders.
            foreach (var item in Enum.GetNames(typeof(Role)))
            {
                // Any name containing "Admin" matches, which covers Admin, LZAdmin and SuperAdmin.
                // A later match overwrites an earlier one, so a user in Admin and LZAdmin gets 4,
                // and one also in SuperAdmin gets 5. A user in none of them leaves roleU unset.
                if ((item.Contains("Admin") || item.Contains("SuperAdmin")) && User.IsInRole(item))
                    ViewBag.roleU = (int)Enum.Parse(typeof(Role), item);
            }
            // The view reads roleU from ViewBag and must cope with it being absent.
            return PartialView();
        }

        [ActionAuthorize]
        public ActionResult OrderReports()
        {
            return PartialView();
        }

        public async System.Threading.Tasks.Task<ActionResult> ShippingOrderReport()
        {
            // Customers and sellers are loaded one after the other to fill the two filter
            // drop-downs.
            var clientes = await _cliente.GetList();
            var sellers = await _seller.ListSeller();

            // Each option's value is the record's Id and its text is FirstName; the selected Id
            // reaches the grid actions as cliente_Id.
            ViewBag.cliente = new SelectList(clientes, "Id", "FirstName");
            // Seller options use Id as value and FullName as text; the chosen value reaches the
            // grid actions as seller_Id.
            ViewBag.sellers = new SelectList(sellers, "Id", "FullName");

            // Renders the view named PartialShippingOrderReport, not one named after this action.
            return PartialView("PartialShippingOrderReport");
        }

        public async System.Threading.Tasks.Task<ActionResult> ShippingOrder()
        {
            // Same drop-down data as ShippingOrderReport, but rendered with the view named after
            // this action.
            var clientes = await _cliente.GetList();
            var sellers = await _seller.ListSeller();

            ViewBag.cliente = new SelectList(clientes, "Id", "FirstName");
            ViewBag.sellers = new SelectList(sellers, "Id", "FullName");

            return PartialView();
        }

        public async System.Threading.Tasks.Task<ActionResult> ReporteVentas()
        {
            // Fills the customer and seller lists used by the sales grid, ReporteVentasList.
            var clientes = await _cliente.GetList();
            var sellers = await _seller.ListSeller();

            ViewBag.cliente = new SelectList(clientes, "Id", "FirstName");
            ViewBag.sellers = new SelectList(sellers, "Id", "FullName");

            return PartialView();
        }

        /// <summary>
        /// The two strings are not parsed; they are passed to the view unchanged as start and end.
        /// </summary>
        public async System.Threading.Tasks.Task<ActionResult> ReporteContabilidad(string type, string types)
        {
            var clientes = await _cliente.GetList();
            var sellers = await _seller.ListSeller();
            // type becomes ViewBag.start and types becomes ViewBag.end.
            ViewBag.start = type;
            ViewBag.end = types;
            ViewBag.cliente = new SelectList(clientes, "Id", "FirstName");
            ViewBag.sellers = new SelectList(sellers, "Id", "FullName");
            return View();
        }

        public async System.Threading.Tasks.Task<ActionResult> ReportePagos()
        {
            // Fills the customer and seller lists used by the payments grid, ReportePagosList.
            var clientes = await _cliente.GetList();
            var sellers = await _seller.ListSeller();

            ViewBag.cliente = new SelectList(clientes, "Id", "FirstName");
            ViewBag.sellers = new SelectList(sellers, "Id", "FullName");

            return PartialView();
        }

        public async System.Threading.Tasks.Task<ActionResult> ReporteConsignacion()
        {
            // The full consignment report is loaded here only to build the product drop-down from
            // its rows.
            var data = await this._orderDetailsFramework.ReporteConsignacion("", "");
            // Customers come from ListCustomers here, while ReportConsignacion below uses GetList.
            ViewBag.cliente = new SelectList(await this._cliente.ListCustomers(), "Id", "FirstName");
            List<SelectListItem> Lista = new List<SelectListItem>();
            Lista.Add(new SelectListItem { Text = "Todos", Value = "0" });
            foreach (var item in data)
            {
                // One option is added per consignment row, in the order returned, with the
                // product's Item as text and its id as value.
                Lista.Add(new SelectListItem { Text = item.Item, Value = item.Product_Id.ToString() });
            }

            ViewBag.ListaPro = Lista;

            // Renders the view named ReportConsignacion, the same view name the next action uses
            // by default.
            return PartialView("ReportConsignacion");
        }

        public async System.Threading.Tasks.Task<ActionResult> ReportConsignacion()
        {
            // Builds the same product list as ReporteConsignacion, but fills the customer list
            // from _cliente.GetList.
            var data = await this._orderDetailsFramework.ReporteConsignacion("", "");
            var clientes = await _cliente.GetList();

            ViewBag.cliente = new SelectList(clientes, "Id", "FirstName");
            List<SelectListItem> Lista = new List<SelectListItem>();
            Lista.Add(new SelectListItem { Text = "Todos", Value = "0" });
            foreach (var item in data)
            {
                Lista.Add(new SelectListItem { Text = item.Item, Value = item.Product_Id.ToString() });
            }

            ViewBag.ListaPro = Lista;

            // The view name comes from the action name, ReportConsignacion.
            return PartialView();
        }

        [ActionAuthorize]
        public ActionResult AlarmaStock()
        {
            // The stock alarm screen; its grid data comes from the JSON actions above.
            return PartialView();
        }

        [ActionAuthorize]
        public ActionResult BalanceNormal()
        {
            return PartialView();
        }

        [ActionAuthorize]
        public ActionResult PurchaseOrderReport()
        {
            return PartialView();
        }

        [ActionAuthorize]
        public ActionResult ProductsBestSelling()
        {
            // Renders _ProductsBestSelling, whose grid reads from GetListBestSellingProducts.
            return PartialView("_ProductsBestSelling");
        }

        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintInventory(string text)
        {
            // The print path loads the same inventory report as GetReportInventory but returns
            // every match, without paging.
            var products = await this._productsFramework.GetReportInventory();
            // The search covers Item, Description, Barcode and Category, lowered on both sides; an
            // empty text keeps every product.
            var data = products.Where(x =>
                        (x.Item ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Description ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Barcode ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Category ?? "").ToLower().Contains(text.ToLower()));


            return View(data);
        }
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintInventorylow(string text)
        {
            // Same list as GetListProductsLow, filtered by text and rendered in full for printing.
            var products = await this._productsFramework.GetListForDataTableLow();
            // The Enable check sits inside the first branch only, together with the barcode match.
            var data = products.Where(x =>
                        (x.Enable && (x.Codebar ?? "").ToLower().Contains(text.ToLower())) ||
                        (x.Item ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Description ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Warehouse ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.SubLocation ?? "").ToLower().Contains(text.ToLower()));


            return View(data);
        }
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintInventoryhigh(string text)
        {
            // Same list as GetListProductshigh, filtered with the same fields as
            // PrintInventorylow.
            var products = await this._productsFramework.GetListForDataTablehigh();
            var data = products.Where(x =>
                        (x.Enable && (x.Codebar ?? "").ToLower().Contains(text.ToLower())) ||
                        (x.Item ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Description ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.Warehouse ?? "").ToLower().Contains(text.ToLower()) ||
                        (x.SubLocation ?? "").ToLower().Contains(text.ToLower()));


            return View(data);
        }
        
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> ProductInfo(int id)
        {
            // Loads one product entity by id and maps it for the info panel through
            // viewModelProducts.
            var products = await this._productsFramework.Details(id);
            return PartialView(viewModelProducts(products));
        }
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintProductInfo(int id)
        {
            var product = await this._productsFramework.Details(id);
            // Same mapping as ProductInfo, rendered as a full printable view.
            return View("PrintProductInfo", viewModelProducts(product));
        }
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintPurchaseOrder(string text, string dateSearch)
        {
            // Repeats the load and date filter of GetListPurchaseOrder so the printout matches
            // what the grid showed.
            var data = await this._purchaseOrderFramework.ReportPurchaseOrderDataTables();

            IEnumerable<ReportPurchaseOrder_DataTable> dataFilterDates = data;

            if (!string.IsNullOrEmpty(dateSearch))
            {
                var estimatedDate = Convert.ToDateTime(dateSearch);

                // Exact-day match on EstimatedDate; rows without an estimated date drop out when a
                // date is given.
                dataFilterDates = dataFilterDates.Where(x => x.EstimatedDate.HasValue && x.EstimatedDate.Value.Date == estimatedDate.Date);
            }

            // Same fields as the grid search except OrderId.
            var filteredData = dataFilterDates
                .Where(x =>
                    (x.Item.ToLower() ?? "").Contains(text.ToLower()) ||
                    (x.Employee.ToLower() ?? "").Contains(text.ToLower()) ||
                    (x.Supplier.ToLower() ?? "").Contains(text.ToLower()) ||
                    (x.QtyRequested.ToString() ?? "").Contains(text.ToLower()) ||
                    (x.QtyReceived.ToString() ?? "").Contains(text.ToLower()) ||
                    (x.Balance.ToString() ?? "").Contains(text.ToLower()) ||
                    (x.PurchasePrice.ToString() ?? "").Contains(text.ToLower()) ||
                    (x.Total.ToString() ?? "").Contains(text.ToLower()) ||
                    (x.StatusName.ToLower() ?? "").Contains(text.ToLower()));


            return View("PrintPurchaseOrder",filteredData);
        }
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintBestSellingProducts(string text, string startDate, string endDate)
        {
            IEnumerable<BestSellingProducts_DataTable> dataFilterDates;

            // The same overload choice as GetListBestSellingProducts: ranged only when both dates
            // are non-empty.
            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                dataFilterDates = await _orderDetailsFramework.ListBestSeellingProducts(newStartDate, newEndDate);
            }
            else
            {
                dataFilterDates = await _orderDetailsFramework.ListBestSeellingProducts();
            }

            // Unlike the grid, this search also matches AveragePrice and QtySold on their number
            // text.
            var filteredData = dataFilterDates
                .Where(x =>
                    (x.Item.ToString() ?? "").ToLower().Contains(text.ToLower()) ||
                    (x.Category.ToLower() ?? "").Contains(text.ToLower()) ||
                    (x.Barcode.ToLower() ?? "").Contains(text.ToLower()) ||
                    (x.Sku.ToLower() ?? "").Contains(text.ToLower()) ||
                    (x.AveragePrice.ToString() ?? "").Contains(text.ToLower()) ||
                    (x.QtySold.ToString() ?? "").Contains(text.ToLower()));

            return View("PrintBestSellingProducts", filteredData);
        }

        

        /// <summary>
        /// Posted form; the anti-forgery token must be in the form or MVC rejects the request
        /// before this method runs.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ActionAuthorize]
        public async System.Threading.Tasks.Task<ActionResult> PrintOrderReport(PrintOrderReport_ViewModel viewModel)
        {
            
            // viewModel.Text is handed to the framework, which does the text matching for this
            // report.
            var data = await this._orderDetailsFramework.ListOrdersForPrintReport(viewModel.Text);
            List<Reports_ViewModel> dataFilterDates = new List<Reports_ViewModel>();

            // Here the dates are checked for null, not for empty text, so both must be present to
            // filter.
            if (viewModel.StartDate != null && viewModel.EndDate != null)
            {
                var newStartDate = Convert.ToDateTime(viewModel.StartDate);
                var newEndDate = Convert.ToDateTime(viewModel.EndDate);

                // Inclusive by calendar day, then materialised into a list for the view.
                dataFilterDates = data.Where(x => x.DateAdded.Date >= newStartDate.Date && x.DateAdded.Date <= newEndDate.Date).ToList();
            }
            else
            {
                // Without both dates every row from the framework is printed.
                dataFilterDates = data.ToList();
            }
            return View(dataFilterDates);
        }

        public async System.Threading.Tasks.Task<ActionResult> PrintShippingReport(string search, string productName, string startDate, string endDate, int? cliente_Id = 0, int? seller_Id = 0)
        {
            // Loads the same rows as GetListShippingOrders for the given product name, customer
            // and seller.
            IEnumerable<ShippingOrder_DataTable> dataFilterDates = await this._orderDetailsFramework.ListShippingOrdersForDataTable(productName, cliente_Id, seller_Id);

            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                // Same inclusive day range as the grid action.
                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }


            // Every field, including Order_Id, is matched against the lowered search text.
            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Order_Id.ToString().Contains(search.ToLower()) ||
                    (_item.Invoice ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Employee ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Seller ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Customer ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.ProductName ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Barcode ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Qty.ToString()?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.SalePrice.ToString() ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.SubTotal.ToString() ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Discount.ToString() ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Total.ToString() ?? "").ToLower().Contains(search.ToLower()));


            // Renders PrintShippingReportByProduct, the print layout for the product-based
            // shipping report.
            return View("PrintShippingReportByProduct", filteredData);

        }



        public async System.Threading.Tasks.Task<ActionResult> PrintShippingOrderReport(string search, string startDate, string endDate, int? cliente_Id = 0, int? seller_Id = 0)
        {
            // Loads the same rows as GetListShipping, with the dates passed to the framework and
            // applied again below.
            IEnumerable<ShippingOrder_DataTable> dataFilterDates = await this._orderDetailsFramework.ListShippingOrdersForTable(cliente_Id, seller_Id, startDate, endDate);

            if (startDate != "" && endDate != "")
            {
                var newStartDate = Convert.ToDateTime(startDate);
                var newEndDate = Convert.ToDateTime(endDate);

                dataFilterDates = dataFilterDates.Where(x => x.Date.Date >= newStartDate.Date && x.Date.Date <= newEndDate.Date);
            }


            var filteredData = dataFilterDates
                .Where(_item =>
                    _item.Order_Id.ToString().Contains(search) ||
                    (_item.Invoice ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Employee ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Seller ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Customer ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.ProductName ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Barcode ?? "").ToLower().Contains(search.ToLower()) ||
                    (_item.Qty.ToString() ?? "").Contains(search.ToLower()) ||
                    (_item.SalePrice.ToString() ?? "").Contains(search.ToLower()) ||
                    (_item.SubTotal.ToString() ?? "").Contains(search.ToLower()) ||
                    (_item.Discount.ToString() ?? "").Contains(search.ToLower()) ||
                    (_item.Total.ToString() ?? "").ToLower().Contains(search.ToLower()));
                    

            // Renders PrintShippingReport with all matches, unsorted and unpaged.
            return View("PrintShippingReport", filteredData);

        }

        /// <summary>
        /// Maps a product entity to its view model using its default warehouse row. Location,
        /// warehouse id and name and stock level all depend on that row, and the two order lists
        /// keep only live lines.
        /// </summary>
        private Product_ViewModel viewModelProducts(Product product)
        {
            // Picks the first warehouse row flagged as default for this product; with none, the
            // location fields fall back to empty values.
            var productWarehouse = product.ProductWarehouse.FirstOrDefault(x => x.Product.Id == product.Id && x.IsDefaultWarehouse);

            // LevelStock sums Qty over rows with IsInWarehouse, but only when a default row
            // exists: rows of 5 and 3 in warehouse and 2 outside give 8, and no default row gives
            // 0. WarehouseName is "---" when the default row has no warehouse and empty when there
            // is no default row. The order lists keep lines of the matching type whose order is
            // Pending or Confirmed and whose own status is neither Removed nor Canceled.
            var Product = new Product_ViewModel
            {
                Product_Id = product.Id,
                Item = product.Item,
                BarCode = product.BarCode,
                Description = product.Description,
                Location = productWarehouse != null ? productWarehouse.SubLocation : "",
                BeginningBalance = product.BeginningBalance,
                LevelStock = productWarehouse != null ? product.ProductWarehouse.Where(w => w.IsInWarehouse).Sum(q => q.Qty) : 0,
                Price = product.Price,
                LowBalance = product.LowBalance,
                Discontinue = product.Discontinue,
                Comments = product.Comments,
                Notes = product.Notes,
                TargetStockLevel = product.TargetStockLevel,
                Category_Id = product.Category != null ? product.Category.Id : 0,
                Warehouse_Id = productWarehouse != null ? productWarehouse.Warehouse != null ? productWarehouse.Warehouse.Id : 0 : 0,
                WarehouseName = productWarehouse != null ? productWarehouse.Warehouse != null ? productWarehouse.Warehouse.Name : "---" : "",
                Manufacturer_Id = product.Manufacturer != null ? product.Manufacturer.Id : 0,
                Register = product.SystemFields.CreationDate,
                LastUpdate = product.SystemFields.ModificationDate,
                Enable = product.Enable,
                ProductImageUrl = product.UrlImage,
                ListOrderDetailsOrderIn = product.OrderDetails.Where(x => x.OrderIn != null && x.OrderType.Id == (Int32)OrderDetailsType.OrderIn && (x.OrderIn.OrderStatus.Id == (Int32)StatusOrder.Pending || x.OrderIn.OrderStatus.Id == (Int32)StatusOrder.Confirmed)).Where(x => x.OrderDetailsStatus.Id != (Int32)StatusOrderDetails.Removed && x.OrderDetailsStatus.Id != (Int32)StatusOrderDetails.Canceled).ToList(),
                ListOrderDetailsOrderOut = product.OrderDetails.Where(x => x.OrderOut != null && x.OrderType.Id == (Int32)OrderDetailsType.OrderOut && (x.OrderOut.OrderStatus.Id == (Int32)StatusOrder.Pending || x.OrderOut.OrderStatus.Id == (Int32)StatusOrder.Confirmed)).Where(x => x.OrderDetailsStatus.Id != (Int32)StatusOrderDetails.Removed && x.OrderDetailsStatus.Id != (Int32)StatusOrderDetails.Canceled).ToList()
            };

            // The returned model is the same one used by both the info panel and the print view.
            return Product;
        }
    }
}
