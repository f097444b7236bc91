/*
 * Holds the data for one packaging label, and derives from it the GS1 barcode text and a QR
 * payload.
 */
namespace Shared.Common.Dtos;

public class PackagingLabelDto
{
    public required string ProductName { get; set; }
    public required string PackingCenterCode { get; set; }
    public required string PackingCenterName { get; set; }
    public required string EggGradeCode { get; set; }
    public required string SizesCode { get; set; }
    public required string SizesDescription { get; set; }
    public required DateTime PackingDate { get; set; }
    public required DateTime BestBeforeDate { get; set; }
    public required string LotCode { get; set; }
    public required string TradeLotCode { get; set; }
    public required decimal Quantity { get; set; }
    public required string Gtin { get; set; }
    /// <summary>
    /// Joins application identifiers (01) GTIN, (15) best-before date as yyMMdd and (30) quantity;
    /// the "0" format drops decimals, so a quantity of 12.6 prints as 13.
    /// </summary>
    public string Gs1Barcode1 => $"(01){Gtin}(15){BestBeforeDate:yyMMdd}(30){Quantity:0}";
    /// <summary>
    /// Prefixes the trade lot with identifier (10).
    /// </summary>
    public string Gs1Barcode2 => "(10)" + TradeLotCode;
    /// <summary>
    /// Uses LotCode where the second barcode uses TradeLotCode.
    /// </summary>
    public string QRCode => $"https://id.gs1.org/01/{Gtin}/10/{LotCode}?15={BestBeforeDate:yyMMdd}&30={Quantity:0}";   
}
