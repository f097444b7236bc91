/*
 * Pairs a location's name with its printable address.
 */
namespace Shared.Common.Dtos.Print;

public class LocationPrintDto
{
    public required string Name { get; set; }
    public required AddressPrintDto Address { get; set; }
}
