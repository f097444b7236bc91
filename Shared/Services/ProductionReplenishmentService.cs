using Shared.Common.Models;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.Interfaces;

namespace Shared.Services;

/// <summary>
/// Works out what a production run needs at its origin (components) location, from the BOM
/// lines of its productions and the stock levels there.
/// </summary>
public class ProductionReplenishmentService(IInventoryService inventoryService)
{
    /// <summary>
    /// One replenishment per component the productions need, required, with its stock at the
    /// origin and a line per stock level there; then one per other product in stock there, not
    /// required.
    /// </summary>
    public async Task<List<ProductionReplenishmentModel>> CalculateReplenishmentsAsync(ProductionRunModel productionRun)
    {
        var stockLevels = await GetOriginStockLevelsAsync(productionRun);
        var components = productionRun.ProductionRunProducts
            .SelectMany(GetComponents)
            .DistinctBy(c => c.Id)
            .ToList();
        var componentIds = components.Select(c => c.Id).ToHashSet();
        var otherProducts = stockLevels
            .Select(sl => sl.Product)
            .Where(p => !componentIds.Contains(p.Id))
            .DistinctBy(p => p.Id);

        return components.Select(c => MakeReplenishment(c, true, stockLevels))
            .Concat(otherProducts.Select(p => MakeReplenishment(p, false, stockLevels)))
            .ToList();
    }

    /// <summary>
    /// True when every component of the production has stock at the run's origin.
    /// </summary>
    public async Task<bool> HasNecessaryReplenishmentsAsync(ProductionRunModel productionRun, Guid? productionRunProductId)
    {
        var production = productionRun.ProductionRunProducts.First(p => p.Id == productionRunProductId);
        var stockLevels = await GetOriginStockLevelsAsync(productionRun);

        return GetComponents(production)
            .All(c => stockLevels.Any(sl => sl.Product.Id == c.Id && sl.Quantity > 0));
    }

    private static IEnumerable<Product> GetComponents(ProductionRunProductModel production) =>
        (production.BOM?.BOMLines ?? []).Select(l => l.Product).OfType<Product>();

    private async Task<List<StockLevel>> GetOriginStockLevelsAsync(ProductionRunModel productionRun) =>
        await inventoryService.GetStockLevelsAsync(new InventoryFilter { LocationId = productionRun.OriginLocationId });

    private static ProductionReplenishmentModel MakeReplenishment(Product product, bool isRequired, List<StockLevel> stockLevels)
    {
        var productStockLevels = stockLevels.Where(sl => sl.Product.Id == product.Id).ToList();
        var replenishment = new ProductionReplenishmentModel
        {
            Product = product,
            IsRequired = isRequired,
            Stock = productStockLevels.Sum(sl => sl.Quantity * sl.UOMFactor),
        };
        replenishment.Lines.AddRange(productStockLevels.Select(sl => new ProductionReplenishmentLineModel { Parent = replenishment, StockLevel = sl }));
        return replenishment;
    }
}
