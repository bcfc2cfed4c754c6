/*
 * Selectable chip items for data binding. StyleChip wraps a crosshair style with a display name
 * and description looked up from the style presets, while ChoiceChip<T> wraps any value with a
 * caller-supplied name and description. In both, only IsSelected can change, and it raises change
 * notification through SetProperty; the other properties are fixed at construction.
 */
using Soltarix.App.Infrastructure; // For ObservableObject
using Soltarix.Core.Models;

namespace Soltarix.App.ViewModels;

public sealed class StyleChip : ObservableObject
{
    private bool _isSelected;

    public StyleChip(CrosshairStyle style)
    {
        Style = style;
        DisplayName = CrosshairStylePresets.GetDisplayName(style);
        Description = CrosshairStylePresets.GetDefaults(style).Description;
    }

    public CrosshairStyle Style { get; }

    public string DisplayName { get; }

    public string Description { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
}

public sealed class ChoiceChip<T> : ObservableObject
{
    private bool _isSelected;

    public ChoiceChip(T value, string displayName, string description = "")
    {
        Value = value;
        DisplayName = displayName;
        Description = description;
    }

    public T Value { get; }

    public string DisplayName { get; }

    public string Description { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
}
