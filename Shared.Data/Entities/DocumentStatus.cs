/*
 * A document status with a code; two statuses have fixed ids kept as constants.
 */
namespace Shared.Data.Entities
{
    public class DocumentStatus : BaseDBEntity
    {
        public static readonly Guid ConfirmedId = new("8a3c5e21-7b0d-4f6e-8c92-00000000c0f1");
        public static readonly Guid FinishedId = new("8a3c5e21-7b0d-4f6e-8c92-00000000f1a1");

        public string Code { get; set; } = string.Empty;
    }
}
