namespace Shared.Data.Entities
{
    public class EggGrader : BaseDBEntity
    {
        public Location PackingCenterLocation { get; set; } = null!;
    }
}
