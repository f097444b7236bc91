/*
 * Checks the GS1 texts built from a label. The first barcode holds the GTIN, the best-before date
 * as yyMMdd (2025-03-07 gives 250307) and the quantity 12.6 shown as 13. The second barcode holds
 * the trade lot, while the Digital Link's batch is the lot code.
 */
using Shared.Common.Dtos;

namespace Shared.Tests.Shared;

public class PackagingLabelDtoTests
{
    [Fact]
    public void BuildsTheGs1StringsAndTheDigitalLink()
    {
        var label = new PackagingLabelDto
        {
            ProductName = "Ovos M 12",
            PackingCenterCode = "PT01",
            PackingCenterName = "Centro",
            EggGradeCode = "A",
            SizesCode = "M",
            SizesDescription = "Médio",
            PackingDate = new DateTime(2025, 2, 20),
            BestBeforeDate = new DateTime(2025, 3, 7),
            LotCode = "LP-20250220-3",
            TradeLotCode = "L0512",
            Quantity = 12.6m,
            Gtin = "5601234567890",
        };

        Assert.Equal("(01)5601234567890(15)250307(30)13", label.Gs1Barcode1);
        Assert.Equal("(10)L0512", label.Gs1Barcode2);
        Assert.Equal("https://id.gs1.org/01/5601234567890/10/LP-20250220-3?15=250307&30=13", label.QRCode);
    }
}
