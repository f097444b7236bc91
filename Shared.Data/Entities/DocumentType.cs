namespace Shared.Data.Entities
{
    public class DocumentType : BaseDBEntity
    {
        /// <summary>
        /// Customer order (EC).
        /// </summary>
        public static readonly Guid ECId = new("6f1d2a10-0e4c-4c1b-9a51-0000000000ec");
        /// <summary>
        /// Production output against an order line (EX).
        /// </summary>
        public static readonly Guid EXId = new("6f1d2a10-0e4c-4c1b-9a51-0000000000e5");

        public string Code { get; set; } = string.Empty;
    }
}
