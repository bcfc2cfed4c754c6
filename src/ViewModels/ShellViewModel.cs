/*
 * Runs the main window's logic. It builds the editor model and the page list, turns button
 * commands into calls on the preset, profile, settings, hotkey, overlay and dialog services, and
 * reports each outcome on a status line. Global shortcut presses come back through the dispatcher
 * into the same actions. The window is never shown or hidden here; events ask the view to hide,
 * show or toggle it. Start registers shortcuts after construction, and Shutdown hides the overlay
 * and saves the profiles.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Soltarix.App.Infrastructure;
using Soltarix.App.Views;
using Soltarix.Core.Hotkeys;
using Soltarix.Core.Models;
using Soltarix.Core.Settings;

namespace Soltarix.App.ViewModels;

/// <summary>
/// One page of the shell: its title, its icon and the view that shows it.
/// </summary>
public sealed record NavigationItem(string Title, Geometry Icon, FrameworkElement Page);

/// <summary>
/// The shell and its pages: navigation, status line, shortcut actions, presets, profiles and settings.
/// </summary>
public sealed class ShellViewModel : ObservableObject
{
    private readonly AppServices _services;
    private NavigationItem _selectedNavigation;
    private string _statusText = "Ready.";
    private StatusLevel _statusLevel;
    /// <summary>
    /// Set by the first Shutdown, so hiding the overlay and saving profiles happen once.
    /// </summary>
    private bool _shutDown;

    public ShellViewModel(AppServices services, Dispatcher dispatcher)
    {
        _services = services;
        Editor = new EditorViewModel(services);
        NavigationItems =
        [
            new("Editor", Geometry.Parse("M12,2 V9 M12,15 V22 M2,12 H9 M15,12 H22"), new EditorView()),
            new("Library", Geometry.Parse("M4,3 H10 V21 H4 Z M14,3 H20 V21 H14 Z"), new LibraryView()),
            new("Profiles", Geometry.Parse("M8,7 A4,4 0 1 0 16,7 A4,4 0 1 0 8,7 M4,21 C4,13 20,13 20,21"), new ProfilesView()),
            new("Settings", Geometry.Parse("M3,6 H21 M3,12 H21 M3,18 H21 M8,4 V8 M16,10 V14 M11,16 V20"), new SettingsView()),
            new("Help", Geometry.Parse("M9,8 A3,3 0 1 1 12,11 V14 M12,18 V20"), new HelpView()),
        ];
        // The Editor page is shown first.
        _selectedNavigation = NavigationItems[0];
        SaveCrosshairCommand = new RelayCommand(_ => SaveCrosshair());
        ToggleOverlayCommand = new RelayCommand(_ => ToggleOverlay());
        // Preset and profile commands take the selected item and wait for one.
        ApplyPresetCommand = new RelayCommand(p => Editor.Edit(((NamedCrosshair)p!).Crosshair), p => p is NamedCrosshair);
        DeletePresetCommand = new RelayCommand(p => DeletePreset((NamedCrosshair)p!), p => p is NamedCrosshair);
        NewProfileCommand = new RelayCommand(_ => NewProfile());
        DeleteProfileCommand = new RelayCommand(p => DeleteProfile((NamedCrosshair)p!), p => p is NamedCrosshair);
        SaveSettingsCommand = new RelayCommand(_ => SaveSettings());
        CopyDiagnosticsCommand = new RelayCommand(_ => CopyDiagnostics());

        // Shortcut actions run after the window message that raised them has returned.
        services.Hotkeys.Pressed += (_, action) => dispatcher.BeginInvoke(() => OnHotkey(action));
    }

    /// <summary>
    /// Raised by ToggleOverlay when it switches the overlay on.
    /// </summary>
    public event EventHandler? WindowShouldHide;

    /// <summary>
    /// Raised by ReportError so an error can be seen even while the window is hidden.
    /// </summary>
    public event EventHandler? WindowShouldShow;

    /// <summary>
    /// Raised by the ToggleEditor shortcut; the listener decides between showing and hiding.
    /// </summary>
    public event EventHandler? WindowToggleRequested;

    public event EventHandler? PageChanged;

    /// <summary>
    /// The overlay was switched off; the shell may come back.
    /// </summary>
    public event EventHandler? OverlayStopped;

    public EditorViewModel Editor { get; }

    public IReadOnlyList<NavigationItem> NavigationItems { get; }

    public NavigationItem SelectedNavigation
    {
        get => _selectedNavigation;
        set
        {
            // A null from the binding is ignored, and PageChanged fires only when SetProperty
            // reports a new page.
            if (value is not null && SetProperty(ref _selectedNavigation, value))
            {
                PageChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public string StatusText
    {
        get => _statusText;
        private set => SetProperty(ref _statusText, value);
    }

    public StatusLevel StatusLevel
    {
        get => _statusLevel;
        private set => SetProperty(ref _statusLevel, value);
    }

    public RelayCommand SaveCrosshairCommand { get; }

    public RelayCommand ToggleOverlayCommand { get; }

    public RelayCommand ApplyPresetCommand { get; }

    public RelayCommand DeletePresetCommand { get; }

    public RelayCommand NewProfileCommand { get; }

    public RelayCommand DeleteProfileCommand { get; }

    public RelayCommand SaveSettingsCommand { get; }

    public RelayCommand CopyDiagnosticsCommand { get; }

    public IReadOnlyList<NamedCrosshair> Presets => _services.Presets.Presets;

    public IReadOnlyList<NamedCrosshair> Profiles => _services.Profiles.Profiles;

    /// <summary>
    /// Selected by name, which stays the same while the active profile's crosshair is edited.
    /// </summary>
    public string ActiveProfileName
    {
        get => _services.Profiles.Active.Name;
        set
        {
            // Picking the name that is already active does nothing, so its undo history survives;
            // any other name activates that profile and reloads the editor, which clears the
            // history.
            if (value is not null && value != ActiveProfileName)
            {
                _services.Profiles.Activate(value);
                LoadActiveProfile();
            }
        }
    }

    public AppSettings Settings => _services.Settings.Current;

    public void SetStatus(string text, StatusLevel level)
    {
        StatusText = text;
        StatusLevel = level;
    }

    /// <summary>
    /// Registers the shortcuts and shows the overlay if the settings ask for it. The editor stays
    /// in view, so it can still be reached when a shortcut failed.
    /// </summary>
    public void Start()
    {
        // With no success text, a start where every shortcut registers leaves the status at its
        // initial text; failures still warn.
        RegisterHotkeys(null);
        if (Settings.StartOverlayOnLaunch)
        {
            // The editor's crosshair came from the active profile in its constructor.
            _services.Overlay.Show(Editor.Crosshair);
        }
    }

    public void ReportError(Exception exception)
    {
        SetStatus("Something went wrong: " + exception.Message, StatusLevel.Error);
        WindowShouldShow?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Both the window's Closing and the app's exit call this; the second call does nothing.
    /// </summary>
    public void Shutdown()
    {
        if (_shutDown)
        {
            return;
        }

        // Set before the work, so even if hiding or saving throws, a second call returns at once.
        _shutDown = true;
        _services.Overlay.Hide();
        _services.Profiles.Save();
    }

    private void OnHotkey(HotkeyAction action)
    {
        // Any other action falls through the switch and does nothing.
        switch (action)
        {
            case HotkeyAction.ToggleOverlay:
                ToggleOverlay();
                break;
            case HotkeyAction.CycleProfile:
                // Next wraps past the last profile; loading it clears the editor's undo history
                // before the status names the new profile.
                _services.Profiles.Next();
                LoadActiveProfile();
                SetStatus($"Profile: {ActiveProfileName}", StatusLevel.Neutral);
                break;
            case HotkeyAction.ToggleEditor:
                WindowToggleRequested?.Invoke(this, EventArgs.Empty);
                break;
        }
    }

    private void ToggleOverlay()
    {
        // The overlay's own visibility decides the direction, so a shortcut and the button stay in
        // step.
        if (_services.Overlay.IsVisible)
        {
            _services.Overlay.Hide();
            SetStatus("Overlay off.", StatusLevel.Neutral);
            OverlayStopped?.Invoke(this, EventArgs.Empty);
        }
        else
        {
            _services.Overlay.Show(Editor.Crosshair);
            SetStatus("Overlay on.", StatusLevel.Neutral);
            WindowShouldHide?.Invoke(this, EventArgs.Empty);
        }
    }

    private void LoadActiveProfile()
    {
        // Editor.Load also writes the same crosshair back to the active profile. The name change
        // is raised so a bound profile selector follows Next, Add and Delete.
        Editor.Load(_services.Profiles.Active.Crosshair);
        OnPropertyChanged(nameof(ActiveProfileName));
    }

    /// <summary>
    /// A cancelled prompt or a blank name saves nothing.
    /// </summary>
    private string? PromptName(string title)
    {
        string? name = _services.Dialogs.Prompt(title, "Name:");
        // For example, a cancel gives null and the cancelled message, and an empty entry gives the
        // blank message; either way callers get null and save nothing.
        if (string.IsNullOrEmpty(name))
        {
            SetStatus(name is null ? "Nothing saved: the prompt was cancelled." : "Nothing saved: the name was blank.", StatusLevel.Warning);
            return null;
        }

        return name;
    }

    private void SaveCrosshair()
    {
        if (PromptName("Save crosshair") is { } name)
        {
            // Stores the editor's current crosshair; Presets is raised again so the library list
            // re-reads the collection.
            _services.Presets.Save(name, Editor.Crosshair);
            OnPropertyChanged(nameof(Presets));
            SetStatus($"Saved \"{name}\" to the library.", StatusLevel.Success);
        }
    }

    private void DeletePreset(NamedCrosshair preset)
    {
        _services.Presets.Delete(preset.Name);
        OnPropertyChanged(nameof(Presets));
    }

    private void NewProfile()
    {
        if (PromptName("New profile") is { } name)
        {
            // Add makes the new profile active, so loading it starts a fresh history on a
            // crosshair equal to the one just saved.
            _services.Profiles.Add(name, Editor.Crosshair);
            OnPropertyChanged(nameof(Profiles));
            LoadActiveProfile();
        }
    }

    private void DeleteProfile(NamedCrosshair profile)
    {
        // A false result is taken to mean the last profile was kept. After a deletion the active
        // profile may have changed, so the editor reloads.
        if (_services.Profiles.Delete(profile.Name))
        {
            OnPropertyChanged(nameof(Profiles));
            LoadActiveProfile();
        }
        else
        {
            SetStatus("The last profile cannot be deleted.", StatusLevel.Warning);
        }
    }

    private void SaveSettings()
    {
        _services.Settings.Save();
        OnPropertyChanged(nameof(Settings));
        // Re-registers so edited gestures take effect at once; the success text shows only when no
        // shortcut failed.
        RegisterHotkeys("Settings saved; shortcuts registered.");
    }

    /// <summary>
    /// Failures always show as a warning; success shows only where a text is given for it.
    /// </summary>
    private void RegisterHotkeys(string? successText)
    {
        // Register's results are filtered down to the failures.
        var failed = _services.Hotkeys.Register(Settings).Where(r => !r.Success).ToArray();
        if (failed.Length > 0)
        {
            // Each failure becomes an entry made of the action's description, the gesture in
            // parentheses and the reason; two failures are joined with "; " into one warning.
            SetStatus(string.Join("; ", failed.Select(r => $"{HotkeyGesture.Describe(r.Action)} ({r.Gesture.ToDisplayString()}): {r.FailureReason}")), StatusLevel.Warning);
        }
        else if (successText is not null)
        {
            SetStatus(successText, StatusLevel.Success);
        }
    }

    private void CopyDiagnostics()
    {
        // The report is built from the whole services object and replaces whatever the clipboard
        // held.
        Clipboard.SetText(DiagnosticsReport.Build(_services));
        SetStatus("Diagnostics copied to the clipboard.", StatusLevel.Success);
    }
}
