/*
 * A terminal's setup: its series and location by id and link, its component and finished product
 * locations, and an optional egg grader.
 */
namespace Shared.Data.Entities
{
    public class Terminal : BaseDBEntity
    {
        public Guid? SeriesId { get; set; }
        public Series? Series { get; set; }
        public Guid? LocationId { get; set; }
        public Location? Location { get; set; }
        public Location ComponentLocation { get; set; } = null!;
        public Location FinishedProductLocation { get; set; } = null!;
        public EggGrader? EggGrader { get; set; }
    }
}
