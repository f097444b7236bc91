// Stand-in for the CheckDigits.Net package, which NuGet does not serve here: only the member that
// BarcodeUtil calls, written from its use.
namespace CheckDigits.Net.GeneralAlgorithms;

/// <summary>
/// The GS1 modulus 10 check digit (weights 3 and 1), as used by GTIN, EAN and UPC codes.
/// </summary>
public sealed class Modulus10_13Algorithm
{
    /// <summary>
    /// True when the last character is the check digit of the ones before it. Counting from the
    /// right, the check digit weighs 1, the digit before it 3, then 1, 3 and so on; the weighted
    /// sum of a valid value is a multiple of 10. False for fewer than two characters or any
    /// character that is not a digit.
    /// </summary>
    public bool Validate(string value)
    {
        if (value is null || value.Length < 2)
        {
            return false;
        }

        var sum = 0;
        for (var i = 0; i < value.Length; i++)
        {
            var c = value[value.Length - 1 - i];
            if (c < '0' || c > '9')
            {
                return false;
            }
            sum += (c - '0') * (i % 2 == 0 ? 1 : 3);
        }

        return sum % 10 == 0;
    }
}
