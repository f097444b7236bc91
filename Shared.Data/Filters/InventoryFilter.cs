/*
 * Stock search criteria, each optional: product types, product, handling unit, location, excluded
 * locations, building, earliest laying date and egg producer code.
 */
namespace Shared.Data.Filters
{
    public class InventoryFilter : BaseEntityFilter
    {
        public List<Guid>? ProductTypeIds { get; set; }
        public Guid? ProductId { get; set; }
        public Guid? HandlingUnitId { get; set; }
        public Guid? LocationId { get; set; }
        public List<Guid>? ExcludedLocationIds { get; set; }
        public Guid? BuildingId { get; set; }
        public DateTime? MinLayingDate { get; set; }
        public string? EggProducerCode { get; set; }
    }
}
