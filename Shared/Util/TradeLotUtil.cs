using System.Globalization;

namespace Shared.Util;

public static class TradeLotUtil
{
    /// <summary>
    /// The trade lot printed on the packs: "L" and the production date as year and day of the
    /// year, e.g. 5 March 2024 gives "L24065". Eggs of a free producer get "LF" instead.
    /// </summary>
    public static string GenerateTradeLotCode(DateTime date, bool isFree)
    {
        var prefix = isFree ? "LF" : "L";
        return $"{prefix}{date.ToString("yy", CultureInfo.InvariantCulture)}{date.DayOfYear:000}";
    }
}
