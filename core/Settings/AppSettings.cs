namespace Soltarix.Core.Settings;

/// <summary>
/// Mutable so the settings page can bind each value directly.
/// </summary>
public sealed class AppSettings
{
    public bool StartOverlayOnLaunch { get; set; }

    /// <summary>
    /// Stored and reported only; the overlay shows on the primary display.
    /// </summary>
    public bool ShowOverlayOnAllOccupiedMonitors { get; set; }

    /// <summary>
    /// Stored and reported only; no game detection is built.
    /// </summary>
    public bool AutoDetectGames { get; set; }

    public bool ShowEditorWhenOverlayStops { get; set; } = true;

    /// <summary>
    /// Null follows the Windows animation setting; true never animates; false always does.
    /// </summary>
    public bool? ReduceMotionOverride { get; set; }

    public string ToggleOverlayHotkey { get; set; } = "Ctrl+Alt+X";

    public string CycleProfileHotkey { get; set; } = "Ctrl+Alt+P";

    public string ToggleEditorHotkey { get; set; } = "Ctrl+Alt+E";
}
