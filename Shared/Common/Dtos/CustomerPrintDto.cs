/*
 * Holds a customer's code, name and VAT number for printed documents.
 */
namespace Shared.Common.Dtos;

public class CustomerPrintDto
{
    public required string Code { get; set; }
    public required string Name { get; set; }
    public required string VatNumber { get; set; }
}
