/*
 * Stored entity with no fields beyond the inherited Id.
 */
namespace Shared.Data.Entities
{
    public class Driver : BaseDBEntity
    {
    }
}
