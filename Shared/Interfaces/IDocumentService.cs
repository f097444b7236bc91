using Shared.Data.Entities;
using Shared.Data.Filters;

namespace Shared.Interfaces;

public interface IDocumentService
{
    /// <summary>
    /// Includes names navigation data to load. Null when no document has that id.
    /// </summary>
    Task<Document?> FindByIdAsync(Guid id, string[]? includes = null);

    Task<List<Document>> GetAllAsync(DocumentFilter filter, string[]? includes = null);

    /// <summary>
    /// The document together with the documents related to it, each loaded with the includes.
    /// </summary>
    Task<List<Document>?> GetDocumentWithRelatedList(Guid id, string[]? includes = null);

    /// <summary>
    /// Adds or updates the document and gives it back as saved.
    /// </summary>
    Task<Document> SaveDocumentAsync(Document document);

    /// <summary>
    /// Moves the document to the status with that code.
    /// </summary>
    Task SetDocumentStatusAsync(Guid id, string documentStatusCode);
}
