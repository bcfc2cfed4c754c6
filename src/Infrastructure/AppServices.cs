using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Soltarix.App.ViewModels;
using Soltarix.Core.Diagnostics;
using Soltarix.Core.Settings;

namespace Soltarix.App.Infrastructure;

/// <summary>
/// Where the program keeps its files.
/// </summary>
public sealed record AppPaths(string RootDirectory, string LogDirectory);

/// <summary>
/// Every shared service, made once at start-up and handed on explicitly.
/// </summary>
public sealed class AppServices : IDisposable
{
    private AppServices(AppPaths paths, MemoryLog memoryLog)
    {
        Paths = paths;
        MemoryLog = memoryLog;
        Logger = new FileLogger(paths.LogDirectory, memoryLog);
        Settings = new SettingsStore(Path.Combine(paths.RootDirectory, "settings.json"));
        Presets = new PresetLibrary(Path.Combine(paths.RootDirectory, "presets.json"));
        Profiles = new ProfileStore(Path.Combine(paths.RootDirectory, "profiles.json"));
        Overlay = new OverlayService(Displays);
    }

    public static string Version { get; } = Assembly.GetExecutingAssembly().GetName().Version?.ToString(3) ?? "unknown";

    public AppPaths Paths { get; }

    public FileLogger Logger { get; }

    public MemoryLog MemoryLog { get; }

    public SettingsStore Settings { get; }

    public PresetLibrary Presets { get; }

    public ProfileStore Profiles { get; }

    public DisplayService Displays { get; } = new();

    public OverlayService Overlay { get; }

    public HotkeyService Hotkeys { get; } = new();

    public DialogService Dialogs { get; } = new();

    public ShellViewModel? Shell { get; private set; }

    /// <summary>
    /// Must run on the UI thread, which owns the shortcut window. Damaged files come back as
    /// warnings; the program starts with defaults in their place.
    /// </summary>
    public static AppServices Initialize(Application app, Dispatcher dispatcher, out IReadOnlyList<string> warnings)
    {
        string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Soltarix");
        var paths = new AppPaths(root, Path.Combine(root, "Logs"));
        Directory.CreateDirectory(paths.LogDirectory);
        var services = new AppServices(paths, new MemoryLog());
        services.Logger.Info($"Starting version {Version}.");
        warnings = new[] { services.Settings.Load(), services.Presets.Load(), services.Profiles.Load() }.OfType<string>().ToArray();
        return services;
    }

    public void SetShell(ShellViewModel shell) => Shell = shell;

    public void Dispose()
    {
        Hotkeys.Dispose();
        Overlay.Hide();
    }
}
