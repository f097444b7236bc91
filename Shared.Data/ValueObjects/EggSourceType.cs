using Shared.Data.Enums;

namespace Shared.Data.ValueObjects
{
    /// <summary>
    /// Value object of an egg source type: its code and the name shown for it.
    /// </summary>
    public sealed record EggSourceType(EggSourceTypeCode Code, string Name)
    {
        public static readonly EggSourceType Internal = new(EggSourceTypeCode.Internal, "Interna");
        public static readonly EggSourceType External = new(EggSourceTypeCode.External, "Externa");

        public static EggSourceType FromCode(EggSourceTypeCode code) => code switch
        {
            EggSourceTypeCode.Internal => Internal,
            EggSourceTypeCode.External => External,
            _ => throw new ArgumentOutOfRangeException(nameof(code), code, null)
        };
    }
}
