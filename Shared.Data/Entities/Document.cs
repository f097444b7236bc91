/*
 * Holds one stock document: its type, status, series and number, dates, origin and destination
 * locations, trading party, transport details, optional production order data and its lines. Each
 * location, party, driver and vehicle appears twice, once as a link and once as plain text fields,
 * so a reader can take the text without the linked record. DocumentStatus is declared non-nullable
 * but starts null until assigned; the other links are nullable.
 */
namespace Shared.Data.Entities
{
    /// <summary>
    /// A stock document. Party, location, driver, vehicle and carrier names and addresses are
    /// copied onto the document when it is made, beside the links to the records they came from.
    /// </summary>
    public class Document : BaseDBEntity
    {
        /// <summary>
        /// DocumentTypeId can be matched with the known ids DocumentType.ECId and
        /// DocumentType.EXId.
        /// </summary>
        public Guid? DocumentTypeId { get; set; }
        public DocumentType? DocumentType { get; set; }
        public DocumentStatus DocumentStatus { get; set; } = null!;
        public Series? Series { get; set; }
        /// <summary>
        /// SeriesCode keeps the series code as text beside the optional Series link.
        /// </summary>
        public string SeriesCode { get; set; } = string.Empty;
        public int Number { get; set; }
        public string Barcode { get; set; } = string.Empty;
        public DateTime Date { get; set; }
        /// <summary>
        /// Dispatch and promised delivery dates are optional, unlike Date.
        /// </summary>
        public DateTime? DispatchDate { get; set; }
        public DateTime? PromisedDeliveryDate { get; set; }

        /// <summary>
        /// Origin and destination each hold an optional link plus name, address, city, postal code
        /// and country name as text.
        /// </summary>
        public Location? OriginLocation { get; set; }
        public string OriginLocationName { get; set; } = string.Empty;
        public string OriginLocationAddress { get; set; } = string.Empty;
        public string OriginLocationCity { get; set; } = string.Empty;
        public string OriginLocationPostalCode { get; set; } = string.Empty;
        public string OriginLocationCountryName { get; set; } = string.Empty;
        public Location? DestinationLocation { get; set; }
        public string DestinationLocationName { get; set; } = string.Empty;
        public string DestinationLocationAddress { get; set; } = string.Empty;
        public string DestinationLocationCity { get; set; } = string.Empty;
        public string DestinationLocationPostalCode { get; set; } = string.Empty;
        public string DestinationLocationCountryName { get; set; } = string.Empty;

        /// <summary>
        /// Customer or Supplier is the party. Their names and the driver, vehicle and carrier text
        /// sit beside the optional links.
        /// </summary>
        public Customer? Customer { get; set; }
        public string CustomerName { get; set; } = string.Empty;
        public CustomerAddress? DeliveryCustomerAddress { get; set; }
        public Supplier? Supplier { get; set; }
        public string SupplierName { get; set; } = string.Empty;
        public Driver? Driver { get; set; }
        public string DriverName { get; set; } = string.Empty;
        public Vehicle? Vehicle { get; set; }
        public string VehicleModel { get; set; } = string.Empty;
        public string VehicleLicensePlate { get; set; } = string.Empty;
        public string CarrierName { get; set; } = string.Empty;

        // Production order (OP) data
        public EggGrader? EggGrader { get; set; }
        /// <summary>
        /// Production order fields. QuantityPlanned and QuantityProduced are decimals, and each
        /// DocumentProductionBatch pairs a production batch with a quantity.
        /// </summary>
        public Product? Product { get; set; }
        public BOM? BOM { get; set; }
        public ProductPackaging? ProductPackaging { get; set; }
        public decimal QuantityPlanned { get; set; }
        public decimal QuantityProduced { get; set; }
        public List<DocumentProductionBatch>? DocumentProductionBatches { get; set; }

        /// <summary>
        /// DocumentLines may be null, which is distinct from an empty list.
        /// </summary>
        public List<DocumentLine>? DocumentLines { get; set; }
    }
}
