/*
 * Filters documents by type, status and earliest promised delivery date, besides ids.
 */
namespace Shared.Data.Filters
{
    public class DocumentFilter : BaseEntityFilter
    {
        public Guid? DocumentTypeId { get; set; }
        public Guid? DocumentStatusId { get; set; }
        public DateTime? MinPromisedDeliveryDate { get; set; }
    }
}
