/*
 * Modal text-input dialog that shows a title and prompt, pre-fills the initial value and exposes
 * the result in ResponseText. Enter or the confirm button stores the trimmed text and sets
 * DialogResult to true. Cancel sets it to false and leaves ResponseText at the initial value.
 * Setting DialogResult requires the window to be opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Input;

namespace Soltarix.App.Views;

public partial class TextPromptWindow : Window
{
    public TextPromptWindow(string title, string prompt, string initialValue = "")
    {
        InitializeComponent();
        Title = title;
        PromptText.Text = prompt;
        InputBox.Text = initialValue ?? string.Empty;
        ResponseText = initialValue ?? string.Empty;

        // Focus and selection wait until Loaded, when the text box can take keyboard focus.
        Loaded += (_, _) =>
        {
            InputBox.Focus();
            InputBox.SelectAll();
        };
    }

    public string ResponseText { get; private set; }

    private void OnInputKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            Confirm();
            e.Handled = true;
        }
    }

    private void OnConfirm(object sender, RoutedEventArgs e)
    {
        Confirm();
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void Confirm()
    {
        ResponseText = InputBox.Text.Trim();
        DialogResult = true;
        Close();
    }
}
