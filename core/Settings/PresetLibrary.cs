using Soltarix.Core.Models;

namespace Soltarix.Core.Settings;

/// <summary>
/// Saved crosshairs; every change is written at once.
/// </summary>
public sealed class PresetLibrary(string path) : JsonStore<IReadOnlyList<NamedCrosshair>>(path)
{
    /// <summary>
    /// Replaced, never changed in place, so a bound list sees each change as a new value.
    /// </summary>
    public IReadOnlyList<NamedCrosshair> Presets { get; private set; } = [];

    /// <summary>
    /// A name already there, in any case, is replaced where it stands.
    /// </summary>
    public void Save(string name, CrosshairSettings crosshair)
    {
        Presets = Presets.WithItem(new(name, crosshair));
        Write(Presets);
    }

    public void Delete(string name)
    {
        Presets = Presets.Without(name);
        Write(Presets);
    }

    protected override void Apply(IReadOnlyList<NamedCrosshair>? data) => Presets = data ?? [];
}

internal static class NamedCrosshairList
{
    public static int IndexOf(this IReadOnlyList<NamedCrosshair> list, string name) =>
        list.ToList().FindIndex(item => Named(item, name));

    public static IReadOnlyList<NamedCrosshair> WithItem(this IReadOnlyList<NamedCrosshair> list, NamedCrosshair item)
    {
        var copy = list.ToList();
        int index = list.IndexOf(item.Name);
        if (index < 0)
        {
            copy.Add(item);
        }
        else
        {
            copy[index] = item;
        }

        return copy;
    }

    public static IReadOnlyList<NamedCrosshair> Without(this IReadOnlyList<NamedCrosshair> list, string name) =>
        list.Where(item => !Named(item, name)).ToList();

    /// <summary>
    /// Names match in any case, so "Sniper" and "SNIPER" are one entry.
    /// </summary>
    private static bool Named(NamedCrosshair item, string name) =>
        string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase);
}
