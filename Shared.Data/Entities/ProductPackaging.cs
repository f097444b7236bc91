/*
 * A packaging of a product: its name, quantity, GTIN and alternate reference.
 */
namespace Shared.Data.Entities
{
    public class ProductPackaging : BaseDBEntity
    {
        public string Name { get; set; } = string.Empty;
        public decimal Quantity { get; set; }
        public string GTIN { get; set; } = string.Empty;
        public string AltReference { get; set; } = string.Empty;
    }
}
