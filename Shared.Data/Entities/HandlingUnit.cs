/*
 * A handling unit, known by a label code and a series code.
 */
namespace Shared.Data.Entities
{
    public class HandlingUnit : BaseDBEntity
    {
        public string LabelCode { get; set; } = string.Empty;
        public string SeriesCode { get; set; } = string.Empty;
    }
}
