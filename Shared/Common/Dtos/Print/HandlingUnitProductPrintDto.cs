/*
 * Holds one product entry in a handling unit: the product, its packaging, unit, lot and two
 * quantities.
 */
namespace Shared.Common.Dtos.Print;

public class HandlingUnitProductPrintDto
{
    public required ProductPrintDto Product { get; set; }
    public required ProductPackagingPrintDto ProductPackaging { get; set; }
    public required UomPrintDto Uom { get; set; }
    public required LotPrintDto Lot { get; set; }
    public required decimal Quantity { get; set; }
    public required decimal ContainedQuantity { get; set; }
}
