namespace Shared.Data.Entities
{
    public class EggGrader : BaseDBEntity
    {
        public string Name { get; set; } = string.Empty;
        public Location PackingCenterLocation { get; set; } = null!;
        /// <summary>
        /// The grader's packing lanes are numbered from 1 to NumberOfLanes, its feeding zones from 1
        /// to NumberOfZones.
        /// </summary>
        public int NumberOfLanes { get; set; }
        public int NumberOfZones { get; set; }
    }
}
