using Shared.Data.Enums;
using Shared.Data.Entities;
using Shared.Data.ValueObjects;
using System.Security.Cryptography;
using System.Text;

namespace Data.Entities.Models
{
    /// <summary>
    /// Represents an egg source (bundles supplier and supplier egg origin) that must be treated as a value object:
    /// - Id is a deterministic key derived from:
    ///     1. EggSourceTypeCode (Internal or External)
    ///     2. The location id (Internal) or the supplier id (External)
    ///     3. EggProducerCode
    /// </summary>
    public class EggSource
    {
        /// <summary>
        /// Internal sources key on the location, External on the supplier. A null reference gives
        /// the empty Guid, so that part of the key is then shared.
        /// </summary>
        private Guid _sourceId => EggSourceTypeCode == EggSourceTypeCode.Internal ? Location?.Id ?? Guid.Empty : Supplier?.Id ?? Guid.Empty;
        /// <summary>
        /// Same type, source id and producer code always yield the same Id, e.g.
        /// "External-{supplier id}-{code}". Changing this format changes every Id.
        /// </summary>
        public Guid Id => GuidFromString($"{EggSourceTypeCode}-{_sourceId}-{EggProducerCode}");


        /// <summary>
        /// Empty when the referenced location or supplier is null.
        /// </summary>
        public string SupplierName => (EggSourceTypeCode == EggSourceTypeCode.Internal ? Location?.Name : Supplier?.Name) ?? string.Empty;
        public string Description => $"{SupplierName}, {EggProducerCode}";

        public required EggSourceTypeCode EggSourceTypeCode
        {
            get; init;
        }

        public required EggProductionSystem EggProductionSystem
        {
            get; init;
        }

        public required Location Location
        {
            get; init;
        }
        public required Supplier Supplier
        {
            get; init;
        }
        public required string EggProducerCode
        {
            get; init;
        }

        /// <summary>
        /// An MD5 hash is 16 bytes, exactly the size the Guid constructor takes.
        /// </summary>
        private static Guid GuidFromString(string value)
        {
            using var md5 = MD5.Create();
            var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
            return new Guid(hash);
        }

        public EggSourceType EggSourceType => EggSourceType.FromCode(EggSourceTypeCode);
    }
}
