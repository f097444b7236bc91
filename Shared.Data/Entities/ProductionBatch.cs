/*
 * A batch within a production run. It holds the production date, start and optional end time,
 * batch code, packing center, lot sequence number and trade lot code. It also holds the eggs'
 * production system, producer code, and lay and best-before dates.
 */
namespace Shared.Data.Entities
{
    public class ProductionBatch : BaseDBEntity
    {
        public ProductionRun? ProductionRun { get; set; }
        public DateTime ProductionDate { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public string BatchCode { get; set; } = string.Empty;
        public Location? PackingCenterLocation { get; set; }
        public int LotSequenceNumber { get; set; }
        public string TradeLotCode { get; set; } = string.Empty;
        public EggProductionSystem? EggProductionSystem { get; set; }
        public string? EggProducerCode { get; set; }
        public DateTime? LayDate { get; set; }
        public DateTime? BestBeforeDate { get; set; }
    }
}
