/*
 * An egg supply of a production run: its status, sort order, whether it is next, the eggs'
 * production system, producer type and code, optional lay date, and zones as strings.
 */
using Shared.Data.Enums;

namespace Shared.Data.Entities
{
    public class ProductionRunSupply : BaseDBEntity
    {
        public ProductionRunSupplyStatus ProductionRunSupplyStatus { get; set; } = null!;
        public bool IsNext { get; set; }
        public int SortOrder { get; set; }
        public EggProductionSystem? EggProductionSystem { get; set; }
        public EggProducerTypeCode EggProducerTypeCode { get; set; }
        public string EggProducerCode { get; set; } = string.Empty;
        public DateTime? LayDate { get; set; }
        public List<string> Zones { get; set; } = [];
    }
}
