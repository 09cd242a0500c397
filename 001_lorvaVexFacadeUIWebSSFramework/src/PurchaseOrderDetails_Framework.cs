/*
 * Reads and changes purchase-order detail lines through one Entity Framework context that the
 * class creates and disposes. Lines move between numeric statuses: staged lines in status 1 get an
 * order and status 2 from AcceptedItems. After that, ListItemsPendingPurchaseOrderDetails finds
 * them through the order id instead of the user. Adds and full edits first swap each related
 * object for the tracked row with the same Id, so saving links existing rows. Received quantities
 * grow and shrink on the line, and cancelling a range also takes them back out of the stock rows.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Data.Entity;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
  public class PurchaseOrderDetails_Framework : IDisposable
  {
    /// <summary>
    /// Created in the constructor and shared by every method, so entities loaded by one call stay
    /// tracked for later calls on the same instance.
    /// </summary>
    private readonly ServerDbContext _context;
    /// <summary>
    /// Set once disposal has run, so a second Dispose call does nothing.
    /// </summary>
    private bool dispose = false;

    public PurchaseOrderDetails_Framework()
    {
      _context = new ServerDbContext();
    }

    /// <summary>
    /// Both null and 0 for orderId take the staged-lines branch. Each branch loads its rows with
    /// ToListAsync before projecting them.
    /// </summary>
    public async Task<IQueryable<OrderTempItems>> ListItemsPendingPurchaseOrderDetails(string userId, string supplierId, int? orderId)
    {
      // Without an order: the user's staged lines (status 1); with one: the order's accepted lines
      // (status 2). A new product not yet in the catalogue reads from its temporary product.
      var list = orderId == 0 || orderId == null
        ? await _context.PurchaseOrderDetails.Where(x => x.Employee.AspNetUserId == userId && x.OrderDetailsStatus.Id == 1).ToListAsync()
        : await _context.PurchaseOrderDetails.Where(x => x.PurchaseOrder.Id == orderId && x.OrderDetailsStatus.Id == 2).ToListAsync();
      // The rows are already in memory, so the null-propagating operators are allowed here, which
      // they would not be inside a query expression. Product_Id is 0 when there is no catalogue
      // product. Example: requested 10, received 4 and price 2.5 give Balance 6 and Total 25,
      // since Total uses the requested amount. AsQueryable wraps the in-memory list, so further
      // filters run in memory.
      return list.Select(x => new OrderTempItems
      {
        TempItem_Id = x.Id,
        Product_Id = x.Product?.Id ?? 0,
        Barcode = x.Product?.BarCode ?? x.ProductTemp?.BarCode,
        Item = x.Product?.Item ?? x.ProductTemp?.Item,
        Description = x.Product?.Description ?? x.ProductTemp?.Description,
        SubLocation = x.ProductWarehouse?.SubLocation ?? x.ProductTemp?.SubLocation,
        Warehouse = x.ProductWarehouse?.Warehouse?.Name,
        QtyRequested = x.RequestedAmount,
        QtyReceived = x.ReceivedAmount,
        Balance = x.RequestedAmount - x.ReceivedAmount,
        Price = x.PurchasePrice,
        Total = x.PurchasePrice * x.RequestedAmount,
        Notes = x.Notes,
        IsNewProduct = x.IsNewProduct,
        ProductIsMatched = x.ProductIsMatched
      }).AsQueryable();
    }

    public async Task AddItem(PurchaseOrderDetails purchaseOrderDetails)
    {
      // Each incoming related object only carries an Id. Replacing it with the row loaded by that
      // Id makes Add link to existing rows rather than insert copies. Every related object must be
      // non-null before this call, and an Id with no row leaves that relation null.
      purchaseOrderDetails.PurchaseOrder = await _context.PurchaseOrder.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.PurchaseOrder.Id);
      purchaseOrderDetails.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.OrderType.Id);
      purchaseOrderDetails.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Product.Id);
      purchaseOrderDetails.ProductTemp = await _context.ProductTemp.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.ProductTemp.Id);
      purchaseOrderDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Employee.Id);
      purchaseOrderDetails.Supplier = await _context.Supplier.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Supplier.Id);
      purchaseOrderDetails.ProductWarehouse = await _context.ProductWarehouse.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.ProductWarehouse.Id);
      purchaseOrderDetails.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.OrderDetailsStatus.Id);

      _context.PurchaseOrderDetails.Add(purchaseOrderDetails);
      await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<PurchaseOrderDetails>> GetDetailsPurchaseOrder(int purchaseOrder)
    {
      // The query is returned unexecuted, so it runs when the caller enumerates it, which must
      // happen before this instance is disposed.
      return await Task.Run(
          () => _context.PurchaseOrderDetails.Where(orderDetails => orderDetails.PurchaseOrder.Id == purchaseOrder &&
                                                               orderDetails.OrderDetailsStatus.Id == 2)
      );
    }

    public async Task<PurchaseOrderDetails> Details(int purchaseOrderId)
    {
      // Returns null when no line has the id. The cancel, delete and quantity methods use the
      // result directly.
      return await _context.PurchaseOrderDetails.Where(orderDetails => orderDetails.Id == purchaseOrderId).FirstOrDefaultAsync();
    }

    public async Task<IQueryable<PurchaseOrderDetails>> ListItemFromProduct(int product_Id)
    {
      // Deferred like GetDetailsPurchaseOrder, and yields only the product's lines in status 1 or
      // 2.
      return await Task.Run(() => _context.PurchaseOrderDetails.Where(details => details.Product.Id == product_Id).Where(details => details.OrderDetailsStatus.Id == 1 || details.OrderDetailsStatus.Id == 2));
    }

    public async Task EditItem(PurchaseOrderDetails purchaseOrderDetails)
    {
      // Same resolution as AddItem. Marking the entry Modified then writes every column of the
      // line, not only the changed ones.
      purchaseOrderDetails.PurchaseOrder = await _context.PurchaseOrder.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.PurchaseOrder.Id);
      purchaseOrderDetails.OrderType = await _context.OrderType.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.OrderType.Id);
      purchaseOrderDetails.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Product.Id);
      purchaseOrderDetails.ProductTemp = await _context.ProductTemp.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.ProductTemp.Id);
      purchaseOrderDetails.Employee = await _context.Employee.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Employee.Id);
      purchaseOrderDetails.Supplier = await _context.Supplier.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Supplier.Id);
      purchaseOrderDetails.ProductWarehouse = await _context.ProductWarehouse.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.ProductWarehouse.Id);
      purchaseOrderDetails.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.OrderDetailsStatus.Id);

      _context.Entry(purchaseOrderDetails).State = EntityState.Modified;
      await _context.SaveChangesAsync();
    }

    public async Task EditFormMatch(PurchaseOrderDetails purchaseOrderDetails)
    {
      // Only the product is re-resolved here; the other related objects are saved as passed in.
      purchaseOrderDetails.Product = await _context.Product.FirstOrDefaultAsync(x => x.Id == purchaseOrderDetails.Product.Id);
      // A new product's line has no stock row yet: it receives into the matched product's default one.
      if (purchaseOrderDetails.ProductWarehouse == null)
        purchaseOrderDetails.ProductWarehouse = await _context.ProductWarehouse.FirstOrDefaultAsync(x => x.Product.Id == purchaseOrderDetails.Product.Id && x.IsDefaultWarehouse);
      _context.Entry(purchaseOrderDetails).State = EntityState.Modified;
      await _context.SaveChangesAsync();
    }


    public async Task EditRowColumn(int details_Id, string propertyName, string propertyValue)
    {
      var orderDetails = await Details(details_Id);
      // Finds the property by name and converts the text to its type, unwrapping a nullable type
      // first. For an int? property, "5" becomes the int 5 before assignment.
      Type valueType = orderDetails.GetType().GetProperty(propertyName).PropertyType;
      orderDetails.GetType().GetProperty(propertyName).SetValue(orderDetails, Convert.ChangeType(propertyValue, Nullable.GetUnderlyingType(valueType) ?? valueType));

      _context.Entry(orderDetails).State = EntityState.Modified;
      await _context.SaveChangesAsync();
    }

    public async Task CancelItem(int purchaseOrderId)
    {
      PurchaseOrderDetails item = await Details(purchaseOrderId);

      // Status 3 is the same value CancelRangeItems assigns, and the line stays in the table.
      item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 3);
      _context.Entry(item).State = EntityState.Modified;
      await _context.SaveChangesAsync();

    }

    public async Task CancelRangeItems(List<PurchaseOrderDetails> purchaseOrderDetails)
    {
      // Must run before the received amounts are zeroed below, or nothing would be subtracted.
      // Example: stock 20 and received 4 leave stock at 16 and the line at 0. Each stock row is
      // saved on its own.
      foreach (var item in purchaseOrderDetails)
      {
        // The received amount leaves the line's own stock row; a line with none received nothing into stock.
        var productWarehouse = item.ProductWarehouse;
        if (productWarehouse == null) continue;
        productWarehouse.Qty -= item.ReceivedAmount;
        _context.Entry(productWarehouse).State = EntityState.Modified;
        await _context.SaveChangesAsync();
      }

      purchaseOrderDetails.ForEach(x =>
      {
        x.ReceivedAmount = 0;
        // Runs a synchronous status query once for each line.
        x.OrderDetailsStatus = _context.OrderDetailsStatus.Where(o => o.Id == 3).FirstOrDefault();
      });

      foreach (var item in purchaseOrderDetails)
      {
        _context.Entry(item).State = EntityState.Modified;
        await _context.SaveChangesAsync();
      }
    }

    public async Task DeleteItem(int purchaseOrderId)
    {
      PurchaseOrderDetails item = await Details(purchaseOrderId);

      // Only the status changes to 4; the row itself stays in the table.
      item.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 4);
      _context.Entry(item).State = EntityState.Modified;
      await _context.SaveChangesAsync();
    }


    public async Task AddQtyToItemDetails(int orderDetailsId, int qty)
    {
      var details = await Details(orderDetailsId);
      // Only the line changes here and no stock row is updated. Example: received 4 plus qty 3
      // stores 7.
      details.ReceivedAmount += qty;
      _context.Entry(details).State = EntityState.Modified;
      await _context.SaveChangesAsync();
    }

    public async Task RemoveQtyToItemDetails(int orderDetailsId, int qty)
    {
      var details = await Details(orderDetailsId);
      // Mirror of AddQtyToItemDetails: received 7 minus qty 3 stores 4, with no stock row touched.
      details.ReceivedAmount -= qty;
      _context.Entry(details).State = EntityState.Modified;
      await _context.SaveChangesAsync();
    }

    public async Task AcceptedItems(IEnumerable<OrderTempItems> listItems, int orderId)
    {
      // ToList takes a snapshot of the items before the loop. Each line is saved on its own, so a
      // failure partway leaves the earlier lines already accepted.
      foreach (var item in listItems.ToList())
      {
        var element = await Details(item.TempItem_Id);
        element.OrderDetailsStatus = await _context.OrderDetailsStatus.FirstOrDefaultAsync(x => x.Id == 2);
        element.PurchaseOrder = await _context.PurchaseOrder.FirstOrDefaultAsync(x => x.Id == orderId);
        _context.Entry(element).State = EntityState.Modified;
        await _context.SaveChangesAsync();
      }
    }
    #region IDisposable
    /// <summary>
    /// The parameter is true from Dispose and false from the finalizer, and only the true path
    /// disposes the context.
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
      // Disposal has already run, so the finalizer is not needed.
      GC.SuppressFinalize(this);
    }

    ~PurchaseOrderDetails_Framework()
    {
      // Passes false so the context, a managed object, is not touched during finalization.
      Dispose(false);
    }
    #endregion
  }
}
