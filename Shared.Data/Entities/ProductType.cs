/*
 * A product type, identified by its code.
 */
namespace Shared.Data.Entities
{
    public class ProductType : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
    }
}
