using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ILocationService
{
    Task<Location> FindByIdAsync(Guid id);
}
