/*
 * Tests the replenishment calculation, the production start check, the MS stock movement document
 * and the trade lot code. An inventory fake returns the stock levels at the filter's location, and
 * a run helper builds a one-product run whose BOM lists the given components. The document type
 * and status fakes supply the codes the movement document is expected to pick.
 */
using Shared.Common.Models;
using Shared.Common.Services;
using Shared.Data.Entities;
using Shared.Data.Filters;
using Shared.Data.Models;
using Shared.Interfaces;
using Shared.Services;
using Shared.Util;

namespace Shared.Tests.Production;

public class ProductionServicesTests
{
    private static readonly Location Origin = new() { Id = Guid.NewGuid(), Name = "Armazém Componentes" };
    private static readonly Product Eggs = new() { Id = Guid.NewGuid(), Name = "Ovo cru" };
    private static readonly Product Boxes = new() { Id = Guid.NewGuid(), Name = "Caixa 12" };
    private static readonly Product Labels = new() { Id = Guid.NewGuid(), Name = "Rótulo" };
    private static readonly Product Trays = new() { Id = Guid.NewGuid(), Name = "Tabuleiro" };

    /// <summary>
    /// UOMFactor 1 keeps quantities unscaled, each stock level gets its own new handling unit, and
    /// the location defaults to Origin, where the run takes its stock.
    /// </summary>
    private static StockLevel Stock(Product product, decimal quantity, Location? location = null) =>
        new() { Product = product, Quantity = quantity, UOMFactor = 1, Location = location ?? Origin, HandlingUnit = new HandlingUnit { Id = Guid.NewGuid() } };

    /// <summary>
    /// The run's origin is Origin, so only stock held there counts for it.
    /// </summary>
    private static ProductionRunModel Run(params Product[] components) => new(new ProductionRun
    {
        OriginLocationId = Origin.Id,
        OriginLocation = Origin,
        ProductionRunProducts =
        [
            new ProductionRunProduct
            {
                Id = Guid.NewGuid(),
                Product = new Product { Name = "Ovos M 12" },
                BOM = new BOM { BOMLines = components.Select(c => new BOMLine { ProductId = c.Id, Product = c }).ToList() },
            },
        ],
    });

    private class InventoryService(params StockLevel[] stockLevels) : IInventoryService
    {
        /// <summary>
        /// Filters by location only, not by product, so stock of products outside the BOM also
        /// reaches the service.
        /// </summary>
        public Task<List<StockLevel>> GetStockLevelsAsync(InventoryFilter filter) =>
            Task.FromResult(stockLevels.Where(sl => sl.Location.Id == filter.LocationId).ToList());
        public Task<List<ProductPackagingStock>> GetCurrentStockForProductsAndPackagingsAsync(List<Guid> productIds) => throw new NotSupportedException();
        public Task<List<StockMovement>> GetStockHistoryAsync(InventoryFilter filter) => throw new NotSupportedException();
    }

    [Fact]
    public async Task ReplenishmentsListNeededComponentsThenStockNoProductionNeeds()
    {
        var elsewhere = new Location { Id = Guid.NewGuid() };
        var service = new ProductionReplenishmentService(new InventoryService(
            Stock(Eggs, 100), Stock(Eggs, 50), Stock(Boxes, 8, elsewhere), Stock(Trays, 20)));

        // Eggs have 100 + 50 at Origin, giving stock 150 over two lines. Boxes are in the BOM but
        // their only stock is elsewhere, so they stay required with 0 and no lines. Trays are
        // stocked at Origin but not in the BOM, so they follow as not required with 20 in one
        // line.
        var replenishments = await service.CalculateReplenishmentsAsync(Run(Eggs, Boxes));

        Assert.Equal([(Eggs, true, 150m, 2), (Boxes, true, 0m, 0), (Trays, false, 20m, 1)],
            replenishments.Select(r => (r.Product, r.IsRequired, r.Stock, r.Lines.Count)));
        // Every line's stock level is of the same product as the replenishment it belongs to.
        Assert.All(replenishments.SelectMany(r => r.Lines), l => Assert.Same(l.Parent.Product, l.StockLevel!.Product));
    }

