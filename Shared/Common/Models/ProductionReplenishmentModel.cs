using Shared.Data.Entities;

namespace Shared.Common.Models;

/// <summary>
/// The replenishment of one component at the run's origin location. A required component is
/// needed by a production of the run; stock that no production needs is not required and can be
/// returned.
/// </summary>
public class ProductionReplenishmentModel
{
    public required Product Product { get; init; }
    public required bool IsRequired { get; init; }

    /// <summary>
    /// The stock there, in the base unit (quantity times unit factor, summed).
    /// </summary>
    public required decimal Stock { get; init; }

    public List<ProductionReplenishmentLineModel> Lines { get; } = [];
}

/// <summary>
/// One stock level of a replenishment's component; a replenishment without stock shows one line
/// without a stock level.
/// </summary>
public class ProductionReplenishmentLineModel
{
    public required ProductionReplenishmentModel Parent { get; init; }
    public StockLevel? StockLevel { get; init; }
}
