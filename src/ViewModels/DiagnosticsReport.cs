/*
 * Produces a plain-text report from the application services: version and runtime environment,
 * data and log folders, each display's geometry and scale, preset and profile counts with their
 * load status, overlay state and settings, the configured shortcuts with their last registration
 * results, and the recent in-memory log. Sections are separated by blank lines and the whole
 * report is returned as one string.
 */
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Soltarix.App.Infrastructure;
using Soltarix.Core.Hotkeys;
using Soltarix.Core.Platform;
using Soltarix.Core.Settings;

namespace Soltarix.App.ViewModels;

/// <summary>
/// Builds a complete, copyable snapshot of the current display and shortcut state.
/// </summary>
public static class DiagnosticsReport
{
    /// <summary>
    /// Throws ArgumentNullException for a null services argument. Missing display, overlay or
    /// hotkey services produce fallback text instead of failing, but presets, profiles, settings
    /// and the memory log are read directly.
    /// </summary>
    public static string Build(AppServices services)
    {
        ArgumentNullException.ThrowIfNull(services);

        var builder = new StringBuilder();
        builder.AppendLine($"crshX {AppServices.Version}")
            .AppendLine($"Generated: {DateTimeOffset.Now:yyyy-MM-dd HH:mm:ss zzz}")
            .AppendLine($"OS: {RuntimeInformation.OSDescription} ({RuntimeInformation.OSArchitecture})")
            .AppendLine($".NET: {RuntimeInformation.FrameworkDescription}")
            .AppendLine($"Process: {(Environment.Is64BitProcess ? "64-bit" : "32-bit")} native, elevated: {IsElevated()}")
            .AppendLine($"Data folder: {services.Paths.RootDirectory}")
            .AppendLine($"Log folder: {services.Paths.LogDirectory}")
            .AppendLine();

        builder.AppendLine("Displays:");
        var monitors = services.Displays?.Monitors ?? Array.Empty<MonitorInfo>();
        if (monitors.Count == 0)
        {
            builder.AppendLine("  none reported");
        }

        foreach (MonitorInfo monitor in monitors)
        {
            builder.AppendLine(
                $"  {monitor.Id} — {monitor.PixelWidth}x{monitor.PixelHeight} at " +
                $"({monitor.Bounds.X:0}, {monitor.Bounds.Y:0}), scale {monitor.DpiScale * 100:0}%, {monitor.Dpi:0} dpi" +
                (monitor.IsPrimary ? ", primary" : string.Empty));
        }

        builder.AppendLine();
        builder.AppendLine($"Presets: {services.Presets.Presets.Count} (library status {services.Presets.LastLoadStatus})");
        builder.AppendLine($"Profiles: {services.Profiles.Profiles.Count} (profile status {services.Profiles.LastLoadStatus})");
        builder.AppendLine();

        builder.AppendLine("Overlay:");
        // When there is no overlay service the value is null and prints as nothing after
        // "active:".
        builder.AppendLine($"  active: {services.Overlay?.IsVisible}");
        builder.AppendLine($"  display: {services.Overlay?.TargetMonitor?.Describe() ?? "not showing"}");
        builder.AppendLine($"  settings: start with application {services.Settings.Current.StartOverlayOnLaunch}, on all displays {services.Settings.Current.ShowOverlayOnAllOccupiedMonitors}, automatic game detection {services.Settings.Current.AutoDetectGames}");
        builder.AppendLine();

        builder.AppendLine("Shortcuts:");
        AppSettings settings = services.Settings.Current;
        builder.AppendLine($"  overlay: {settings.ToggleOverlayHotkey}");
        builder.AppendLine($"  next profile: {settings.CycleProfileHotkey}");
        builder.AppendLine($"  editor window: {settings.ToggleEditorHotkey}");

        var results = services.Hotkeys?.LastResults ?? Array.Empty<HotkeyRegistrationResult>();
        // Each result becomes one indented line showing the action, its gesture, and either
        // "registered" or the failure reason; the lines are joined with newlines and appended as a
        // single block.
        builder.AppendLine(results.Count == 0
            ? "  (no registration results recorded)"
            : string.Join(Environment.NewLine, results.Select(r => 
                $"  {HotkeyGesture.Describe(r.Action)}: {r.Gesture.ToDisplayString()} — {(r.Success ? "registered" : r.FailureReason)}")));
        builder.AppendLine();

        builder.AppendLine("Recent log:");
        builder.AppendLine(services.MemoryLog.Describe());
        return builder.ToString();
    }

    /// <summary>
    /// Checks whether the current Windows identity is in the built-in Administrators role; any
    /// exception while querying it reports false so the report is still produced.
    /// </summary>
    private static bool IsElevated()
    {
        try
        {
            using WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
