/*
 * Serializes one document with 40 long lines so that the text must be split. It checks that every
 * part fits MaxPartLength, that parts are numbered from 1 and each carries the total count, and
 * that joining them in order gives back the full text.
 */
using Shared.Data.Entities;
using Shared.QR;

namespace Shared.Tests.Shared;

public class DocumentQRServiceTests
{
    [Fact]
    public void PartsJoinedGiveBackTheSerializedText()
    {
        var lines = Enumerable.Range(1, 40).Select(i => new DocumentLine { ProductReference = $"REF{i}", Description = $"Ovos classe A, linha {i}", Quantity = i }).ToList();
        var data = new DocumentQRService().SerializeDocuments([new Document { Number = 1, Barcode = "EC-A-1", DocumentLines = lines }]);

        var parts = data.GetParts().ToList();

        Assert.True(parts.Count > 1);
        Assert.All(parts, p => Assert.True(p.Text.Length <= QRCodeData.MaxPartLength));
        Assert.Equal(Enumerable.Range(1, parts.Count), parts.Select(p => p.Index));
        Assert.All(parts, p => Assert.Equal(parts.Count, p.Count));
        Assert.Equal(data.Text, string.Concat(parts.Select(p => p.Text)));
        Assert.Contains("linha 40", data.Text);
    }
}
