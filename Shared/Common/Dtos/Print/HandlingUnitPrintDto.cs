/*
 * Describes a printable handling unit: its series, label code, product entries, and the header of
 * the document it came from.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.Common.Dtos.Print;

public class HandlingUnitPrintDto
{
    public required string SeriesCode { get; set; }
    public required string LabelCode { get; set; }
    public required List<HandlingUnitProductPrintDto> HandlingUnitProducts { get; set; }
    public required DocumentHeaderPrintDto OriginDocument { get; set; }

    /// <summary>
    /// Gives the first product entry, or null when the list is empty or null.
    /// </summary>
    public HandlingUnitProductPrintDto? HandlingUnitProduct => HandlingUnitProducts?.FirstOrDefault();
}
