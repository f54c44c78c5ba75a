/*
 * Base class for the game tests. Each instance points the game's persistent data at a new
 * temporary folder and seeds Unity's random numbers, and disposing it quits the loop and deletes
 * the folder. Static helpers wrap Game's command and path interfaces and chain the usual menu
 * steps: Level builds on ToMap, which builds on Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plays the game as the example does, each test in its own data folder.</summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// Each instance gets a new GUID, and xUnit creates one instance per test, so tests do not
    /// share saved profiles or settings.
    /// </summary>
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "hog-" + Guid.NewGuid());

    protected Play()
    {
        Application.persistentDataPath = dir;
        // A fixed seed makes random choices repeat from run to run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        PlayerLoop.Quit();
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    protected static string Do(params string[] commands)
    {
        // Only the last command's answer is returned, and with no commands the result is the empty
        // string.
        string answer = "";
        foreach (string command in commands)
            answer = Game.Do(command);
        return answer;
    }

    protected static Transform At(string path)
    {
        return Game.Resolve(path);
    }

    protected static string Text(string path)
    {
        return At(path).GetComponent<Text>().text;
    }

    protected static bool Shown(string path)
    {
        Transform t = At(path);
        // A path that resolves to nothing gives null, so a missing object counts as not shown.
        return t != null && t.gameObject.activeInHierarchy;
    }

    protected static string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    /// <summary>Boots and makes the first profile at the menu's prompt.</summary>
    protected static void Start(string name = "Ann")
    {
        Game.Boot();
        Do("wait 7", "type NewGame/InputField " + name, "click NewGame/msgboxok", "wait 0.3");
    }

    /// <summary>A new profile's first play: difficulty, intro, the first room, then the map.</summary>
    protected static void ToMap(string name = "Ann", string difficulty = "relaxed")
    {
        Start(name);
        Do("click Menu/play", "click Difficulty/" + difficulty, "click Difficulty/close", "wait 1.5",
            "click note/ok", "click IntroButton", "wait 1.5",
            "click HOInterface/panel/pause", "click Pause/map", "click MessageBox/msgboxyes", "wait 1.5");
        Assert.Equal("map", Scene());
    }

    /// <summary>Opens the map's slot in the mode (items, silhouettes, scrambled, mirrored).</summary>
    protected static void Level(int slot, string mode = "items", string name = "Ann", string difficulty = "relaxed")
    {
        ToMap(name, difficulty);
        Do("click Map/list/viewport/content/slot(Clone)[" + slot + "]/play", "wait 0.3",
            "click SelectGameMode/" + mode, "click SelectGameMode/msgboxok", "wait 2");
    }

    /// <summary>The names the HUD lists, as words or silhouettes.</summary>
    protected static List<string> Listed()
    {
        // HUD children with these names are controls rather than items and are left out, as is any
        // inactive child.
        string[] fixedParts = { "", "pause", "zoombutton", "hint", "tooltip", "left", "recycle", "difference" };
        return At("HOInterface/panel").Cast<Transform>()
            .Where(t => t.gameObject.activeSelf && !fixedParts.Contains(t.name)).Select(t => t.name).ToList();
    }

    protected static string ItemPath(string item)
    {
        return Game.PathOf(Player.player.items.Find(o => o.name == item).transform);
    }

    protected static int ItemsLeft()
    {
        // The count is the last space-separated word of the left label.
        return int.Parse(Text("HOInterface/panel/left").Split(' ').Last());
    }
}
