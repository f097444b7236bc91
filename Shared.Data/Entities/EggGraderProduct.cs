namespace Shared.Data.Entities
{
    public class EggGraderProduct : BaseDBEntity
    {
        /// <summary>
        /// A product as the egg grader's own program knows it (its code and description), and the
        /// product it packs.
        /// </summary>
        public Guid? EggGraderId { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public Guid? ProductId { get; set; }
        public Product? Product { get; set; }
    }
}
