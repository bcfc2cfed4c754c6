using System.Drawing;

namespace Soltarix.Core.Platform;

/// <summary>
/// One display. Bounds are in device-independent units, ready to place a window.
/// </summary>
public sealed record MonitorInfo(string Id, int PixelWidth, int PixelHeight, RectangleF Bounds, double DpiScale, bool IsPrimary)
{
    /// <summary>
    /// 1.0 scale is 96 dpi.
    /// </summary>
    public double Dpi => DpiScale * 96;

    public string Describe() =>
        $"{Id} {PixelWidth}x{PixelHeight} at ({Bounds.X:0}, {Bounds.Y:0}), {DpiScale * 100:0}%" + (IsPrimary ? ", primary" : string.Empty);
}
