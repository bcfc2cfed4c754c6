using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Soltarix.Core.Hotkeys;
using Soltarix.Core.Settings;

namespace Soltarix.App.Infrastructure;

/// <summary>
/// Global shortcuts through RegisterHotKey on a message-only window, which needs no visible window.
/// </summary>
public sealed class HotkeyService : IDisposable
{
    private const int WmHotkey = 0x0312;
    private const uint ModNoRepeat = 0x4000;
    private readonly HwndSource _source;

    public HotkeyService()
    {
        // HWND_MESSAGE (-3) as parent makes the window message-only.
        _source = new HwndSource(new HwndSourceParameters("Soltarix shortcuts") { ParentWindow = new IntPtr(-3) });
        _source.AddHook(OnMessage);
    }

    public event EventHandler<HotkeyAction>? Pressed;

    public IReadOnlyList<HotkeyRegistrationResult> LastResults { get; private set; } = [];

    /// <summary>
    /// Replaces any earlier registration. A taken or invalid shortcut fails alone; the others still
    /// register.
    /// </summary>
    public IReadOnlyList<HotkeyRegistrationResult> Register(AppSettings settings)
    {
        Unregister();
        (HotkeyAction Action, string Text)[] wanted =
        [
            (HotkeyAction.ToggleOverlay, settings.ToggleOverlayHotkey),
            (HotkeyAction.CycleProfile, settings.CycleProfileHotkey),
            (HotkeyAction.ToggleEditor, settings.ToggleEditorHotkey),
        ];
        LastResults = wanted.Select(w =>
        {
            if (!HotkeyGesture.TryParse(w.Text, out HotkeyGesture gesture))
            {
                return new HotkeyRegistrationResult(w.Action, gesture, false, "not a shortcut: use modifiers and one key, as Ctrl+Alt+X");
            }

            return RegisterHotKey(_source.Handle, (int)w.Action, (uint)gesture.Modifiers | ModNoRepeat, (uint)gesture.VirtualKey)
                ? new HotkeyRegistrationResult(w.Action, gesture, true)
                : new HotkeyRegistrationResult(w.Action, gesture, false, new Win32Exception(Marshal.GetLastWin32Error()).Message);
        }).ToArray();
        return LastResults;
    }

    public void Dispose()
    {
        Unregister();
        _source.Dispose();
    }

    private void Unregister()
    {
        foreach (HotkeyRegistrationResult result in LastResults.Where(r => r.Success))
        {
            UnregisterHotKey(_source.Handle, (int)result.Action);
        }
    }

    private IntPtr OnMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == WmHotkey)
        {
            Pressed?.Invoke(this, (HotkeyAction)wParam.ToInt32());
            handled = true;
        }

        return IntPtr.Zero;
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool RegisterHotKey(IntPtr window, int id, uint modifiers, uint virtualKey);

    [DllImport("user32.dll")]
    private static extern bool UnregisterHotKey(IntPtr window, int id);
}
