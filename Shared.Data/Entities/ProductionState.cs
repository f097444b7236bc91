namespace Shared.Data.Entities
{
    public class ProductionState : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Productions are listed by this order of their state, highest first.
        /// </summary>
        public int SortOrder { get; set; }
    }
}
