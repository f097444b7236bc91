namespace Shared.QR;

/// <summary>
/// Serialized data to be carried by one or more QR codes.
/// </summary>
public class QRCodeData(string text)
{
    /// <summary>
    /// Characters per QR code: well within what one code holds at a low error correction level.
    /// </summary>
    public const int MaxPartLength = 1000;

    public string Text { get; } = text;

    /// <summary>
    /// Splits the text into parts of at most MaxPartLength characters; empty text gives no parts.
    /// </summary>
    public IEnumerable<QRCodePart> GetParts()
    {
        var chunks = Text.Chunk(MaxPartLength).Select(chunk => new string(chunk)).ToList();
        return chunks.Select((chunk, i) => new QRCodePart(i + 1, chunks.Count, chunk));
    }
}
