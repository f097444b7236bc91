/*
 * A supplier with code, name, VAT number and optional laying houses.
 */
namespace Shared.Data.Entities
{
    public class Supplier : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string VatNumber { get; set; } = string.Empty;
        public List<SupplierLayingHouse>? SupplierLayingHouses { get; set; }
    }
}
