using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
    public partial class Home_Framework
    {
        /// <summary>
        /// Enabled products, those with stock in any warehouse, and the stock valued at each
        /// product's average price.
        /// </summary>
        public ProductInformation GetProductInformation()
        {
            var products = _context.Product.Where(product => product.Enable)
                .Select(product => new { Qty = product.ProductWarehouse.Sum(w => (int?)w.Qty) ?? 0, Price = product.AveragePrice ?? 0 })
                .ToList();
            return new ProductInformation
            {
                NumProducts = products.Count,
                NumProductsInStock = products.Count(product => product.Qty > 0),
                InventoryValue = (decimal)products.Sum(product => product.Qty * product.Price)
            };
        }

        /// <summary>
        /// The 15 products with most units on pending or confirmed sales orders, leaving out canceled
        /// and removed lines.
        /// </summary>
        public IEnumerable<MostSelledProducts> GetMostSelledProducts()
        {
            return (from details in _context.OrderDetails
                    where details.OrderOut != null && (details.OrderOut.OrderStatus.Id == 1 || details.OrderOut.OrderStatus.Id == 5)
                          && details.OrderDetailsStatus.Id != 3 && details.OrderDetailsStatus.Id != 4
                    group details by new { details.Product.Id, details.Product.Item } into g
                    select new MostSelledProducts
                    {
                        Id = g.Key.Id,
                        Item = g.Key.Item,
                        Qty = g.Sum(x => x.AmountSent) ?? 0,
                        Total = g.Sum(x => x.SalePrice * x.AmountSent) ?? 0
                    }).OrderByDescending(x => x.Qty).Take(15).ToList();
        }
    }
}
