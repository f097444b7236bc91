/*
 * Builds stock movement documents from a stock level. It looks up the document type and status by
 * code through the injected services, then assembles a document with one line holding one
 * allocation for the level's product, lot and handling unit. Nothing is saved here; the caller
 * gets the document in memory.
 */
using Shared.Data.Entities;
using Shared.Interfaces;

namespace Shared.Common.Services;

public class StockMovementHelperService(IDocumentTypeService documentTypeService, IDocumentStatusService documentStatusService)
{
    /// <summary>
    /// An unsaved, finished stock movement (MS) document of the series that moves the quantity
    /// (the whole stock level when none is given), with its lot and handling unit, from its
    /// location to the destination.
    /// </summary>
    public async Task<Document> CreateMSDocumentAsync(Series series, StockLevel stockLevel, Location destinationLocation, decimal? quantity = null)
    {
        // First throws when no type has the code MS, and the same holds for the finished status on
        // the next line.
        var documentType = (await documentTypeService.GetAllAsync()).First(dt => dt.Code == "MS");
        var documentStatus = (await documentStatusService.GetAllAsync()).First(ds => ds.Code == "finished");
        var product = stockLevel.Product;

        return new Document
        {
            DocumentTypeId = documentType.Id,
            DocumentType = documentType,
            DocumentStatus = documentStatus,
            Series = series,
            SeriesCode = series.Code,
            Date = DateTime.Now,
            OriginLocation = stockLevel.Location,
            OriginLocationName = stockLevel.Location.Name,
            DestinationLocation = destinationLocation,
            DestinationLocationName = destinationLocation.Name,
            DocumentLines =
            [
                new DocumentLine
                {
                    // Line and allocation take the same unit factor and quantity: a level of 30
                    // moves 30 when quantity is null, and 12 when 12 is passed.
                    ProductId = product.Id,
                    Product = product,
                    ProductReference = product.Reference,
                    Description = product.Name,
                    UOMFactor = stockLevel.UOMFactor,
                    Quantity = quantity ?? stockLevel.Quantity,
                    DocumentLineAllocations =
                    [
                        new DocumentLineAllocation
                        {
                            // The level's handling unit becomes the allocation's destination one;
                            // a level with no lot gives a null LotId.
                            ProductId = product.Id,
                            Product = product,
                            LotId = stockLevel.Lot?.Id,
                            Lot = stockLevel.Lot,
                            DestinationHandlingUnit = stockLevel.HandlingUnit,
                            UOMFactor = stockLevel.UOMFactor,
                            Quantity = quantity ?? stockLevel.Quantity,
                        },
                    ],
                },
            ],
        };
    }
}