    [Fact]
    public async Task ProductionCanStartOnlyWhenEveryComponentHasStock()
    {
        // Boxes have a stock level of 0, which must count as having no stock.
        var service = new ProductionReplenishmentService(new InventoryService(Stock(Eggs, 100), Stock(Boxes, 0), Stock(Labels, 5)));

        var withStock = Run(Eggs, Labels);
        var withoutStock = Run(Eggs, Boxes);

        // The check takes the run product's Id, so it concerns that product's BOM.
        Assert.True(await service.HasNecessaryReplenishmentsAsync(withStock, withStock.ProductionRunProducts[0].Id));
        Assert.False(await service.HasNecessaryReplenishmentsAsync(withoutStock, withoutStock.ProductionRunProducts[0].Id));
    }

    private class DocumentTypeService : IDocumentTypeService
    {
        /// <summary>
        /// EC has no Id and MS has one. The document is expected to carry the MS type.
        /// </summary>
        public Task<List<DocumentType>> GetAllAsync(string[]? includes = null, bool includeDeleted = false) =>
            Task.FromResult(new List<DocumentType> { new() { Code = "EC" }, new() { Id = Guid.NewGuid(), Code = "MS" } });
    }

    private class DocumentStatusService : IDocumentStatusService
    {
        public Task<List<DocumentStatus>> GetAllAsync(string[]? includes = null, bool includeDeleted = false) =>
            Task.FromResult(new List<DocumentStatus> { new() { Code = "draft" }, new() { Code = "finished" } });
    }

    [Fact]
    public async Task MSDocumentMovesTheStockLevelToTheDestination()
    {
        var stockLevel = Stock(Eggs, 360);
        stockLevel.Lot = new Lot { Id = Guid.NewGuid(), Code = "L1" };
        var destination = new Location { Id = Guid.NewGuid(), Name = "Armazém Ovo" };
        var series = new Series { Id = Guid.NewGuid(), Code = "T1" };

        var document = await new StockMovementHelperService(new DocumentTypeService(), new DocumentStatusService())
            .CreateMSDocumentAsync(series, stockLevel, destination);

        // The document is returned unsaved, with no Id.
        Assert.Null(document.Id);
        Assert.Equal(("MS", "finished", "T1"), (document.DocumentType!.Code, document.DocumentStatus.Code, document.SeriesCode));
        // The origin is the stock level's location, here Origin from the Stock helper.
        Assert.Equal((Origin, destination), (document.OriginLocation, document.DestinationLocation));
        var line = Assert.Single(document.DocumentLines!);
        Assert.Equal((Eggs, 360m), (line.Product, line.Quantity));
        var allocation = Assert.Single(line.DocumentLineAllocations!);
        // The allocation reuses the stock level's lot and handling unit, and moves the full 360.
        Assert.Equal((stockLevel.Lot, stockLevel.HandlingUnit, 360m), (allocation.Lot, allocation.DestinationHandlingUnit, allocation.Quantity));

        // With an explicit quantity of 5, both the line and its allocation take 5 instead of the
        // stock level's 360.
        var partial = await new StockMovementHelperService(new DocumentTypeService(), new DocumentStatusService())
            .CreateMSDocumentAsync(series, stockLevel, destination, 5);

        var partialLine = Assert.Single(partial.DocumentLines!);
        Assert.Equal((5m, 5m), (partialLine.Quantity, Assert.Single(partialLine.DocumentLineAllocations!).Quantity));
    }

    [Fact]
    public void TradeLotCodeMarksFreeProducers()
    {
        // 2024-03-05 is day 65 of a leap year (31 + 29 + 5). That gives L, the two-digit year 24
        // and the day padded to three digits; passing true adds F after the L.
        Assert.Equal("L24065", TradeLotUtil.GenerateTradeLotCode(new DateTime(2024, 3, 5), false));
        Assert.Equal("LF24065", TradeLotUtil.GenerateTradeLotCode(new DateTime(2024, 3, 5), true));
    }
}
