/*
 * A quantity of a product in a location and handling unit, optionally of a lot, with a unit
 * factor. The three non-nullable links start null.
 */
namespace Shared.Data.Entities
{
    public class StockLevel : BaseDBEntity
    {
        public Product Product { get; set; } = null!;
        public Lot? Lot { get; set; }
        public Location Location { get; set; } = null!;
        public HandlingUnit HandlingUnit { get; set; } = null!;
        public decimal Quantity { get; set; }
        public decimal UOMFactor { get; set; }
    }
}
