/*
 * A production run on an optional egg grader: its date, start time, status, and its packing
 * center, origin and destination locations. The three location properties are declared
 * non-nullable but start null. The lists of products, supplies and batches start empty rather than
 * null.
 */
namespace Shared.Data.Entities
{
    public class ProductionRun : BaseDBEntity
    {
        public DateTime Date { get; set; }
        public DateTime StartDateTime { get; set; }
        public EggGrader? EggGrader { get; set; }
        public EggProductionSystem? EggProductionSystem { get; set; }
        public Location PackingCenterLocation { get; set; } = null!;
        public ProductionRunStatus? ProductionRunStatus { get; set; }
        public Guid? OriginLocationId { get; set; }
        public Location OriginLocation { get; set; } = null!;
        public Location DestinationLocation { get; set; } = null!;
        public List<ProductionRunProduct> ProductionRunProducts { get; set; } = [];
        public List<ProductionRunSupply> ProductionRunSupplies { get; set; } = [];
        public List<ProductionBatch> ProductionBatches { get; set; } = [];
    }
}
