namespace Shared.Data.Entities
{
    public class ProductCategory : BaseDBEntity
    {
        public int Name { get; set; }
        /// <summary>
        /// Null when the category has no parent category.
        /// </summary>
        public Guid? ParentId { get; set; }
        public List<Product>? Products { get; set; }
    }
}
