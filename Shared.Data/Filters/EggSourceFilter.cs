/*
 * Adds optional criteria to the base entity filter: egg source type, production system id and
 * location ids.
 */
using Shared.Data.Enums;

namespace Shared.Data.Filters
{
    public class EggSourceFilter : BaseEntityFilter
    {
        public EggSourceTypeCode? EggSourceTypeCode { get; set; }
        public Guid? EggProductionSystemId { get; set; }
        public List<Guid>? LocationIds { get; set; }
    }
}
