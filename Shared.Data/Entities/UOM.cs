/*
 * A unit of measure and its factor.
 */
namespace Shared.Data.Entities
{
    public class UOM : BaseDBEntity
    {
        public decimal Factor { get; set; }
    }
}
