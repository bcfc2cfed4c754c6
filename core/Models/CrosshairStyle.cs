namespace Soltarix.Core.Models;

/// <summary>
/// Values are explicit; renumbering changes any stored or compared integers.
/// </summary>
public enum CrosshairStyle
{
    Cross = 0,
    CrossDot = 1,
    Dot = 2,
    Circle = 3,
}
