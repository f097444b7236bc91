namespace Shared.Data.Entities
{
    /// <summary>
    /// A size class of the grader's weights, e.g. code "Bsu" described as "barquinho Médio".
    /// </summary>
    public class EggSize : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }
}
