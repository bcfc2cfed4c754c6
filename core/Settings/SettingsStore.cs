namespace Soltarix.Core.Settings;

public sealed class SettingsStore(string path) : JsonStore<AppSettings>(path)
{
    public AppSettings Current { get; private set; } = new();

    public void Save() => Write(Current);

    protected override void Apply(AppSettings? data) => Current = data ?? new();
}
