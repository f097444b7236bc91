/*
 * Filters suppliers, optionally by whether they have laying houses.
 */
namespace Shared.Data.Filters
{
    public class SupplierFilter : BaseEntityFilter
    {
        public bool? HasLayingHouses { get; set; }
    }
}
