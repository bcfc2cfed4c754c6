using System.Windows;
using System.Windows.Media;
using Soltarix.Core.Models;

namespace Soltarix.App.Rendering;

/// <summary>
/// Draws a crosshair centred on a chosen background; the editor preview and the overlay share it.
/// </summary>
public sealed class CrosshairRenderSurface : FrameworkElement
{
    public static readonly DependencyProperty CrosshairProperty = DependencyProperty.Register(
        nameof(Crosshair), typeof(CrosshairSettings), typeof(CrosshairRenderSurface),
        new FrameworkPropertyMetadata(CrosshairStylePresets.GetDefaults(CrosshairStyle.Cross), FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty BackgroundKindProperty = DependencyProperty.Register(
        nameof(BackgroundKind), typeof(PreviewBackgroundKind), typeof(CrosshairRenderSurface),
        new FrameworkPropertyMetadata(PreviewBackgroundKind.Dark, FrameworkPropertyMetadataOptions.AffectsRender));

    public CrosshairSettings Crosshair
    {
        get => (CrosshairSettings)GetValue(CrosshairProperty);
        set => SetValue(CrosshairProperty, value);
    }

    public PreviewBackgroundKind BackgroundKind
    {
        get => (PreviewBackgroundKind)GetValue(BackgroundKindProperty);
        set => SetValue(BackgroundKindProperty, value);
    }

    protected override void OnRender(DrawingContext context)
    {
        var area = new Rect(RenderSize);
        Brush? background = BackgroundKind switch
        {
            PreviewBackgroundKind.Dark => new SolidColorBrush(Color.FromRgb(24, 24, 28)),
            PreviewBackgroundKind.Light => new SolidColorBrush(Color.FromRgb(235, 235, 235)),
            PreviewBackgroundKind.MidGray => new SolidColorBrush(Color.FromRgb(128, 128, 128)),
            // Sky over ground, standing in for a game scene.
            PreviewBackgroundKind.GameScene => new LinearGradientBrush(
                new GradientStopCollection
                {
                    new(Color.FromRgb(110, 160, 210), 0), new(Color.FromRgb(190, 210, 225), 0.5),
                    new(Color.FromRgb(95, 110, 70), 0.5), new(Color.FromRgb(60, 70, 45), 1),
                },
                90),
            _ => null,
        };
        if (background is not null)
        {
            context.DrawRectangle(background, null, area);
        }

        CrosshairSettings c = Crosshair;
        var brush = new SolidColorBrush(Color.FromArgb(c.Color.A, c.Color.R, c.Color.G, c.Color.B));
        var pen = new Pen(brush, c.Thickness);
        var centre = new Point(area.Width / 2, area.Height / 2);
        if (c.Style is CrosshairStyle.Cross or CrosshairStyle.CrossDot)
        {
            foreach (Vector direction in new Vector[] { new(1, 0), new(-1, 0), new(0, 1), new(0, -1) })
            {
                context.DrawLine(pen, centre + direction * c.Gap, centre + direction * (c.Gap + c.Size));
            }
        }

        if (c.Style is CrosshairStyle.CrossDot)
        {
            context.DrawEllipse(brush, null, centre, c.Thickness, c.Thickness);
        }
        else if (c.Style is CrosshairStyle.Dot)
        {
            context.DrawEllipse(brush, null, centre, c.Size / 2, c.Size / 2);
        }
        else if (c.Style is CrosshairStyle.Circle)
        {
            context.DrawEllipse(null, pen, centre, c.Size, c.Size);
        }
    }
}
