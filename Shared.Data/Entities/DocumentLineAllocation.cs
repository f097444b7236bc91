/*
 * An allocation of a document line: product and lot by id and link, a destination handling unit,
 * the unit of measure copied as name, abbreviation and factor, and a quantity.
 */
namespace Shared.Data.Entities
{
    public class DocumentLineAllocation : BaseDBEntity
    {
        public Guid? ProductId { get; set; }
        public Product? Product { get; set; }
        public Guid? LotId { get; set; }
        public Lot? Lot { get; set; }
        public HandlingUnit? DestinationHandlingUnit { get; set; }
        public UOM? UOM { get; set; }
        public string UOMName { get; set; } = string.Empty;
        public string UOMAbbreviation { get; set; } = string.Empty;
        public decimal UOMFactor { get; set; }
        public decimal Quantity { get; set; }
    }
}
