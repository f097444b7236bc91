/*
 * Binds the generic base entity repository to ProductCategory on the given AppDbContext, exposing
 * it as IProductCategoryRepository and overriding only SearchFields with Id and Name.
 */
using Shared.Client;
using Shared.Common;
using Shared.Data.DbContexts;
using Shared.Data.Entities;
using Shared.DB.Interfaces;

namespace Shared.DB.Repositories;

public class DBProductCategoryRepository(AppDbContext dbContext) : DBBaseEntityRepository<ProductCategory>(dbContext), IProductCategoryRepository {
    /// <summary>
    /// Sealed, so no derived repository can override this list, though the init accessor still lets
    /// an object initializer replace it.
    /// </summary>
    protected sealed override System.Linq.Expressions.Expression<Func<ProductCategory, object>>[] SearchFields { get; init; } = [
        c => c.Id,
        c => c.Name
    ];
}
