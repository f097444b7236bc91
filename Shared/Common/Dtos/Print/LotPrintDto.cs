/*
 * Holds a lot's code, egg producer code and trade lot, with optional lay and best-before dates.
 */
using System;

namespace Shared.Common.Dtos.Print;

public class LotPrintDto
{
    public required string Code { get; set; }
    public required string EggProducerCode { get; set; }
    public required string TradeLotCode { get; set; }
    public required DateTime? LayDate { get; set; }
    public required DateTime? BestBeforeDate { get; set; }
}
