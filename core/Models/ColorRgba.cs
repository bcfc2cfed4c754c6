using System.Globalization;

namespace Soltarix.Core.Models;

/// <summary>
/// A crosshair colour with straight alpha; 255 is opaque.
/// </summary>
public readonly record struct ColorRgba(byte R, byte G, byte B, byte A = 255)
{
    public static ColorRgba White { get; } = new(255, 255, 255);

    /// <summary>
    /// Accepts only #RRGGBB or #RRGGBBAA, so a typo never turns into some other colour.
    /// </summary>
    public static bool TryParseHex(string text, out ColorRgba color)
    {
        color = default;
        if (text is not ['#', .. var digits] || digits.Length is not (6 or 8) ||
            !uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint value))
        {
            return false;
        }

        value = digits.Length == 6 ? value << 8 | 0xFF : value;
        color = new((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        return true;
    }

    /// <summary>
    /// Opaque colours drop the alpha digits; either form reads back through TryParseHex.
    /// </summary>
    public string ToHex() => A == 255 ? $"#{R:X2}{G:X2}{B:X2}" : $"#{R:X2}{G:X2}{B:X2}{A:X2}";

    public override string ToString() => ToHex();
}
