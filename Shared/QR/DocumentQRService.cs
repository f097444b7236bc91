using System.Text.Encodings.Web;
using System.Text.Json;
using Shared.Data.Entities;

namespace Shared.QR;

/// <summary>
/// Puts documents with their lines into QR codes, so that a reader can take them in without a
/// connection to the server.
/// </summary>
public class DocumentQRService
{
    private static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>
    /// Compact JSON of the documents' identity and lines, escaping only what JSON requires.
    /// </summary>
    public QRCodeData SerializeDocuments(IEnumerable<Document> documents)
    {
        var data = documents.Select(d => new
        {
            d.Id,
            d.DocumentTypeId,
            d.SeriesCode,
            d.Number,
            d.Date,
            d.Barcode,
            Lines = (d.DocumentLines ?? []).Select(dl => new
            {
                dl.ProductId,
                dl.ProductReference,
                dl.Description,
                dl.Quantity,
                dl.UOMAbbreviation,
            }),
        });

        return new QRCodeData(JsonSerializer.Serialize(data, JsonOptions));
    }
}
