/*
 * Preview backdrop kinds numbered from Dark at 0 to Transparent at 4.
 */
namespace Soltarix.App.Rendering;

public enum PreviewBackgroundKind
{
    Dark = 0,
    Light = 1,
    MidGray = 2,
    GameScene = 3,
    Transparent = 4
}
