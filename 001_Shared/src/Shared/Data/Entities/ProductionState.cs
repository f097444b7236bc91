namespace Shared.Data.Entities
{
    public class ProductionState : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
    }
}
