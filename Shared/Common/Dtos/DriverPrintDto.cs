/*
 * Holds the driver's name shown on printed documents.
 */
namespace Shared.Common.Dtos;

public class DriverPrintDto
{
    public required string Name { get; set; }
}
