/*
 * Configures ProductCategory with only what BaseEntityConfiguration provides, since this class and
 * its constructor add nothing.
 */
using Shared.Data.Entities;

namespace Shared.Data.Configurations;

internal class ProductCategoryConfiguration : BaseEntityConfiguration<ProductCategory>
{
    public ProductCategoryConfiguration()
    {
    }    
}
