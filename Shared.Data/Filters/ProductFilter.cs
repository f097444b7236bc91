/*
 * Filters products by the inherited id list only.
 */
namespace Shared.Data.Filters
{
    public class ProductFilter : BaseEntityFilter
    {
    }
}
