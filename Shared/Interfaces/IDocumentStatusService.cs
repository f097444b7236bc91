/*
 * Lists document statuses; the stock movement helper picks finished from it.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IDocumentStatusService
{
    Task<List<DocumentStatus>> GetAllAsync(string[]? includes = null, bool includeDeleted = false);
}
