/*
 * Checks the parsing rules of the colour and hotkey models: the forms they accept, normalised
 * output that parses back to an equal value, and the input they reject.
 */
using Soltarix.Core.Hotkeys;
using Soltarix.Core.Models;

namespace Soltarix.Core.Tests;

public sealed class ColorRgbaTests
{
    [Fact]
    public void ParsesBothFormsAndReadsItsOwnHexBack()
    {
        Assert.True(ColorRgba.TryParseHex("#00ff80", out var opaque));
        Assert.Equal(new ColorRgba(0, 255, 128), opaque);
        // Eight digits carry alpha last: 0A, 14, 1E and C8 give 10, 20, 30 and 200.
        Assert.True(ColorRgba.TryParseHex("#0A141EC8", out var translucent));
        Assert.Equal(new ColorRgba(10, 20, 30, 200), translucent);

        foreach (var color in new[] { opaque, translucent })
        {
            Assert.True(ColorRgba.TryParseHex(color.ToHex(), out var back));
            Assert.Equal(color, back);
        }
    }

    [Fact]
    public void RejectsAnythingElse()
    {
        // Rejected: empty, no hash, the short three-digit form, five or seven digits, a non-hex
        // digit, a sign and leading space.
        foreach (string text in new[] { "", "00FF80", "#0F8", "#00FF8", "#00FF80F", "#00GG80", "#+0FF80", " #00FF80" })
        {
            Assert.False(ColorRgba.TryParseHex(text, out _), text);
        }
    }
}

public sealed class HotkeyGestureTests
{
    [Fact]
    public void ModifiersInAnyOrderAndCaseGiveOneDisplayThatParsesBack()
    {
        Assert.True(HotkeyGesture.TryParse(" win + shift+alt+CTRL+f12", out var gesture));
        // Modifiers are put in one fixed order and the key is upper-cased, so any spelling gives
        // one display.
        Assert.Equal("Ctrl+Alt+Shift+Win+F12", gesture.ToDisplayString());
        Assert.Equal(0x7B, gesture.VirtualKey);

        Assert.True(HotkeyGesture.TryParse(gesture.ToDisplayString(), out var back));
        Assert.Equal(gesture, back);
        Assert.True(HotkeyGesture.TryParse("alt+x", out var letter));
        // A letter's virtual key is its upper-case character, whatever case was typed.
        Assert.Equal('X', letter.VirtualKey);
    }

    [Fact]
    public void NeedsAModifierAndExactlyOneKnownKey()
    {
        foreach (string text in new[] { "X", "Ctrl+Alt", "Ctrl+X+Y", "Ctrl+Space", "Ctrl+F25", "Ctrl+", "" })
        {
            Assert.False(HotkeyGesture.TryParse(text, out var failed), text);
            // A failed parse still displays exactly the text it was given.
            Assert.Equal(text, failed.ToDisplayString());
        }
    }
}
