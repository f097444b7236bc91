namespace Shared.Data.Entities
{
    public class Series : BaseDBEntity
    {
    }
}
