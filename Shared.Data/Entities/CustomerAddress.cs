/*
 * An address of a customer. Country is declared non-nullable but starts null until it is assigned.
 */
namespace Shared.Data.Entities
{
    public class CustomerAddress : BaseDBEntity
    {
        public string Address { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string PostalCode { get; set; } = string.Empty;
        public Country Country { get; set; } = null!;
    }
}
