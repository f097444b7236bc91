/*
 * One line of a bill of materials, naming a product by id and link.
 */
namespace Shared.Data.Entities
{
    public class BOMLine : BaseDBEntity
    {
        public Guid? ProductId { get; set; }
        public Product? Product { get; set; }
    }
}
