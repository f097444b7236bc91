/*
 * Extends the header with the document's lines and a separate list of handling units at document
 * level.
 */
using System.Collections.Generic;
using Shared.Common.Dtos.Print;

namespace Shared.Common.Dtos;

public class DocumentPrintDto : DocumentHeaderPrintDto
{
    public required List<DocumentLinePrintDto> DocumentLines { get; set; }
    public required List<HandlingUnitPrintDto> HandlingUnits { get; set; }
}
