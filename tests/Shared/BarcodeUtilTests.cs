/*
 * Checks GTIN validation with a valid code, the same code with another last digit, a code one
 * digit short, and one containing a letter.
 */
using Shared.Util;

namespace Shared.Tests.Shared;

public class BarcodeUtilTests
{
    [Theory]
    [InlineData("4006381333931", true)]
    [InlineData("4006381333932", false)]
    [InlineData("400638133393", false)]
    [InlineData("40063813339A1", false)]
    public void ValidatesTheGtin(string gtin, bool valid)
    {
        Assert.Equal(valid, BarcodeUtil.ValidateGTIN(gtin));
    }
}
