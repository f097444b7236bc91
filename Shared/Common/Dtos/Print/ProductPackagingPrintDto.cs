/*
 * Holds a packaging's name, quantity, GTIN and alternative reference for printing.
 */
namespace Shared.Common.Dtos.Print;

public class ProductPackagingPrintDto
{
    public required string Name { get; set; }
    public required decimal Quantity { get; set; }
    public required string Gtin { get; set; }
    public required string AltReference { get; set; } 
}
