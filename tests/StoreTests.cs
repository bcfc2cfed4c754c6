/*
 * Tests the file-backed stores and the file logger against real files. A missing file gives quiet
 * defaults. A damaged file gives defaults plus a warning, which Load returns and LastLoadStatus
 * records. Saved state reloads equal. The profile tests also pin down the rules the shell relies
 * on: Add activates, Next wraps, the last profile cannot be deleted, and deleting the active one
 * falls back to the first.
 */
using Soltarix.Core.Diagnostics;
using Soltarix.Core.Models;
using Soltarix.Core.Settings;

namespace Soltarix.Core.Tests;

/// <summary>
/// Each test gets its own folder, removed afterwards.
/// </summary>
public abstract class FolderTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new test-class instance per test, so each test gets a fresh unique folder;
    /// Dispose deletes it with its contents.
    /// </summary>
    protected string Folder { get; } = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// This helper hides System.IO.File inside subclasses, which is why the tests spell that type
    /// out in full.
    /// </summary>
    protected string File(string name) => Path.Combine(Folder, name);

    public void Dispose() => Directory.Delete(Folder, true);
}

public sealed class SettingsStoreTests : FolderTest
{
    [Fact]
    public void MissingFileGivesDefaultsWithoutWarning()
    {
        var store = new SettingsStore(File("settings.json"));
        Assert.Null(store.Load());
        Assert.Equal(LoadStatus.Missing, store.LastLoadStatus);
        Assert.Equal("Ctrl+Alt+X", store.Current.ToggleOverlayHotkey);
    }

    [Fact]
    public void DamagedFileGivesDefaultsAndAWarning()
    {
        // Truncated JSON, cut off mid-value.
        System.IO.File.WriteAllText(File("settings.json"), "{ \"StartOverlayOnLaunch\": tru");
        var store = new SettingsStore(File("settings.json"));
        Assert.Contains("settings.json", store.Load());
        Assert.Equal(LoadStatus.Damaged, store.LastLoadStatus);
        Assert.False(store.Current.StartOverlayOnLaunch);
    }

    [Fact]
    public void SavedSettingsLoadBack()
    {
        // The sub folder does not exist yet; Save has to create it for the reload to pass.
        var store = new SettingsStore(File("sub/settings.json"));
        store.Current.ReduceMotionOverride = true;
        store.Current.CycleProfileHotkey = "Shift+F2";
        store.Save();

        var loaded = new SettingsStore(File("sub/settings.json"));
        Assert.Null(loaded.Load());
        Assert.True(loaded.Current.ReduceMotionOverride);
        Assert.Equal("Shift+F2", loaded.Current.CycleProfileHotkey);
    }
}

public sealed class PresetLibraryTests : FolderTest
{
    private static readonly CrosshairSettings Dot = CrosshairStylePresets.GetDefaults(CrosshairStyle.Dot);
    /// <summary>
    /// A distinct colour lets the test tell which save won.
    /// </summary>
    private static readonly CrosshairSettings Circle = CrosshairStylePresets.GetDefaults(CrosshairStyle.Circle) with { Color = new(1, 2, 3, 4) };

    [Fact]
    public void SaveReplacesTheSameNameInAnyCaseDeletesAndReloads()
    {
        var library = new PresetLibrary(File("presets.json"));
        library.Save("Sniper", Dot);
        library.Save("Rifle", Dot);
        // Replaces Sniper and takes the new spelling; Rifle is then deleted by a lower-case name,
        // leaving one preset.
        library.Save("SNIPER", Circle);
        library.Delete("rifle");

        var loaded = new PresetLibrary(File("presets.json"));
        Assert.Null(loaded.Load());
        Assert.Equal([new NamedCrosshair("SNIPER", Circle)], loaded.Presets);
    }

    [Fact]
    public void DamagedFileGivesAnEmptyLibrary()
    {
        // Well-formed JSON with no data still counts as damaged.
        System.IO.File.WriteAllText(File("presets.json"), "null");
        var library = new PresetLibrary(File("presets.json"));
        Assert.NotNull(library.Load());
        Assert.Equal(LoadStatus.Damaged, library.LastLoadStatus);
        Assert.Empty(library.Presets);
    }
}

public sealed class ProfileStoreTests : FolderTest
{
    private static readonly CrosshairSettings Dot = CrosshairStylePresets.GetDefaults(CrosshairStyle.Dot);

    [Fact]
    public void NoFileGivesOneDefaultProfileThatCannotBeDeleted()
    {
        var store = new ProfileStore(File("profiles.json"));
        store.Load();
        Assert.Equal(CrosshairStylePresets.GetDefaults(CrosshairStyle.Cross), Assert.Single(store.Profiles).Crosshair);
        Assert.False(store.Delete(store.Active.Name));
        Assert.Single(store.Profiles);
    }

    [Fact]
    public void AddActivatesNextWrapsAndDeletingTheActiveFallsBackToTheFirst()
    {
        var store = new ProfileStore(File("profiles.json"));
        store.Add("Dot", Dot);
        Assert.Equal("Dot", store.Active.Name);
        // Profiles keep the order they were added, Default then Dot, so Next from Dot wraps to
        // Default and then back.
        Assert.Equal("Default", store.Next().Name);
        Assert.Equal("Dot", store.Next().Name);

        // Deleting the active profile by a lower-case name succeeds and makes the first profile
        // active.
        Assert.True(store.Delete("dot"));
        Assert.Equal("Default", store.Active.Name);
    }

    [Fact]
    public void TheActiveProfileAndItsEditsSurviveAReload()
    {
        var store = new ProfileStore(File("profiles.json"));
        store.Add("Dot", Dot);
        store.Add("Other", Dot);
        store.Activate("Dot");
        store.ReplaceActive(Dot with { Size = 20 });
        store.Save();

        var loaded = new ProfileStore(File("profiles.json"));
        loaded.Load();
        Assert.Equal(new NamedCrosshair("Dot", Dot with { Size = 20 }), loaded.Active);
        // Default plus the two added.
        Assert.Equal(3, loaded.Profiles.Count);
    }
}

public sealed class FileLoggerTests : FolderTest
{
    [Fact]
    public void LinesReachTheFileAndMemoryKeepsTheMostRecent()
    {
        // Keeps only the two most recent lines, so the third write pushes out the first.
        var memory = new MemoryLog(2);
        var logger = new FileLogger(Folder, memory);
        logger.Info("first");
        logger.Warn("second");
        logger.Error("third", new InvalidOperationException("boom"));

        // The logger writes one file into the folder, holding every line and the exception's
        // message.
        string file = System.IO.File.ReadAllText(Directory.GetFiles(Folder).Single());
        Assert.Contains("INFO first", file);
        Assert.Contains("boom", file);
        Assert.DoesNotContain("first", memory.Describe());
        Assert.Contains("WARN second", memory.Describe());
    }

    [Fact]
    public void AFolderThatCannotBeWrittenDoesNotThrow()
    {
        var memory = new MemoryLog();
        // The folder is never created; the write fails quietly and the line still reaches memory.
        new FileLogger(File("missing"), memory).Info("kept");
        Assert.Contains("kept", memory.Describe());
    }
}
