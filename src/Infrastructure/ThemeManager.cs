using System.Windows;

namespace Soltarix.App.Infrastructure;

public static class ThemeManager
{
    /// <summary>
    /// Null follows the Windows animation setting; true (reduce motion) never animates.
    /// </summary>
    public static bool ShouldAnimate(bool? reduceMotionOverride) =>
        reduceMotionOverride is null ? SystemParameters.ClientAreaAnimation : !reduceMotionOverride.Value;
}
