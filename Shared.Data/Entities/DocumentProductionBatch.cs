/*
 * Pairs a production batch with a quantity on a document.
 */
namespace Shared.Data.Entities
{
    public class DocumentProductionBatch : BaseDBEntity
    {
        public ProductionBatch? ProductionBatch { get; set; }
        public decimal Quantity { get; set; }
    }
}
