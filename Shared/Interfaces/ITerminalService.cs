using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface ITerminalService
{
    /// <summary>
    /// Null when no terminal has that id.
    /// </summary>
    Task<Terminal?> FindByIdAsync(Guid id, string[]? includes = null);
}
