using System.Collections.Generic;

namespace Shared.Common.Dtos;

using Shared.Common.Dtos.Print;

/// <summary>
/// One printed document line, holding product data copied from the product and the handling units
/// that carry the line's quantity.
/// </summary>
public class DocumentLinePrintDto
{

    // Document data (copied from Document)
    public required string Description { get; set; }

    // Product data (copied from Product)
    public required ProductPrintDto Product { get; set; }
    /// <summary>
    /// Packaging and unit of measure come separately from the product, because one product may have
    /// several packagings.
    /// </summary>
    public required ProductPackagingPrintDto ProductPackaging { get; set; }
    public required UomPrintDto Uom { get; set; }

    // Lines data
    public required decimal Quantity { get; set; }

    // Handling units contents
    public required List<HandlingUnitPrintDto> HandlingUnits { get; set; }
}
