/*
 * Main window that hosts the shell view model and reacts to its events. Attach must be called
 * after construction: it sets the data context, makes this window the owner of dialogs shown by
 * the dialog service, and subscribes to the view model's hide, show, toggle, page-change and
 * overlay-stopped events. Ctrl shortcuts are routed to undo, redo, save and page navigation, and
 * closing the window shuts the view model down.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Soltarix.App.Infrastructure;
using Soltarix.App.ViewModels;

namespace Soltarix.App.Views;

public partial class ShellWindow : Window
{
    private ShellViewModel? _viewModel;
    private AppServices? _services;

    public ShellWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Throws ArgumentNullException for either null argument. Each call adds a new set of event
    /// subscriptions.
    /// </summary>
    public void Attach(ShellViewModel viewModel, AppServices services)
    {
        _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        _services = services ?? throw new ArgumentNullException(nameof(services));
        DataContext = viewModel;

        // Only the concrete DialogService has an Owner to set; any other dialog implementation is
        // left unchanged.
        if (services.Dialogs is DialogService dialogs)
        {
            dialogs.Owner = this;
        }

        viewModel.WindowShouldHide += (_, _) => HideWindow();
        viewModel.WindowShouldShow += (_, _) => ShowAndActivate();
        viewModel.WindowToggleRequested += (_, _) => ToggleVisibility();
        viewModel.PageChanged += (_, _) => AnimatePageChange();
        viewModel.OverlayStopped += (_, _) => RestoreAfterOverlay();

        Closing += OnClosing;
        PreviewKeyDown += OnPreviewKeyDown;
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        _viewModel?.Shutdown();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // PreviewKeyDown reaches the window before the focused control, so these shortcuts work
        // wherever focus is. Because HasFlag only checks for Ctrl, Ctrl+Shift+Z also triggers
        // undo. Keys pressed without Ctrl pass through untouched.
        if (_viewModel is null || !Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
        {
            return;
        }

        switch (e.Key)
        {
            case Key.Z:
                _viewModel.Editor.UndoCommand.Execute(null);
                e.Handled = true;
                break;
            case Key.Y:
                _viewModel.Editor.RedoCommand.Execute(null);
                e.Handled = true;
                break;
            case Key.S:
                _viewModel.SaveCrosshairCommand.Execute(null);
                e.Handled = true;
                break;
            // Ctrl+1 to Ctrl+5, on the top row or the numeric keypad, select navigation items 0 to
            // 4, so NavigationItems must hold at least five entries.
            case Key.D1 or Key.NumPad1:
                _viewModel.SelectedNavigation = _viewModel.NavigationItems[0];
                e.Handled = true;
                break;
            case Key.D2 or Key.NumPad2:
                _viewModel.SelectedNavigation = _viewModel.NavigationItems[1];
                e.Handled = true;
                break;
            case Key.D3 or Key.NumPad3:
                _viewModel.SelectedNavigation = _viewModel.NavigationItems[2];
                e.Handled = true;
                break;
            case Key.D4 or Key.NumPad4:
                _viewModel.SelectedNavigation = _viewModel.NavigationItems[3];
                e.Handled = true;
                break;
            case Key.D5 or Key.NumPad5:
                _viewModel.SelectedNavigation = _viewModel.NavigationItems[4];
                e.Handled = true;
                break;
        }
    }

    private void HideWindow()
    {
        Hide();
        _services?.Logger.Info("Editor window hidden while the overlay is active.");
    }

    private void ShowAndActivate()
    {
        // Show is skipped when the window is already visible, and a minimized window is restored
        // before Activate brings it to the front.
        if (!IsVisible)
        {
            Show();
        }

        if (WindowState == WindowState.Minimized)
        {
            WindowState = WindowState.Normal;
        }

        Activate();
    }

    private void ToggleVisibility()
    {
        // A window that is visible but not focused is brought forward rather than hidden, so the
        // toggle hides only the window the user is currently working in.
        if (IsVisible && IsActive)
        {
            Hide();
        }
        else
        {
            ShowAndActivate();
        }
    }

    private void AnimatePageChange()
    {
        // When motion is reduced, or services are not attached yet, the page is made fully opaque
        // at once instead of fading.
        if (_services is null || !ThemeManager.ShouldAnimate(_services.Settings.Current.ReduceMotionOverride))
        {
            PageContent.Opacity = 1;
            return;
        }

        // Fades the page content from 35% to full opacity over 140 ms, slowing toward the end.
        PageContent.BeginAnimation(OpacityProperty, new DoubleAnimation(0.35, 1, TimeSpan.FromMilliseconds(140))
        {
            EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut },
        });
    }

    /// <summary>
    /// Restores the editor only when the user explicitly allowed it when the
    /// overlay stopped.
    /// </summary>
    public void RestoreAfterOverlay()
    {
        // The comparison with true is needed because the chain yields a nullable bool, which is
        // null when services are not attached.
        if (_services?.Settings.Current.ShowEditorWhenOverlayStops == true)
        {
            ShowAndActivate();
        }
    }
}
