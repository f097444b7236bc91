namespace Shared.QR;

/// <summary>
/// One QR code of a series: Index counts from 1 to Count, and the texts of all parts, joined in
/// order, give back the serialized data.
/// </summary>
public record QRCodePart(int Index, int Count, string Text);
