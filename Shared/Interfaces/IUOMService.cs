using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IUOMService
{
    /// <summary>
    /// Includes names navigation data to load. Deleted rows are left out unless requested.
    /// </summary>
    Task<List<UOM>> GetAllAsync(string[]? includes = null, bool includeDeleted = false);
}
