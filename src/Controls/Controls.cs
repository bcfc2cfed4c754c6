/*
 * Three WPF controls. ColorPickerControl keeps its RGBA sliders, hex text box and palette swatches
 * in step with one two-way bindable Value, and uses the _updating flag to ignore slider events
 * that its own writes raise. IconPresenter is a template-driven control that holds only a geometry
 * and a stroke thickness for its style to draw. NumericSlider pairs a bounded Value with an
 * editable text readout, clamps Value on range changes, commits and outside assignments, and uses
 * _updatingText while it rewrites the box. All internal edits go through SetCurrentValue, so
 * bindings set on Value stay in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Soltarix.App.Infrastructure;
using Soltarix.Core.Models;

// IconPresenter's default style lives in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Soltarix.App.Controls;

public partial class ColorPickerControl : UserControl
{
    /// <summary>
    /// Value defaults to white and binds two-way by default, so a binding with no Mode sends edits
    /// back to its source; every change, from inside or outside, reruns UpdateAll.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            nameof(Value),
            typeof(ColorRgba),
            typeof(ColorPickerControl),
            new FrameworkPropertyMetadata(
                ColorRgba.White,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValuePropertyChanged));

    /// <summary>
    /// Raised while the control writes to its own sliders, so the ValueChanged events those writes
    /// fire do not rebuild Value from half-updated channels.
    /// </summary>
    private bool _updating;

    public ColorRgba Value
    {
        get => (ColorRgba)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Swatch colours; the last entry is black with alpha 200, not fully opaque.
    /// </summary>
    public ObservableCollection<ColorRgba> Palette { get; } =
    [
        new(0, 255, 128),
        new(0, 255, 0),
        new(120, 255, 60),
        new(0, 220, 255),
        new(90, 170, 255),
        new(255, 255, 255),
        new(220, 220, 220),
        new(255, 214, 0),
        new(255, 150, 0),
        new(255, 90, 90),
        new(255, 60, 200),
        new(180, 120, 255),
        new(160, 160, 160),
        new(100, 100, 100),
        new(40, 40, 40),
        new(0, 0, 0, 200),
    ];

    public ColorPickerControl()
    {
        InitializeComponent();
        // Syncs every part to the initial Value once InitializeComponent has created the named
        // parts.
        UpdateAll();
    }

    private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) =>
        ((ColorPickerControl)sender).UpdateAll();

    /// <summary>
    /// Rebuilds Value from all four sliders, rounding each to a byte, so a slider at 127.6 gives a
    /// channel of 128.
    /// </summary>
    private void OnComponentChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (_updating)
        {
            return;
        }

        _updating = true;
        try
        {
            // SetCurrentValue changes Value without replacing a binding on it, and a two-way
            // binding still receives the new colour.
            SetCurrentValue(ValueProperty, new ColorRgba(
                (byte)Math.Round(RedSlider.Value),
                (byte)Math.Round(GreenSlider.Value),
                (byte)Math.Round(BlueSlider.Value),
                (byte)Math.Round(AlphaSlider.Value)));
        }
        finally
        {
            _updating = false;
        }

        UpdateLabels();
    }

    private void OnHexKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            CommitHex();
            e.Handled = true;
        }
        else if (e.Key == Key.Escape)
        {
            // Escape throws away the typed hex by rewriting the box from the current Value.
            UpdateAll();
            e.Handled = true;
        }
    }

    /// <summary>
    /// Leaving the box commits the text just as Enter does, so a half-typed entry is either applied
    /// or rejected.
    /// </summary>
    private void OnHexLostFocus(object sender, RoutedEventArgs e) => CommitHex();

    private void CommitHex()
    {
        // Null text counts as empty, and surrounding whitespace is dropped before parsing.
        if (ColorRgba.TryParseHex(HexBox.Text?.Trim() ?? string.Empty, out var color))
        {
            HexError.Visibility = Visibility.Collapsed;
            SetCurrentValue(ValueProperty, color);
            UpdateAll();
        }
        else
        {
            // On a bad entry the error shows and the box reverts to the current colour's hex,
            // while Value stays unchanged.
            HexError.Visibility = Visibility.Visible;
            HexBox.Text = Value.ToHex();
        }
    }

    private void OnSwatchClick(object sender, RoutedEventArgs e)
    {
        // Only buttons whose Tag holds a ColorRgba change the colour; any other sender is ignored.
        if (sender is Button { Tag: ColorRgba color })
        {
            SetCurrentValue(ValueProperty, color);
            UpdateAll();
        }
    }

    /// <summary>
    /// Pushes Value into every part; the flag stops the slider writes from feeding back through
    /// OnComponentChanged.
    /// </summary>
    private void UpdateAll()
    {
        _updating = true;
        try
        {
            var value = Value;
            RedSlider.Value = value.R;
            GreenSlider.Value = value.G;
            BlueSlider.Value = value.B;
            AlphaSlider.Value = value.A;
            HexBox.Text = value.ToHex();
            HexError.Visibility = Visibility.Collapsed;
        }
        finally
        {
            _updating = false;
        }

        UpdateLabels();
    }

    private void UpdateLabels()
    {
        var value = Value;
        // Integer division truncates the percentage: alpha 200 gives 20000 / 255 = 78%, and alpha
        // 255 gives 100%.
        AlphaLabel.Text = $"{value.A * 100 / 255}%";
        ChannelLabel.Text = $"R {value.R}   G {value.G}   B {value.B}";
    }
}

/// <summary>
/// Renders an icon geometry with a configurable thickness.
/// </summary>
public sealed class IconPresenter : Control
{
    /// <summary>
    /// Has no default, so the icon is null until a geometry is set.
    /// </summary>
    public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register(
        nameof(Geometry), typeof(Geometry), typeof(IconPresenter), new FrameworkPropertyMetadata());

    /// <summary>
    /// Defaults to a stroke thickness of 1.7.
    /// </summary>
    public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(
        nameof(Thickness), typeof(double), typeof(IconPresenter), new FrameworkPropertyMetadata(1.7));

    /// <summary>
    /// Makes the default style key this type, so the style in the assembly's theme dictionary
    /// supplies the template.
    /// </summary>
    static IconPresenter() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(IconPresenter), new FrameworkPropertyMetadata(typeof(IconPresenter)));

    public Geometry? Geometry
    {
        get => (Geometry?)GetValue(GeometryProperty);
        set => SetValue(GeometryProperty, value);
    }

    public double Thickness
    {
        get => (double)GetValue(ThicknessProperty);
        set => SetValue(ThicknessProperty, value);
    }
}

/// <summary>
/// A labelled slider with an editable numeric readout: the arrow keys
/// nudge by <see cref="Step"/>, and typed values are validated and
/// clamped on commit.
/// </summary>
public partial class NumericSlider : UserControl
{
    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register(nameof(Label), typeof(string), typeof(NumericSlider),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// Two-way by default; each change rewrites the readout text through OnValueChanged.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumericSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

    /// <summary>
    /// Changing either bound refreshes the tooltip and re-clamps Value; if Minimum ends up above
    /// Maximum, Math.Clamp throws.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty =
        DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericSlider),
            new PropertyMetadata(0d, OnRangeChanged));

    public static readonly DependencyProperty MaximumProperty =
        DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericSlider),
            new PropertyMetadata(100d, OnRangeChanged));

    public static readonly DependencyProperty StepProperty =
        DependencyProperty.Register(nameof(Step), typeof(double), typeof(NumericSlider),
            new PropertyMetadata(1d));

    /// <summary>
    /// Shares OnValueChanged, so a change in Decimals reformats the readout at once.
    /// </summary>
    public static readonly DependencyProperty DecimalsProperty =
        DependencyProperty.Register(nameof(Decimals), typeof(int), typeof(NumericSlider),
            new PropertyMetadata(0, OnValueChanged));

    /// <summary>
    /// Raised while UpdateText writes into ValueBox, and OnPropertyChanged skips its clamp while it
    /// is set.
    /// </summary>
    private bool _updatingText;

    public NumericSlider()
    {
        InitializeComponent();
        ValueBox.KeyDown += OnValueBoxKeyDown;
        // Losing focus commits the typed text, just as Enter does.
        ValueBox.LostFocus += (_, _) => Commit();
    }

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public double Minimum
    {
        get => (double)GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    public double Maximum
    {
        get => (double)GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public double Step
    {
        get => (double)GetValue(StepProperty);
        set => SetValue(StepProperty, value);
    }

    public int Decimals
    {
        get => (int)GetValue(DecimalsProperty);
        set => SetValue(DecimalsProperty, value);
    }

    private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) => ((NumericSlider)sender).UpdateText();

    private static void OnRangeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        var slider = (NumericSlider)sender;
        // With Minimum 0, Maximum 100 and Decimals 1 the tooltip reads "0.0 to 100.0" in the
        // current culture.
        slider.ValueBox.ToolTip = $"{Format(slider.Minimum, slider.Decimals)} to {Format(slider.Maximum, slider.Decimals)}";
        slider.SetCurrentValue(ValueProperty, Math.Clamp(slider.Value, slider.Minimum, slider.Maximum));
        slider.UpdateText();
    }

    /// <summary>
    /// Clamps Value however it arrives, so a binding that pushes 150 with Maximum 100 ends up as
    /// 100; the 0.0001 tolerance skips re-setting when the difference is negligible.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == ValueProperty && !_updatingText)
        {
            var clamped = Math.Clamp((double)e.NewValue, Minimum, Maximum);
            if (Math.Abs(clamped - (double)e.NewValue) > 0.0001)
            {
                SetCurrentValue(ValueProperty, clamped);
            }
        }
    }

    private void OnValueBoxKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Enter:
                Commit();
                e.Handled = true;
                break;
            case Key.Escape:
                UpdateText();
                Keyboard.ClearFocus();
                e.Handled = true;
                break;
            // Up and Down move Value by Step and clamp the result, so pressing Up at Maximum
            // leaves Value unchanged.
            case Key.Up:
                SetAndCommit(Value + Step);
                e.Handled = true;
                break;
            case Key.Down:
                SetAndCommit(Value - Step);
                e.Handled = true;
                break;
        }
    }

    private void SetAndCommit(double candidate)
    {
        SetCurrentValue(ValueProperty, Math.Clamp(candidate, Minimum, Maximum));
        UpdateText();
    }

    private void Commit()
    {
        // Empty input restores the text of the current Value rather than changing it.
        var typed = ValueBox.Text?.Trim() ?? string.Empty;
        if (typed.Length == 0)
        {
            UpdateText();
            return;
        }

        var culture = CultureInfo.CurrentCulture;
        // Tries the current culture first, then the invariant one, so "2.5" still parses as 2.5
        // under a culture whose decimal mark is a comma; NaN and infinities are rejected and the
        // text is restored.
        if (!(double.TryParse(typed, NumberStyles.Float, culture, out var parsed) ||
              double.TryParse(typed, NumberStyles.Float,
                  CultureInfo.InvariantCulture, out parsed))
            || double.IsNaN(parsed) || double.IsInfinity(parsed))
        {
            UpdateText();
            return;
        }

        // Typed values outside the range are clamped, so entering -5 with Minimum 0 gives 0.
        SetCurrentValue(ValueProperty, Math.Clamp(parsed, Minimum, Maximum));
        UpdateText();
    }

    private void UpdateText()
    {
        var formatted = Format(Value, Decimals);
        if (ValueBox.Text == formatted)
        {
            // Nothing to change; leave the caret where the user put it.
            return;
        }

        // Guards the write so OnPropertyChanged does not clamp while the text is being replaced.
        _updatingText = true;
        try
        {
            ValueBox.Text = formatted;
        }
        finally
        {
            _updatingText = false;
        }
    }

    /// <summary>
    /// Decimals is clamped to 0 to 4, so 7 formats like F4 and -1 like F0; 3.14159 with Decimals 2
    /// becomes "3.14".
    /// </summary>
    private static string Format(double value, int decimals) =>
        value.ToString("F" + Math.Clamp(decimals, 0, 4), CultureInfo.CurrentCulture);
}
