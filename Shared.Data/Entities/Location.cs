/*
 * A location that may sit under a parent location, given by id and link, so locations can nest.
 */
namespace Shared.Data.Entities
{
    public class Location : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public Guid? ParentId { get; set; }
        public Location? Parent { get; set; }
    }
}
