/*
 * A stock movement at a location, with an in or out direction.
 */
using Data.Entities.Enums;

namespace Shared.Data.Entities
{
    public class StockMovement : BaseDBEntity
    {
        public Location Location { get; set; } = null!;
        public StockMovementDirection Direction { get; set; }
    }
}
