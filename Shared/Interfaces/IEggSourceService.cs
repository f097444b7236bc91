using Data.Entities.Models;
using Shared.Data.Filters;

namespace Shared.Interfaces;

public interface IEggSourceService
{
    /// <summary>
    /// The egg sources (farms of the company and suppliers' laying houses) that match the filter.
    /// </summary>
    Task<List<EggSource>> GetAllAsync(EggSourceFilter filter);
}
