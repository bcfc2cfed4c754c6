using System.Globalization;

namespace Soltarix.Core.Hotkeys;

/// <summary>
/// Values are explicit and match the Win32 MOD_ flags, so they pass to RegisterHotKey as they are.
/// </summary>
[Flags]
public enum HotkeyModifiers
{
    None = 0,
    Alt = 1,
    Ctrl = 2,
    Shift = 4,
    Win = 8,
}

/// <summary>
/// Values are explicit; they double as the Win32 hotkey ids.
/// </summary>
public enum HotkeyAction
{
    ToggleOverlay = 0,
    CycleProfile = 1,
    ToggleEditor = 2,
}

/// <summary>
/// A global shortcut: at least one modifier and exactly one key (A-Z, 0-9, F1-F24).
/// </summary>
public sealed record HotkeyGesture(HotkeyModifiers Modifiers, string Key)
{
    private static readonly HotkeyModifiers[] DisplayOrder =
        [HotkeyModifiers.Ctrl, HotkeyModifiers.Alt, HotkeyModifiers.Shift, HotkeyModifiers.Win];

    /// <summary>
    /// The Win32 virtual-key code: letters and digits are their own codes, F1 is 0x70.
    /// </summary>
    public int VirtualKey => Key.Length == 1 ? Key[0] : 0x6F + int.Parse(Key[1..], CultureInfo.InvariantCulture);

    /// <summary>
    /// On failure the gesture still carries the typed text as its key, so a result can show it.
    /// </summary>
    public static bool TryParse(string? text, out HotkeyGesture gesture)
    {
        gesture = new(HotkeyModifiers.None, text ?? string.Empty);
        var modifiers = HotkeyModifiers.None;
        string? key = null;
        foreach (string part in gesture.Key.Split('+', StringSplitOptions.TrimEntries))
        {
            HotkeyModifiers modifier = DisplayOrder.FirstOrDefault(m => m.ToString().Equals(part, StringComparison.OrdinalIgnoreCase));
            string? partKey = modifier == HotkeyModifiers.None ? CanonicalKey(part) : null;
            if (modifier == HotkeyModifiers.None && (partKey is null || key is not null))
            {
                return false;
            }

            modifiers |= modifier;
            key ??= partKey;
        }

        if (key is null || modifiers == HotkeyModifiers.None)
        {
            return false;
        }

        gesture = new(modifiers, key);
        return true;
    }

    /// <summary>
    /// Modifiers always in the order Ctrl, Alt, Shift, Win, so equal gestures read alike.
    /// </summary>
    public string ToDisplayString() =>
        string.Join('+', DisplayOrder.Where(m => Modifiers.HasFlag(m)).Select(m => m.ToString()).Append(Key));

    public static string Describe(HotkeyAction action) => action switch
    {
        HotkeyAction.ToggleOverlay => "Overlay on or off",
        HotkeyAction.CycleProfile => "Next profile",
        _ => "Show or hide the editor",
    };

    private static string? CanonicalKey(string part)
    {
        string upper = part.ToUpperInvariant();
        if (upper.Length == 1 && char.IsAsciiLetterOrDigit(upper[0]))
        {
            return upper;
        }

        return upper.StartsWith('F') && int.TryParse(upper[1..], NumberStyles.None, CultureInfo.InvariantCulture, out int number) && number is >= 1 and <= 24
            ? $"F{number}"
            : null;
    }
}

public sealed record HotkeyRegistrationResult(HotkeyAction Action, HotkeyGesture Gesture, bool Success, string? FailureReason = null);
