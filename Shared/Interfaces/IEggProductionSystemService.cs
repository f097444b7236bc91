/*
 * Reads the full list of egg production systems in one call.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IEggProductionSystemService
{
    Task<List<EggProductionSystem>> GetAllAsync(string[]? includes = null, bool includeDeleted = false);
}
