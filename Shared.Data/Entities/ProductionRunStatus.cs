/*
 * A production run status, identified by its code.
 */
namespace Shared.Data.Entities
{
    public class ProductionRunStatus : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
    }
}
