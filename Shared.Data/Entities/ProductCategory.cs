/*
 * Named product category with an optional parent category id and its products.
 */
namespace Shared.Data.Entities
{
    public class ProductCategory : BaseDBEntity
    {
        public string Name { get; set; } = string.Empty;
        public Guid? ParentId { get; set; }
        public List<Product>? Products { get; set; }
    }
}
