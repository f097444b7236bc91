/*
 * Checks a GTIN string by its length first, then by its check digit.
 */
using System.Collections.Generic;
using CheckDigits.Net.GeneralAlgorithms;

namespace Shared.Util;

public static class BarcodeUtil
{
    public static bool ValidateGTIN(string gtin)
    {
        // Only lengths 8, 12, 13 and 14 go on to the check-digit test; a null string throws here.
        if (new HashSet<int> { 8, 12, 13, 14 }.Contains(gtin.Length) == false)
        {
            return false;
        }

        return new Modulus10_13Algorithm().Validate(gtin);
    }
}
