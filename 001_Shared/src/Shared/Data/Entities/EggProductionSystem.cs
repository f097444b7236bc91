namespace Shared.Data.Entities
{
    public class EggProductionSystem : BaseDBEntity
    {
    }
}
