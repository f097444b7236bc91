/*
 * A supplier's laying house, known by its egg producer code.
 */
namespace Shared.Data.Entities
{
    public class SupplierLayingHouse : BaseDBEntity
    {
        public string EggProducerCode { get; set; } = string.Empty;
    }
}
