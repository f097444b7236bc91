/*
 * Holds one progress update: a percentage, an indeterminate flag, a message defaulting to empty,
 * and optional current and total step counts.
 */
namespace Shared.Common.Common
{
    public class ProgressReport
    {
        public int Percentage { get; set; }
        public bool IsIndeterminate { get; set; }
        public string Message { get; set; } = string.Empty;
        public int? CurrentStep { get; set; }
        public int? TotalSteps { get; set; }
    }
}
