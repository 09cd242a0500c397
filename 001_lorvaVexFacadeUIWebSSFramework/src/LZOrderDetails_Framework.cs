/*
 * Reads and updates order detail rows through one Entity Framework context that each instance
 * owns, and passes product field edits to a Products_Framework. The two list methods return
 * deferred queries that pick rows either by agent, open status and order type, or by an order id
 * with status 2, and project them into DetailsCopier_ViewModel. The write methods reload each
 * related entity by id from the same context before saving, so the saved row points to existing
 * records instead of new copies. Status ids 2, 3 and 4 are set by accept, cancel and delete. The
 * returned queries run only when enumerated, so they must be read before Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System.Data.Entity;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Reflection;

namespace  lorvaVex.Facade.UI.Web.SS.Framework
{
    public class LZOrderDetails_Framework : IDisposable
    {
        /// <summary>
        /// Shared by every method, so entities loaded by one call stay tracked and are reused by
        /// later calls on the same instance.
        /// </summary>
        readonly ServerDbContext _context;
        /// <summary>
        /// Used only for the Prefix and ProductConditions branches of EditRowColumn, which save
        /// through it rather than through _context.
        /// </summary>
        readonly Products_Framework _productsFramework;

        /// <summary>
        /// Set after the first Dispose call so a later call does not release the context and
        /// product framework again.
        /// </summary>
        private bool dispose = false;

        public LZOrderDetails_Framework()
        {
            _context = new ServerDbContext();
            _productsFramework = new Products_Framework();
        }

        /// <summary>
        /// With orderId 0 or null, picks rows of the employee whose AspNetUserId equals userId,
        /// with status 1 and order type 3; otherwise picks rows on that entry order with status 2
        /// and ignores userId. SubLocation comes from the product's default-warehouse entry, or
        /// empty if there is none. The grouping key includes the row Id, so rows with different Ids
        /// never share a group. Nothing runs until the result is enumerated.
        /// </summary>
        public IEnumerable<DetailsCopier_ViewModel> ListItemsPendingEntryCopier(string userId, int? orderId)
        {
            /// This section retrieve the items by agent and orderId
            var items = _context.LZOrderDetails.Where(details => (orderId == 0 || orderId == null)
                                                              ? details.Employee.AspNetUserId == userId && details.OrderDetailsStatus.Id == 1 && details.OrderType.Id == 3
                                                              : details.LZEntryOrder.Id == orderId && details.OrderDetailsStatus.Id == 2)
                                       // Below this line is the group by part
                                       .Select(details => new
                                       {
                                           details = details,
                                           subLocation = details.Product.ProductWarehouse.FirstOrDefault(x => x.IsDefaultWarehouse == true).SubLocation
                                       })
                                       .Select(details => new
                                       {
                                           Id = details.details.Id,
                                           Serie = details.details.Product.BarCode,
                                           Model = details.details.Product.Prefix == null ? "" : details.details.Product.Prefix.Description,
                                           Conditions = details.details.Product.ProductConditions == null ? "" : details.details.Product.ProductConditions.Name,
                                           Meter = details.details.Product.Meter ?? 0,
                                           Accesories = details.details.Product.Accesories,
                                           Price = details.details.Product.Price,
                                           SubLocation = details.subLocation ?? "",
                                           Qty = details.details.Qty,
                                           Notes = details.details.Product.Notes_VelvoNo
                                       })
                                       .GroupBy(item => new { item.Id, item.Serie, item.Model, item.Conditions, item.Meter, item.Accesories, item.Price, item.SubLocation, item.Qty, item.Notes },

                                             // Groping section
                                             details => new { details })

                                       .Select(g => new DetailsCopier_ViewModel
                                       {
                                           EntryCopier_Id = g.Key.Id,
                                           Serie = g.Key.Serie,
                                           Model = g.Key.Model,
                                           Conditions = g.Key.Conditions,
                                           Meter = g.Key.Meter.ToString(),
                                           Accesories = g.Key.Accesories,
                                           SubLocation = g.Key.SubLocation,
                                           Price = g.Key.Price,
                                           Qty = g.Key.Qty,
                                           Notes = g.Key.Notes
                                       });
            /// grouping check on <see href="https://docs.microsoft.com/en-us/dotnet/csharp/linq/perform-grouped-operations"/>

            return items;
        }

        /// <summary>
        /// Same selection as ListItemsPendingEntryCopier, but with order type 4 and the shipping
        /// order. Price and SubLocation are not projected, so those view-model fields keep their
        /// default values.
        /// </summary>
        public IEnumerable<DetailsCopier_ViewModel> ListItemsPendingShippingCopier(string userId, int? orderId)
        {
            /// This section retrieve the items by agent and orderId
            var items = _context.LZOrderDetails.Where(details => (orderId == 0 || orderId == null)
                                                              ? details.Employee.AspNetUserId == userId && details.OrderDetailsStatus.Id == 1 && details.OrderType.Id == 4
                                                              : details.LZShippingOrder.Id == orderId && details.OrderDetailsStatus.Id == 2)
                                       // Below this line is the group by part
                                       .Select(details => new
                                       {
                                           Id = details.Id,
                                           Serie = details.Product.BarCode,
                                           Model = details.Product.Prefix == null ? "" : details.Product.Prefix.Description,
                                           Conditions = details.Product.ProductConditions == null ? "" : details.Product.ProductConditions.Name,
                                           Meter = details.Product.Meter ?? 0,
                                           Accesories = details.Product.Accesories,
                                           Qty = details.Qty,
                                           Notes = details.Product.Notes_VelvoNo
                                       })
                                       .GroupBy(item => new { item.Id, item.Serie, item.Model, item.Conditions, item.Meter, item.Accesories, item.Qty, item.Notes },

                                             // Groping section
                                             details => new { details })

                                       .Select(g => new DetailsCopier_ViewModel
                                       {
                                           EntryCopier_Id = g.Key.Id,
                                           Serie = g.Key.Serie,
                                           Model = g.Key.Model,
                                           Conditions = g.Key.Conditions,
                                           Meter = g.Key.Meter.ToString(),
                                           Accesories = g.Key.Accesories,
                                           Qty = g.Key.Qty,
                                           Notes = g.Key.Notes
                                       });
            /// grouping check on <see href="https://docs.microsoft.com/en-us/dotnet/csharp/linq/perform-grouped-operations"/>

            return items;
        }

        /// <summary>
        /// This function is for creating a new order details on the facade
        /// Attachment of existing commodities on child entities or objects are important for connection persistency
        /// </summary>
        /// <param name="orderDetails"></param>
        /// <returns></returns>
        public async Task Create(LZOrderDetails orderDetails)
        {
            // Each navigation property is replaced by the row with the same Id loaded from this
            // context, so Add links to tracked existing records and does not insert them again.
            // Each incoming navigation object must carry an Id, and any Id with no match leaves
            // that property null.
            orderDetails.LZEntryOrder = await _context.LZEntryOrder.FirstOrDefaultAsync(x => x.Id == orderDetails.LZEntryOrder.Id);
            orderDetails.LZShippingOrder = await _context.LZShippingOrder.FirstOrDefaultAsync(x => x.Id == orderDetails.LZShippingOrder.Id);
            orderDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == orderDetails.Employee.Id);
            orderDetails.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == orderDetails.Product.Id);
            orderDetails.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == orderDetails.OrderDetailsStatus.Id);
            orderDetails.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == orderDetails.OrderType.Id);

            // Add marks only the detail row as new; the reloaded related entities stay in their
            // existing tracked state.
            _context.LZOrderDetails.Add(orderDetails);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns null when no row has this id. The entity stays tracked by _context, which
        /// EditRowColumn relies on before it saves.
        /// </summary>
        public async Task<LZOrderDetails> Details(int id)
        {
            return await _context.LZOrderDetails
                                    .Where(orderDetails => orderDetails.Id == id)
                                    .FirstOrDefaultAsync();
        }

        public async Task EditItem(LZOrderDetails item)
        {
            // attach the product
            item.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == item.Product.Id);
            // Same reload-by-Id step as Create, so the Modified entry below points to tracked
            // related rows.
            item.LZEntryOrder = await _context.LZEntryOrder.FirstOrDefaultAsync(x => x.Id == item.LZEntryOrder.Id);
            item.LZShippingOrder = await _context.LZShippingOrder.FirstOrDefaultAsync(x => x.Id == item.LZShippingOrder.Id);
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == item.OrderDetailsStatus.Id);
            item.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == item.Employee.Id);
            item.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == item.OrderType.Id);

            // Setting the state to Modified attaches item if it is not tracked and writes all of
            // its scalar columns on save.
            _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// For orderType 3 with orderId 15, each row gets status 2, entry order 15, and a shipping
        /// order looked up by Id 0, which is null unless a row with Id 0 exists. Type 4 does the
        /// reverse, and any other type looks up both by Id 0. Each row is saved on its own, so a
        /// failure partway leaves the earlier rows saved.
        /// </summary>
        public async Task AcceptedItems(IEnumerable<DetailsCopier_ViewModel> detailsCopiers, int orderId, int orderType)
        {
            // Turns the input into a list once so the loop does not enumerate the caller's
            // sequence again while awaiting.
            var listItems = detailsCopiers.ToList();
            foreach (var item in listItems)
            {
                // An EntryCopier_Id with no matching row gives null, and the next assignment then
                // throws NullReferenceException.
                var orderItem = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Id == item.EntryCopier_Id);
                orderItem.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 2);
                orderItem.LZEntryOrder = await _context.LZEntryOrder.FirstOrDefaultAsync(x => x.Id == (orderType == 3 ? orderId : 0));
                orderItem.LZShippingOrder = await _context.LZShippingOrder.FirstOrDefaultAsync(x => x.Id == (orderType == 4 ? orderId : 0));

                orderItem.LastUpdate = DateTime.Now;
                _context.Entry(orderItem).State = System.Data.Entity.EntityState.Modified;
                await _context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Changes one field named by propertyName on a detail row, or on its product for Prefix
        /// and ProductConditions. Those two branches return before this context saves, so the
        /// employee set just below is not written to the detail row on that path.
        /// </summary>
        public async Task EditRowColumn(int details_Id, string propertyName, string propertyValue, int employee_Id)
        {
            var orderDetails = await Details(details_Id);

            // attach relationship
            orderDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == employee_Id);

            // Update Others
            if (propertyName == "Prefix")
            {
                // A null value gives 0, "7" gives 7, and a non-numeric string makes
                // Convert.ToInt32 throw FormatException.
                int tempId = propertyValue == null ? 0 : Convert.ToInt32(propertyValue);

                var product = await _productsFramework.Details(orderDetails.Product.Id);
                // A new Prefix that carries only the Id is handed to the product framework's Edit.
                product.Prefix = new Prefix { Id = tempId };
                await _productsFramework.Edit(product);
                return;
            }
            else if (propertyName == "ProductConditions")
            {
                int tempId = propertyValue == null ? 0 : Convert.ToInt32(propertyValue);

                var product = await _productsFramework.Details(orderDetails.Product.Id);
                product.ProductConditions = new ProductConditions { Id = tempId };
                await _productsFramework.Edit(product);
                return;
            }
            else
            {
                // Update this
                Type myType = orderDetails.GetType().GetProperty(propertyName).PropertyType; // check the type

                // The property is matched by its exact name, so an unknown name makes GetProperty
                // return null and the call throws. Nullable types are converted to their
                // underlying type, so "3" for an int? property becomes int 3. A null value stays
                // null for reference types but cannot be converted to a plain value type.
                orderDetails.GetType().GetProperty(propertyName).SetValue(
                    orderDetails,
                    Convert.ChangeType(
                        propertyValue, Nullable.GetUnderlyingType(myType) != null ? Nullable.GetUnderlyingType(myType) : myType
                    ));
            }
            
            // Only the reflection path reaches this point, so only direct detail-row edits update
            // LastUpdate.
            orderDetails.LastUpdate = DateTime.Now;

            _context.Entry(orderDetails).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Marks the row with status 3 and keeps it in the table. An unknown id gives null, and the
        /// status assignment then throws.
        /// </summary>
        public async Task CancelItem(int id)
        {
            var item = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Id == id);

            // change state
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 3);
            item.LastUpdate = DateTime.Now;

            _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Soft delete: the row stays and gets status 4, with IsVerified set to true. As in
        /// CancelItem, an unknown id makes the next assignment throw.
        /// </summary>
        public async Task DeleteItem(int id)
        {
            var item = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Id == id);

            // change state
            item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 4);
            // The verification of removal
            item.IsVerified = true;
            item.LastUpdate = DateTime.Now;

            _context.Entry(item).State = System.Data.Entity.EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// disposed is true when called from Dispose() and false from the finalizer, and only the
        /// true case releases the context and product framework.
        /// </summary>
        protected virtual void Dispose(bool disposed)
        {
            if (!dispose)
            {
                if (disposed)
                {
                    _context.Dispose();
                    _productsFramework.Dispose();
                }
            }

            // Set on both paths, so a finalizer run after Dispose(false) still blocks a later
            // release.
            dispose = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime to skip the finalizer once the objects have been released here.
            GC.SuppressFinalize(this);
        }

        ~LZOrderDetails_Framework()
        {
            Dispose(false);
        }
    }
}
