using Shared.Data.Enums;

namespace Data.Entities.Models
{
    /// <summary>
    /// An egg producer, known by the code printed on its eggs.
    /// </summary>
    public class EggProducer
    {
        public required string Code { get; init; }
        public required string Name { get; init; }
        public required EggProducerTypeCode EggProducerTypeCode { get; init; }
    }
}
