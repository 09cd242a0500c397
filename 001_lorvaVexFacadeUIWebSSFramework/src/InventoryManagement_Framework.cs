/*
 * Adjusts stock quantities on ProductWarehouse rows and recomputes product average prices and
 * stock levels, all through one ServerDbContext that each instance creates and owns. Most quantity
 * methods look up either the product's default-warehouse row or its row in a given warehouse. They
 * change Qty by an amount taken from an order line, mark the row Modified and save at once, so
 * every change is its own SaveChanges call. Order type 1 uses ReceivedAmount and other types use
 * AmountSent. The list methods change stock only for lines not yet marked IsVerified, and the
 * Verify methods set that flag, so a line's stock call must come before its Verify call. Dispose
 * releases the context.
 */
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public class InventoryManagement_Framework: IDisposable
    {
        /// <summary>
        /// Created in the constructor and released by Dispose. Every query and save in this class
        /// goes through it, so an entity loaded by one call is the same tracked instance in later
        /// calls on this object.
        /// </summary>
        readonly ServerDbContext _context;
        /// <summary>
        /// Lets Dispose release the context at most once.
        /// </summary>
        private bool dispose = false;

        public InventoryManagement_Framework()
        {
            _context = new ServerDbContext();
        }

        #region Update Quantity

        /// <summary>
        /// For order type 1 the change is newQty - oldQty, and for other types it is oldQty -
        /// newQty, added to the default-warehouse row. For example, old 10 and new 14 adds 4 for
        /// type 1, but adds -4 (takes 4 off) for type 2.
        /// </summary>
        public async Task AddDifferenceQtyToStock(int product_Id, int oldQty, int newQty, int orderType_Id)
        {
            int differenceQty = orderType_Id == 1 ? newQty - oldQty : oldQty - newQty;
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == product_Id && x.IsDefaultWarehouse == true).FirstOrDefaultAsync();
            productWarehouse.Qty += differenceQty;
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Adds each unverified line's ReceivedAmount (0 when null) to its product's
        /// default-warehouse row and saves after every line. AmountSent and the order type are not
        /// looked at here.
        /// </summary>
        public async Task AddListQtyToStock(List<OrderDetails> orderDetails)
        {
            foreach (OrderDetails item in orderDetails)
            {
                if (!item.IsVerified)
                {
                    ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == item.Product.Id && x.IsDefaultWarehouse == true).FirstOrDefaultAsync();
                    productWarehouse.Qty += (item.ReceivedAmount ?? 0);
                    _context.Entry(productWarehouse).State = EntityState.Modified;
                    await _context.SaveChangesAsync();
                }
            }
        }

        public async Task AddQtyToStock(OrderDetails orderDetails)
        {
            // Stock goes to the product's default warehouse row, the one RemoveQtyToStock takes from.
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == orderDetails.Product.Id && x.IsDefaultWarehouse == true).FirstOrDefaultAsync();
            // Type 1 lines add what was received, and any other type adds what was sent. A null
            // amount counts as 0.
            if (orderDetails.OrderType.Id == 1)
            {
                productWarehouse.Qty += orderDetails.ReceivedAmount ?? 0;
            }
            else
            {
                productWarehouse.Qty += orderDetails.AmountSent ?? 0;
            }
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task RemoveDifferenceQuantityToStock(int product_Id, int oldQty, int newQty, int orderType_Id)
        {
            // Both the sign of the difference and the operator are flipped relative to
            // AddDifferenceQtyToStock. With old 10 and new 14, type 1 gives -4 and Qty -= -4
            // raises stock by 4, while type 2 gives 4 and lowers it by 4.
            int differenceQty = orderType_Id == 1 ? oldQty - newQty : newQty - oldQty;
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == product_Id && x.IsDefaultWarehouse == true).FirstOrDefaultAsync();
            productWarehouse.Qty -= differenceQty;
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();

        }
        public async Task RemoveDifferenceQuantityToStockItems(int product_Id, int oldQty, int newQty, int orderType_Id, int warehouse)
        {
            // Uses the same difference rule as RemoveDifferenceQuantityToStock, applied to the
            // product's row in the given warehouse instead of the default one.
            int differenceQty = orderType_Id == 1 ? oldQty - newQty : newQty - oldQty;
            // warehouse is a Warehouse id: the product's row in that warehouse is changed.
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == product_Id && x.Warehouse.Id == warehouse).FirstOrDefaultAsync();
            productWarehouse.Qty -= differenceQty;
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();

        }
        public async Task RemoveListQtyToStock(List<OrderDetails> orderDetails)
        {
            foreach (var item in orderDetails)
            {
                if (!item.IsVerified)
                {
                    // Each unverified line goes through RemoveQtyToStock. It is awaited before the
                    // next line starts, so the shared context never runs two operations at once.
                    await Task.Run(() => RemoveQtyToStock(item));
                }
            }
        }

        /// <summary>
        /// Reverses AddQtyToStock on the same default-warehouse row. Type 1 subtracts
        /// ReceivedAmount, other types subtract AmountSent, and null counts as 0.
        /// </summary>
        public async Task RemoveQtyToStock(OrderDetails orderDetails)
        {
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == orderDetails.Product.Id && x.IsDefaultWarehouse == true).FirstOrDefaultAsync();
            if (orderDetails.OrderType.Id == 1)
            {
                productWarehouse.Qty -= orderDetails.ReceivedAmount ?? 0;
            }
            else
            {
                productWarehouse.Qty -= orderDetails.AmountSent ?? 0;
            }
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        /// <summary>
        /// Same as RemoveQtyToStock, but acts on the product's row in the warehouse with the given
        /// id.
        /// </summary>
        public async Task RemoveQtyToStockmulti(OrderDetails orderDetails,int warehouse)
        {
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == orderDetails.Product.Id && x.Warehouse.Id == warehouse).FirstOrDefaultAsync();
            if (orderDetails.OrderType.Id == 1)
            {
                productWarehouse.Qty -= orderDetails.ReceivedAmount ?? 0;
            }
            else
            {
                productWarehouse.Qty -= orderDetails.AmountSent ?? 0;
            }
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        #endregion

        #region Average Price
        /// <summary>
        /// Recomputes and saves AveragePrice once per line. A product that appears on several lines
        /// is recomputed each time, and each pass reads the value saved by the previous one,
        /// because CalculateAveragePrice values the beginning stock at the product's stored
        /// AveragePrice.
        /// </summary>
        public async Task UpdateAveragePriceProductList(List<OrderDetails> orderDetails)
        {
            foreach (OrderDetails item in orderDetails)
            {
                Product product = await _context.Product.FirstOrDefaultAsync(x => x.Id == item.Product.Id);
                product.AveragePrice = await CalculateAveragePrice(item.Product.Id);
                _context.Entry(product).State = EntityState.Modified;
                await _context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Does for a single product id what one pass of UpdateAveragePriceProductList does.
        /// </summary>
        public async Task UpdateAveragePriceProduct(int product_Id)
        {
            Product product = await _context.Product.FirstOrDefaultAsync(x => x.Id == product_Id);
            product.AveragePrice = await CalculateAveragePrice(product_Id);
            _context.Entry(product).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task<double> CalculateAveragePrice(int product_Id)
        {
            try
            {
                double averagePrice = 0;
                double total = 0;
                double totalBeginning = 0;
                double itemsReceived = 0;
                Product product = await _context.Product.FirstOrDefaultAsync(x => x.Id == product_Id);
                // Purchase lines are the product's OrderDetails with order type 1 and status 1 or
                // 2.
                List<OrderDetails> orderDetails = product.OrderDetails.Where(x => x.OrderType.Id == 1 && x.Product.Id == product_Id && (x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2)).ToList();
                // The count starts from the StaticBeginningBalance of the product's row that is
                // both in warehouse and the default.
                itemsReceived = product.ProductWarehouse.FirstOrDefault(x => x.IsInWarehouse && x.IsDefaultWarehouse).StaticBeginningBalance;
                // Values the beginning stock at the current AveragePrice. Because ?? binds looser
                // than *, a null AveragePrice makes the whole product null, and the term becomes
                // 0.
                totalBeginning = product.ProductWarehouse.FirstOrDefault(x => x.IsInWarehouse && x.IsDefaultWarehouse).StaticBeginningBalance * product.AveragePrice ?? 0;
                foreach (OrderDetails item in orderDetails)
                {
                    // Lines whose received amount or purchase price is null or zero are skipped
                    // entirely, so they add neither quantity nor value.
                    if ((item.ReceivedAmount ?? 0) * (item.PurchasePrice ?? 0) != 0)
                    {
                        itemsReceived += item.ReceivedAmount ?? 0;
                        total += (item.ReceivedAmount ?? 0) * (item.PurchasePrice ?? 0);
                    }

                }
                // Worked example: a beginning balance of 10 at an average of 5 gives 50. One line
                // of 20 received at 8 gives a total of 160 and 30 items, so the result is (160 +
                // 50) / 30 = 7. If no items are counted, the result is 0.
                averagePrice = itemsReceived == 0 ? 0 : (double)(total + totalBeginning) / itemsReceived;
                return averagePrice;
            }
            catch (DivideByZeroException)
            {
                return 0;
            }
        }
        #endregion

        #region Calculateion Level Stock
        /// <summary>
        /// Rebuilds a level from beginningBalance. It adds ReceivedAmount of the product's
        /// PurchaseOrderDetails with status 1 or 2, then subtracts AmountSent (null as 0) of its
        /// type 2 OrderDetails with the same statuses. For example, 10 + 5 - 3 gives 12. It runs
        /// synchronously, and a non-positive id returns 0 without querying.
        /// </summary>
        public int CalculateLevelStock(int productId, int beginningBalance)
        {
            int level = 0;
            if (productId > 0 || productId.Equals(null))
            {
                Product product = _context.Product.Where(x => x.Id == productId).FirstOrDefault();
                var purchaseItems = product.PurchaseOrderDetails.Where(x => x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2);
                var salesItems = product.OrderDetails.Where(x => (x.OrderType.Id == 2) && (x.OrderDetailsStatus.Id == 1 || x.OrderDetailsStatus.Id == 2));
                level = beginningBalance;

                foreach (var item in purchaseItems)
                    level += item.ReceivedAmount;

                foreach (var items in salesItems)
                    level -= items.AmountSent ?? 0;
            }
            return level;
        }
        public async Task UpdateLevelStock(int productId)
        {
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == productId && x.IsDefaultWarehouse == true).FirstOrDefaultAsync();
            // Overwrites Qty with the rebuilt level, starting from the row's own
            // StaticBeginningBalance. Any earlier incremental changes to Qty are replaced by this
            // figure.
            productWarehouse.Qty = CalculateLevelStock(productWarehouse.Product.Id, productWarehouse.StaticBeginningBalance);
            _context.Entry(productWarehouse).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }
        #endregion

        #region Verify Product 
        /// <summary>
        /// Reloads each unverified line by Id from this context, sets IsVerified and saves. Lines
        /// already verified are left as they are, and from then on the list stock methods skip
        /// them.
        /// </summary>
        public async Task VerifyProductList(List<OrderDetails> orderDetails)
        {
            foreach (OrderDetails item in orderDetails)
            {
                if (!item.IsVerified)
                {
                    OrderDetails orderItem = await _context.OrderDetails.FirstOrDefaultAsync(x => x.Id == item.Id);
                    orderItem.IsVerified = true;
                    _context.Entry(orderItem).State = EntityState.Modified;
                    await _context.SaveChangesAsync();
                }
            }
        }

        public async Task VerifyProductVelvoNoList(IEnumerable<OrderTransferDetails> orderTransferDetails)
        {
            // The input is copied to a list so it is enumerated once. Each unverified transfer
            // line is then flagged the same way as in VerifyProductList.
            List<OrderTransferDetails> orderDetails = orderTransferDetails.ToList();
            foreach (OrderTransferDetails item in orderDetails)
            {
                if (!item.IsVerified)
                {
                    OrderTransferDetails orderItem = await _context.OrderTransferDetails.FirstOrDefaultAsync(x => x.Id == item.Id);
                    orderItem.IsVerified = true;
                    _context.Entry(orderItem).State = EntityState.Modified;
                    await _context.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Subtracts the Qty of each unverified transfer line from the product's row in the
        /// warehouse whose id is 2, saving after each line.
        /// </summary>
        public async Task RemoveQtyToStock_LZ(IEnumerable<OrderTransferDetails> orderTransferDetails)
        {
            List<OrderTransferDetails> orderDetails = orderTransferDetails.ToList();
            foreach (var item in orderTransferDetails)
            {
                if (!item.IsVerified)
                {
                    ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == item.Product.Id && x.Warehouse.Id == 2).FirstOrDefaultAsync();
                    productWarehouse.Qty -= item.Qty;
                    _context.Entry(productWarehouse).State = EntityState.Modified;
                    await _context.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Flags each unverified LZOrderDetails line as verified and stamps LastUpdate with the
        /// local server time.
        /// </summary>
        public async Task VerifyProductsFromOrders(IEnumerable<LZOrderDetails> orderDetails)
        {
            List<LZOrderDetails> orderDetail = orderDetails.ToList();
            foreach (LZOrderDetails item in orderDetail)
            {
                if (!item.IsVerified)
                {
                    LZOrderDetails orderItem = await _context.LZOrderDetails.FirstOrDefaultAsync(x => x.Id == item.Id);
                    orderItem.IsVerified = true;
                    orderItem.LastUpdate = DateTime.Now;
                    _context.Entry(orderItem).State = EntityState.Modified;
                    await _context.SaveChangesAsync();
                }
            }
        }

        #endregion

        #region Update Quantity - VelvoNo
        public async Task AddQtyToStockVelvoNo(LZOrderDetails orderDetails)
        {
            // Only order type 3 lines change stock, and other types return without a query.
            // Unverified lines add their Qty to the product's row in warehouse 2.
            if (orderDetails.OrderType.Id == 3)
            {
                ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == orderDetails.Product.Id && x.Warehouse.Id == 2).FirstOrDefaultAsync();
                if (!orderDetails.IsVerified)
                {
                    productWarehouse.Qty += orderDetails.Qty;
                    _context.Entry(productWarehouse).State = EntityState.Modified;
                    await _context.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Unlike AddQtyToStockVelvoNo, this has no order type check: any unverified line's Qty is
        /// taken from the product's row in warehouse 2.
        /// </summary>
        public async Task RemoveQtyToStockVelvoNo(LZOrderDetails orderDetails)
        {
            ProductWarehouse productWarehouse = await _context.ProductWarehouse.Where(x => x.Product.Id == orderDetails.Product.Id && x.Warehouse.Id == 2).FirstOrDefaultAsync();
            if (!orderDetails.IsVerified)
            {
                productWarehouse.Qty -= orderDetails.Qty;
                _context.Entry(productWarehouse).State = EntityState.Modified;
                await _context.SaveChangesAsync();
            }
        }

        #endregion


        #region Dispose methods
        /// <summary>
        /// The context is disposed only when the argument is true, which is the case for an
        /// explicit Dispose call. The flag makes later calls do nothing.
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
            // The finalizer is no longer needed once the context has been released here.
            GC.SuppressFinalize(this);
        }

        ~InventoryManagement_Framework()
        {
            // Passes false so that finalization does not touch the context, which is a managed
            // object.
            Dispose(false);
        }
        #endregion
    }
}
