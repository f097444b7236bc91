/*
 * Base of the filters: an optional list of entity ids to match.
 */
namespace Shared.Data.Filters
{
    public class BaseEntityFilter
    {
        public List<Guid>? Ids { get; set; }
    }
}
