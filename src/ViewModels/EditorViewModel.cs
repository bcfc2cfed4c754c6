/*
 * Holds the crosshair under edit with two stacks: one of earlier states and one of undone states.
 * Every change goes through Show, which writes it to the active profile and the overlay, resyncs
 * the style chips and refreshes bindings. Property setters, style chips and outside callers go
 * through Edit, which records undo history. Load swaps in a profile's crosshair and wipes the
 * history. The undo and redo commands move states between the two stacks.
 */
using Soltarix.App.Infrastructure;
using Soltarix.App.Rendering;
using Soltarix.Core.Models;

namespace Soltarix.App.ViewModels;

/// <summary>
/// The crosshair being edited. Every edit is one undo step and goes on to the active profile and,
/// while it shows, the overlay.
/// </summary>
public sealed class EditorViewModel : ObservableObject
{
    private readonly AppServices _services;
    /// <summary>
    /// The top entry is the crosshair from just before the latest edit; undoing moves the current
    /// crosshair onto _redo.
    /// </summary>
    private readonly Stack<CrosshairSettings> _undo = new();
    private readonly Stack<CrosshairSettings> _redo = new();
    private CrosshairSettings _crosshair;
    private PreviewBackgroundKind _background;

    public EditorViewModel(AppServices services)
    {
        _services = services;
        _crosshair = services.Profiles.Active.Crosshair;
        StyleChips = Enum.GetValues<CrosshairStyle>().Select(style => new StyleChip(style)).ToArray();
        BackgroundChips = Enum.GetValues<PreviewBackgroundKind>().Select(kind => new ChoiceChip<PreviewBackgroundKind>(kind, kind.ToString())).ToArray();
        foreach (StyleChip chip in StyleChips)
        {
            chip.PropertyChanged += (_, _) =>
            {
                // Show selects the chip that matches the new style, which raises this handler
                // again; the style check keeps that from becoming a second edit.
                if (chip.IsSelected && chip.Style != _crosshair.Style)
                {
                    Edit(_crosshair with { Style = chip.Style, Description = chip.Description });
                }
            };
        }

        foreach (ChoiceChip<PreviewBackgroundKind> chip in BackgroundChips)
        {
            chip.PropertyChanged += (_, _) =>
            {
                if (chip.IsSelected)
                {
                    Background = chip.Value;
                }
            };
        }

        // Runs after the handlers are attached, so Background is set to the first kind through
        // them.
        BackgroundChips[0].IsSelected = true;
        UndoCommand = new RelayCommand(_ => Step(_undo, _redo), _ => _undo.Count > 0);
        RedoCommand = new RelayCommand(_ => Step(_redo, _undo), _ => _redo.Count > 0);
        SelectStyleChip();
    }

    public IReadOnlyList<StyleChip> StyleChips { get; }

    public IReadOnlyList<ChoiceChip<PreviewBackgroundKind>> BackgroundChips { get; }

    public RelayCommand UndoCommand { get; }

    public RelayCommand RedoCommand { get; }

    public CrosshairSettings Crosshair => _crosshair;

    public PreviewBackgroundKind Background
    {
        get => _background;
        private set => SetProperty(ref _background, value);
    }

    public ColorRgba Color
    {
        get => _crosshair.Color;
        set => Edit(_crosshair with { Color = value });
    }

    public double Size
    {
        get => _crosshair.Size;
        set => Edit(_crosshair with { Size = value });
    }

    public double Thickness
    {
        get => _crosshair.Thickness;
        set => Edit(_crosshair with { Thickness = value });
    }

    public double Gap
    {
        get => _crosshair.Gap;
        set => Edit(_crosshair with { Gap = value });
    }

    /// <summary>
    /// One undo step; an edit that changes nothing records none.
    /// </summary>
    public void Edit(CrosshairSettings crosshair)
    {
        // Compared by value, so setting Size to its current value, for example, adds no undo entry
        // and leaves redo intact.
        if (crosshair == _crosshair)
        {
            return;
        }

        _undo.Push(_crosshair);
        // A new edit ends the redo branch: with Size 10 edited to 12 and then undone, an edit to
        // Gap drops the 12 from redo.
        _redo.Clear();
        Show(crosshair);
    }

    /// <summary>
    /// Takes a profile's crosshair. The history is cleared, so an undo never writes another
    /// profile's crosshair into this one.
    /// </summary>
    public void Load(CrosshairSettings crosshair)
    {
        _undo.Clear();
        _redo.Clear();
        Show(crosshair);
    }

    private void Step(Stack<CrosshairSettings> from, Stack<CrosshairSettings> to)
    {
        // from must not be empty, because Pop would throw; the commands allow a step only while
        // their stack has entries.
        to.Push(_crosshair);
        Show(from.Pop());
    }

    private void Show(CrosshairSettings crosshair)
    {
        _crosshair = crosshair;
        _services.Profiles.ReplaceActive(crosshair);
        _services.Overlay.Update(crosshair);
        // Comes after _crosshair is set, so the chip handlers see a matching style and record no
        // edit.
        SelectStyleChip();
        OnPropertyChanged(string.Empty);
    }

    private void SelectStyleChip()
    {
        foreach (StyleChip chip in StyleChips)
        {
            chip.IsSelected = chip.Style == _crosshair.Style;
        }
    }
}
