/*
 * A trade lot, known by its code, which lots may link to.
 */
namespace Shared.Data.Entities
{
    public class TradeLot : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
    }
}
