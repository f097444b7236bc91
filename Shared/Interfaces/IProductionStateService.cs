using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IProductionStateService
{
    /// <summary>
    /// Includes names navigation data to load. Deleted rows are left out unless requested.
    /// </summary>
    Task<List<ProductionState>> GetAllAsync(string[]? includes = null, bool includeDeleted = false);
}
