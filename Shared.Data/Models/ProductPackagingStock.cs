namespace Shared.Data.Models
{
    /// <summary>
    /// Current stock of one product in one packaging; ProductPackagingId is null for stock held
    /// without a packaging.
    /// </summary>
    public class ProductPackagingStock
    {
        public Guid ProductId { get; set; }
        public Guid? ProductPackagingId { get; set; }
        public decimal Quantity { get; set; }
    }
}
