using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IProductionRunService
{
    Task<ProductionRun?> FindByIdAsync(Guid id, string[]? includes = null);

    /// <summary>
    /// The egg grader's run that is not finished yet, or null; a grader has at most one.
    /// </summary>
    Task<ProductionRun?> FindUnfinishedByEggGraderIdAsync(Guid eggGraderId);

    /// <summary>
    /// Adds or updates the run with its children and gives it back as saved.
    /// </summary>
    Task<ProductionRun> SaveAsync(ProductionRun productionRun);
}
