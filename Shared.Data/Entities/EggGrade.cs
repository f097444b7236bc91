/*
 * A grade of egg, identified by its code.
 */
namespace Shared.Data.Entities
{
    public class EggGrade : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
    }
}
