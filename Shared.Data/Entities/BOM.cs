/*
 * A bill of materials, a list of lines each naming a product.
 */
namespace Shared.Data.Entities
{
    public class BOM : BaseDBEntity
    {
        public List<BOMLine>? BOMLines { get; set; }
    }
}
