/*
 * Finds one location by id, or lists all of them.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ILocationService
{
    Task<Location> FindByIdAsync(Guid id);

    Task<List<Location>> GetAllAsync(string[]? includes = null, bool includeDeleted = false);
}
