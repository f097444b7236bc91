/*
 * Holds a vehicle's model and license plate for printed documents.
 */
namespace Shared.Common.Dtos.Print;

public class VehiclePrintDto
{
    public required string Model { get; set; }
    public required string LicensePlate { get; set; }
}
