namespace Soltarix.Core.Models;

/// <summary>
/// The starting crosshair and label for each style.
/// </summary>
public static class CrosshairStylePresets
{
    private static readonly ColorRgba Green = new(0, 255, 128);

    public static CrosshairSettings GetDefaults(CrosshairStyle style) => style switch
    {
        CrosshairStyle.CrossDot => new(style, Green, 8, 2, 4, "Four arms around a centre dot."),
        CrosshairStyle.Dot => new(style, Green, 6, 1, 0, "A single filled dot."),
        CrosshairStyle.Circle => new(style, Green, 12, 2, 0, "A ring around the aim point."),
        _ => new(CrosshairStyle.Cross, Green, 8, 2, 4, "Four arms with a gap at the centre."),
    };

    public static string GetDisplayName(CrosshairStyle style) => style switch
    {
        CrosshairStyle.CrossDot => "Cross with dot",
        _ => style.ToString(),
    };
}
