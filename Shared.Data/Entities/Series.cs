/*
 * A series, known by a code, used by documents and terminals.
 */
namespace Shared.Data.Entities
{
    public class Series : BaseDBEntity
    {
        public string Code { get; set; } = string.Empty;
    }
}
