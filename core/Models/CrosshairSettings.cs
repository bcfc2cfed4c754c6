namespace Soltarix.Core.Models;

/// <summary>
/// Immutable, so an undo step, a preset and a profile can hold the same value safely.
/// Size is the arm length, the dot's diameter or the circle's radius.
/// </summary>
public sealed record CrosshairSettings(
    CrosshairStyle Style,
    ColorRgba Color,
    double Size,
    double Thickness,
    double Gap,
    string Description);

/// <summary>
/// A crosshair under a name: a preset in the library or a profile.
/// </summary>
public sealed record NamedCrosshair(string Name, CrosshairSettings Crosshair);
