/*
 * A line of a document: a product with its reference and packaging, and a unit of measure copied
 * as name, abbreviation and factor. It also holds a quantity, the id of an origin line and the
 * line's allocations.
 */
namespace Shared.Data.Entities
{
    public class DocumentLine : BaseDBEntity
    {
        public string Description { get; set; } = string.Empty;
        public Guid? ProductId { get; set; }
        public Product? Product { get; set; }
        public string ProductReference { get; set; } = string.Empty;
        public ProductPackaging? ProductPackaging { get; set; }
        public UOM? UOM { get; set; }
        public string UOMName { get; set; } = string.Empty;
        public string UOMAbbreviation { get; set; } = string.Empty;
        public decimal UOMFactor { get; set; }
        public decimal Quantity { get; set; }
        public Guid? OriginDocumentLineId { get; set; }
        public List<DocumentLineAllocation>? DocumentLineAllocations { get; set; }
    }
}
