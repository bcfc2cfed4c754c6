using Soltarix.Core.Models;

namespace Soltarix.Core.Settings;

/// <summary>
/// What the profiles file holds: the profiles and the name of the active one.
/// </summary>
public sealed record ProfileData(string ActiveName, IReadOnlyList<NamedCrosshair> Profiles);

/// <summary>
/// Named crosshairs to switch between; one is always active, so there is never none.
/// </summary>
public sealed class ProfileStore(string path) : JsonStore<ProfileData>(path)
{
    private ProfileData _data = Default();

    public IReadOnlyList<NamedCrosshair> Profiles => _data.Profiles;

    /// <summary>
    /// A name that matches none, as in a hand-edited file, gives the first profile.
    /// </summary>
    public NamedCrosshair Active => _data.Profiles[Math.Max(0, _data.Profiles.IndexOf(_data.ActiveName))];

    /// <summary>
    /// The new profile becomes active; a name already there, in any case, is replaced.
    /// </summary>
    public void Add(string name, CrosshairSettings crosshair) =>
        _data = new(name, _data.Profiles.WithItem(new(name, crosshair)));

    /// <summary>
    /// The last profile stays; deleting the active one activates the first that is left.
    /// </summary>
    public bool Delete(string name)
    {
        var left = _data.Profiles.Without(name);
        if (left.Count == 0)
        {
            return false;
        }

        _data = new(left.IndexOf(_data.ActiveName) < 0 ? left[0].Name : _data.ActiveName, left);
        return true;
    }

    public void Activate(string name) => _data = _data with { ActiveName = name };

    /// <summary>
    /// Wraps from the last profile to the first.
    /// </summary>
    public NamedCrosshair Next()
    {
        _data = _data with { ActiveName = Profiles[(Profiles.IndexOf(Active.Name) + 1) % Profiles.Count].Name };
        return Active;
    }

    public void ReplaceActive(CrosshairSettings crosshair) => Add(Active.Name, crosshair);

    public void Save() => Write(_data);

    protected override void Apply(ProfileData? data) =>
        _data = data is { Profiles.Count: > 0 } ? data : Default();

    private static ProfileData Default() =>
        new("Default", [new("Default", CrosshairStylePresets.GetDefaults(CrosshairStyle.Cross))]);
}
