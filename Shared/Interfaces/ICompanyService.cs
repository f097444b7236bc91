using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ICompanyService
{
    /// <summary>
    /// The company that runs this packing centre.
    /// </summary>
    Task<Company> GetAsync();
}
