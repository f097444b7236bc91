namespace Shared.Data.Entities
{
    public class EggGraderProduct : BaseDBEntity
    {
    }
}
