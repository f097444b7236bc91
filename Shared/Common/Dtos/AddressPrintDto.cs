/*
 * Holds the street, city, postal code and country name of an address for printing.
 */
namespace Shared.Common.Dtos;

public class AddressPrintDto
{
    public required string Street { get; set; }
    public required string City { get; set; }
    public required string PostalCode { get; set; }
    public required string CountryName { get; set; }
}
