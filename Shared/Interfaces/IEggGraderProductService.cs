/*
 * Reads an egg grader's products by grader id and saves one at a time.
 */
using Shared.Data.Entities;

namespace Shared.Interfaces;

public interface IEggGraderProductService
{
    Task<List<EggGraderProduct>> GetByEggGraderIdAsync(Guid eggGraderId);

    Task<EggGraderProduct> SaveAsync(EggGraderProduct eggGraderProduct);
}
