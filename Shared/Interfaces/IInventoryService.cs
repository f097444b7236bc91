using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.Data.Models;

namespace Shared.Interfaces;

public interface IInventoryService
{
    /// <summary>
    /// One line per product and packaging pair of those products that has stock.
    /// </summary>
    Task<List<ProductPackagingStock>> GetCurrentStockForProductsAndPackagingsAsync(List<Guid> productIds);

    Task<List<StockLevel>> GetStockLevelsAsync(InventoryFilter filter);

    /// <summary>
    /// The movements that match the filter, oldest first.
    /// </summary>
    Task<List<StockMovement>> GetStockHistoryAsync(InventoryFilter filter);
}
