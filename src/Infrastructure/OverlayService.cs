using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Soltarix.App.Rendering;
using Soltarix.Core.Models;
using Soltarix.Core.Platform;

namespace Soltarix.App.Infrastructure;

/// <summary>
/// The crosshair over other programs: a borderless, transparent, topmost window on the primary
/// monitor that clicks pass through.
/// </summary>
public sealed class OverlayService(DisplayService displays)
{
    private const int GwlExStyle = -20;
    private const int WsExTransparent = 0x20;
    private const int WsExToolWindow = 0x80;
    private const int WsExNoActivate = 0x08000000;

    private Window? _window;
    private CrosshairRenderSurface? _surface;

    public bool IsVisible => _window is not null;

    /// <summary>
    /// Null while the overlay is hidden.
    /// </summary>
    public MonitorInfo? TargetMonitor { get; private set; }

    public void Show(CrosshairSettings crosshair)
    {
        Hide();
        MonitorInfo monitor = displays.Monitors.First(m => m.IsPrimary);
        _surface = new CrosshairRenderSurface { Crosshair = crosshair, BackgroundKind = PreviewBackgroundKind.Transparent };
        _window = new Window
        {
            WindowStyle = WindowStyle.None,
            AllowsTransparency = true,
            Background = Brushes.Transparent,
            Topmost = true,
            ShowInTaskbar = false,
            ShowActivated = false,
            ResizeMode = ResizeMode.NoResize,
            Left = monitor.Bounds.X,
            Top = monitor.Bounds.Y,
            Width = monitor.Bounds.Width,
            Height = monitor.Bounds.Height,
            Content = _surface,
        };
        _window.SourceInitialized += (_, _) =>
        {
            IntPtr handle = new WindowInteropHelper(_window).Handle;
            SetWindowLong(handle, GwlExStyle, GetWindowLong(handle, GwlExStyle) | WsExTransparent | WsExToolWindow | WsExNoActivate);
        };
        _window.Show();
        TargetMonitor = monitor;
    }

    public void Update(CrosshairSettings crosshair)
    {
        if (_surface is not null)
        {
            _surface.Crosshair = crosshair;
        }
    }

    public void Hide()
    {
        _window?.Close();
        _window = null;
        _surface = null;
        TargetMonitor = null;
    }

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr window, int index);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr window, int index, int value);
}
