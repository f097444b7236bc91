/*
 * A product planned in a run: its packaging and BOM, planned quantity and state, assigned lanes as
 * strings, optional start date and production order document.
 */
namespace Shared.Data.Entities
{
    public class ProductionRunProduct : BaseDBEntity
    {
        public Product Product { get; set; } = null!;
        public ProductPackaging? ProductPackaging { get; set; }
        public BOM? BOM { get; set; }
        public decimal PlannedQuantity { get; set; }
        public ProductionState ProductionState { get; set; } = null!;
        public List<string> Lanes { get; set; } = [];
        public DateTime? StartDate { get; set; }
        public Document? ProductionOrderDocument { get; set; }
    }
}
