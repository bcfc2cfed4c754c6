using System.Text.Json;
using System.Text.Json.Serialization;

namespace Soltarix.Core.Settings;

/// <summary>
/// Values are explicit; renumbering changes any stored or compared integers.
/// </summary>
public enum LoadStatus
{
    NotLoaded = 0,
    Loaded = 1,
    Missing = 2,
    Damaged = 3,
}

/// <summary>
/// The one JSON load and save path, so every store treats a missing or damaged file alike.
/// </summary>
public abstract class JsonStore<T>(string path) where T : class
{
    private static readonly JsonSerializerOptions Options = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() },
    };

    public LoadStatus LastLoadStatus { get; private set; }

    /// <summary>
    /// A missing or damaged file leaves the defaults in place; only damage returns a warning
    /// for the status line.
    /// </summary>
    public string? Load()
    {
        T? data = null;
        try
        {
            data = JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options);
            LastLoadStatus = data is null ? LoadStatus.Damaged : LoadStatus.Loaded;
        }
        catch (Exception ex) when (ex is FileNotFoundException or DirectoryNotFoundException)
        {
            LastLoadStatus = LoadStatus.Missing;
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            LastLoadStatus = LoadStatus.Damaged;
        }

        Apply(data);
        return LastLoadStatus == LoadStatus.Damaged
            ? $"{Path.GetFileName(path)} could not be read; defaults are used until it is saved again."
            : null;
    }

    /// <summary>
    /// Null means the file gave nothing usable.
    /// </summary>
    protected abstract void Apply(T? data);

    protected void Write(T data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
        File.WriteAllText(path, JsonSerializer.Serialize(data, Options));
    }
}
