/*
 * Holds the header of a printed document: its type, series, number, status and dates, a barcode,
 * and nested print objects for locations, parties, delivery address, driver, vehicle and carrier.
 * Every property is required, so object initializers must set each one, and the nested objects
 * carry their own required members.
 */
using System;
using Shared.Common.Dtos.Print;

namespace Shared.Common.Dtos;

public class DocumentHeaderPrintDto
{
    public required string DocumentTypeCode { get; set; }
    public required string SeriesCode { get; set; }
    public required int Number { get; set; }
    public required string DocumentStatusCode { get; set; }
    public required DateTime Date { get; set; }
    /// <summary>
    /// Required yet nullable, so an initializer must still assign it, even if only to null when
    /// nothing has been dispatched.
    /// </summary>
    public required DateTime? DispatchDate { get; set; }
    public required string Barcode { get; set; }
    public required LocationPrintDto OriginLocation { get; set; }
    public required LocationPrintDto DestinationLocation { get; set; }
    public required CustomerPrintDto Customer { get; set; }
    public required SupplierPrintDto Supplier { get; set; }
    public required AddressPrintDto DeliveryAddress { get; set; }
    public required DriverPrintDto Driver { get; set; }
    public required VehiclePrintDto Vehicle { get; set; }
    public required CarrierPrintDto Carrier { get; set; }
}
