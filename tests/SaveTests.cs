/*
 * Tests profile and settings persistence in a fresh temporary persistentDataPath, writing a
 * serialized List<int> where a save is expected to check that a foreign type is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps each test's save files apart.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "hog-" + Guid.NewGuid());

    public SaveTests()
    {
        Application.persistentDataPath = dir;
    }

    public void Dispose()
    {
        PlayerLoop.Quit();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Job24_Saves_ProfileIsReadBackAndAForeignTypeIsRefused()
    {
        Player p = new GameObject("Player").AddComponent<Player>();
        p.id = 0;
        p.name = "Ann";
        p.stars = 3;
        p.settings.Add("gamestart");
        p.Save();
        // Defaults runs before Load, so the asserted values can only come from the saved file.
        p.Defaults();
        p.id = 0;
        Assert.True(p.Load());
        Assert.Equal(("Ann", 3, "gamestart"), (p.name, p.stars, p.settings[0]));

        using (FileStream f = File.Create(Path.Combine(dir, "profile1.dat")))
            new BinaryFormatter().Serialize(f, new List<int> { 1 });
        // Id 1 points Load at the profile1.dat written just above.
        p.id = 1;
        Assert.Throws<SerializationException>(() => p.Load());

        using (FileStream f = File.Create(Path.Combine(dir, "settings.dat")))
            new BinaryFormatter().Serialize(f, new List<int> { 1 });
        // Settings is created only after settings.dat holds a List<int>, yet it reports music 0.4
        // and language "en".
        Settings s = new GameObject("Settings").AddComponent<Settings>();
        Assert.Equal((0.4f, "en"), (s.music, s.lang));
        s.Save();
    }
}
