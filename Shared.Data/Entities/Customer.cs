/*
 * A customer with code, name and VAT number, each empty by default.
 */
namespace Shared.Data.Entities
{
    public class Customer : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string VatNumber { get; set; } = string.Empty;
    }
}
