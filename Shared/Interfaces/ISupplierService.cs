using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.Interfaces;

public interface ISupplierService
{
    /// <summary>
    /// Includes name navigation data to load for the filtered suppliers.
    /// </summary>
    Task<List<Supplier>> GetAllAsync(SupplierFilter filter, string[]? includes = null);
}
