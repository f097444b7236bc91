using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ISeriesService
{
    /// <summary>
    /// Returns a non-null Series, unlike the FindByIdAsync of documents.
    /// </summary>
    Task<Series> FindByIdAsync(Guid id);
}
