/*
 * A lot of one product, held by id, with its type, trade lot, egg production system and egg
 * producer code. Its lay and best-before dates are both optional.
 */
namespace Shared.Data.Entities
{
    public class Lot : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
        public Guid? ProductId { get; set; }
        public Guid? LotTypeId { get; set; }
        public TradeLot? TradeLot { get; set; }
        public Guid? EggProductionSystemId { get; set; }
        public string EggProducerCode { get; set; } = string.Empty;
        public DateTime? LayDate { get; set; }
        public DateTime? BestBeforeDate { get; set; }
    }
}
