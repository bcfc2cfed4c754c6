using System.Windows;
using Soltarix.App.Views;

namespace Soltarix.App.Infrastructure;

public sealed class DialogService
{
    /// <summary>
    /// Set by the shell so prompts centre on it and stay in front of it.
    /// </summary>
    public Window? Owner { get; set; }

    /// <summary>
    /// The trimmed text, or null when the prompt is cancelled.
    /// </summary>
    public string? Prompt(string title, string prompt)
    {
        var window = new TextPromptWindow(title, prompt) { Owner = Owner };
        return window.ShowDialog() == true ? window.ResponseText : null;
    }
}
