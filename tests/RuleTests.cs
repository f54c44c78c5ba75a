/*
 * Checks the finer rules the job tests depend on: how the localization table is read, the limits
 * on profiles, and scoring by the time since the last find. It also covers the HUD's silhouette,
 * scrambled and mirrored modes, where a word-search drag may start and end, the word-search hint,
 * and the stars that unlock map slots. Most tests play through Play's helpers, while the loader
 * test builds its own object.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void LocalizationLoader_SkipsShortLinesKeepsTheFirstKeyAndFallsBackToTheKey()
    {
        var go = new GameObject("loader");
        // The object stays inactive while the component is added, so lang is set before the loader
        // runs on activation.
        go.SetActive(false);
        // Each line holds a key and then tab-separated texts. The short line is skipped and falls
        // back to its key, the second "a" line loses to the first, and index 3 reads the fifth
        // column, An.
        go.AddComponent<LocalizationLoader>().lang = new TextAsset("a\tA\tAf\tAd\tAn\nshort\tS\tSf\na\tX\tXf\tXd\tXn\n");
        go.SetActive(true);
        Assert.Equal(("A", "Af", "An"), (LocalizationLoader.Localize(0, "a"), LocalizationLoader.Localize(1, "a"), LocalizationLoader.Localize(3, "a")));
        Assert.Equal("short", LocalizedString.Localize("short"));
        // With the second argument true, a missing key gives an empty string instead of the key.
        Assert.Equal("", LocalizedString.Localize("missing", true));
    }

    [Fact]
    public void Profiles_RefuseATakenNameAndASixthProfile_AndDeletingTheSelectedSelectsTheFirst()
    {
        Start("Ann");
        Do("click Menu/profiles", "wait 0.3", "click Profiles/new", "type NewGame/InputField Ann", "click NewGame/msgboxyes", "wait 0.3");
        Assert.Equal("A profile with this name already exists.", Text("MessageBox/text"));
        Do("click MessageBox/msgboxok", "wait 0.3");
        foreach (string name in new[] { "Bob", "Cy", "Dee", "Eve" })
            Do("click Menu/profiles", "wait 0.3", "click Profiles/new", "type NewGame/InputField " + name, "click NewGame/msgboxyes", "wait 0.3");
        Do("click Menu/profiles", "wait 0.3", "click Profiles/new", "type NewGame/InputField Fay", "click NewGame/msgboxyes", "wait 0.3");
        // Five profiles, Ann to Eve, are the limit, so Fay is refused and no sixth file,
        // profile5.dat, is written.
        Assert.Equal("There can be no more than five profiles.", Text("MessageBox/text"));
        Assert.False(File.Exists(Path.Combine(dir, "profile5.dat")));

        Do("click MessageBox/msgboxok", "wait 0.3");
        // The newest profile, in row 5, is selected. Deleting it removes profile4.dat and selects
        // the first profile, Ann.
        Assert.Equal(At("Profiles/profile5").localPosition.y, At("Profiles/selected").localPosition.y);
        Do("click Profiles/delete", "click MessageBox/msgboxyes", "wait 0.3");
        Assert.False(File.Exists(Path.Combine(dir, "profile4.dat")));
        Assert.Equal("Welcome Ann", Text("Menu/profiles/profile"));
    }

    [Fact]
    public void Scoring_DependsOnTheTimeSinceTheLastFind_GarbageIsWorth5x_AndOnlyListedItemsCount()
    {
        Level(1, "silhouettes");
        Do("tap 960 600");
        string[] plain = Listed().Where(n => !n.StartsWith("zoom_")).ToArray();
        string unlisted = Player.player.items.Skip(7).First().name;
        // The item at index 7 is not listed, so clicking it only echoes the click and gives no
        // bonus.
        Assert.Equal("clicked room/" + unlisted, Do("click room/" + unlisted));
        Assert.Null(At("HOInterface/bonus(Clone)"));
        // With a base of 100, the garbage scores 500 (5 X), a find 3 seconds later scores 150
        // (1.5X), an immediate next find scores 200 (2 X), and a find after 5 seconds scores 100
        // with the multiplier line hidden.
        Do("click room/garbage_1");
        Assert.Equal(("+ 500", "5 X bonus"), Bonus());
        Do("wait 3", "click room/" + plain[0]);
        Assert.Equal(("+ 150", "1.5X bonus"), Bonus());
        Do("click room/" + plain[1]);
        Assert.Equal(("+ 200", "2 X bonus"), Bonus());
        Do("wait 5", "click room/" + plain[2]);
        Assert.Equal(("+ 100", null), Bonus());
        Do("wait 3");
        Assert.Null(At("room/" + unlisted).GetComponent<FoundObject>());
        // The unlisted item never gets a FoundObject, and four finds, the garbage included, take
        // the count from 15 to 11.
        Assert.Equal(11, ItemsLeft());
    }

    static (string, string) Bonus()
    {
        // The newest popup is the last bonus clone among HOInterface's children, and a hidden
        // multiplier line reads as null.
        Transform bonus = At("HOInterface").Cast<Transform>().Last(t => t.name == "bonus(Clone)");
        Transform multiplier = bonus.Find("multiplier");
        return (bonus.Find("text").GetComponent<Text>().text, multiplier.gameObject.activeSelf ? multiplier.GetComponent<Text>().text : null);
    }

    [Fact]
    public void HOInterface_SilhouettesShowSixBesideTheGarbage_ScrambledKeepsEachNamesLetters_MirroredStaysMirroredWhenZoomedAndPanned()
    {
        Level(1, "silhouettes");
        Assert.Equal(6, Listed().Count);
        Assert.True(Shown("HOInterface/panel/recycle/sil_recycle"));
        Reopen(1, "scrambled");
        foreach (string item in Listed())
        {
            string name = LocalizedString.Localize("ho1_" + item);
            // A scrambled label must be an anagram of the capitalised name, so sorting the letters
            // of "Lamp" and of "mpaL" gives the same string.
            Assert.Equal(string.Concat((char.ToUpper(name[0]) + name.Substring(1)).OrderBy(c => c)), string.Concat(Text("HOInterface/panel/" + item).OrderBy(c => c)));
        }
        Reopen(1, "mirrored");
        // Mirrored mode flips the room and every label with an x scale of −1. After the same pinch
        // and pan as the touch test, the room keeps its flip at 1.5 and stops at the same (1440,
        // 270).
        Assert.Equal(-1f, At("room").localScale.x);
        Assert.All(Listed(), item => Assert.Equal(-1f, At("HOInterface/panel/" + item).localScale.x));
        Do("pinch 100 300", "pan 960 540 3000 -2000");
        Assert.Equal((-1.5f, 1.5f), (At("room").localScale.x, At("room").localScale.y));
        Assert.Equal((1440f, 270f), (At("room").position.x, At("room").position.y));
    }

    static void Reopen(int slot, string mode)
    {
        // Leaves the room through pause, map and confirm, then opens the slot again in the given
        // mode.
        Do("click HOInterface/panel/pause", "click Pause/map", "click MessageBox/msgboxyes", "wait 1.5",
            "click Map/list/viewport/content/slot(Clone)[" + slot + "]/play", "wait 0.3", "click SelectGameMode/" + mode,
            "click SelectGameMode/msgboxok", "wait 2");
    }

    [Fact]
    public void Word_AReversedDragAndDragsFromOffTheEndLettersCentresFindWords_ADragOffItFindsNone()
    {
        Level(4);
        string item = Listed()[0];
        string word = Text("HOInterface/panel/" + item).ToUpper();
        var (first, last) = WordGrid.Places(word)[0];
        // cell is the step from one letter to the next, so a 5-letter word from (0, 0) to (200, 0)
        // gives (50, 0).
        Vector3 cell = (last.position - first.position) / (word.Length - 1);
        Transform beyond = WordGrid.Letters().FirstOrDefault(t => (t.position - last.position - cell).magnitude < 1);
        // This drag takes in one letter beyond the word, running back to the word's start. The
        // word stays listed, and only the exact reversed drag of Find removes it.
        if (beyond != null)
            WordGrid.Drag(beyond, first);
        else
            WordGrid.Drag(last, WordGrid.Letters().First(t => (t.position - first.position + cell).magnitude < 1));
        Assert.Contains(item, Listed());
        Assert.True(WordGrid.Find(item, reversed: true));

        foreach (string other in Listed())
        {
            var (start, end) = WordGrid.Places(Text("HOInterface/panel/" + other).ToUpper())[0];
            // Each drag starts and ends 12 units outside the centres of the first and last letters
            // and still finds the word. The invariant culture keeps a dot as the decimal mark in
            // the command.
            Vector3 step = (end.position - start.position).normalized * 12;
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}",
                start.position.x - step.x, start.position.y - step.y, end.position.x + step.x, end.position.y + step.y), "wait 0.1");
            Assert.DoesNotContain(other, Listed());
        }
    }

    [Fact]
    public void Hint_InTheWordSearchFlashesAWordGreenFor3Seconds()
    {
        Level(4);
        Do("click HOInterface/panel/hint", "wait 0.1");
        // Green letters are those whose red channel is 0, and 3 to 7 of them fit one word. No
        // marker is placed, and after 3 seconds every letter is back to red 1.
        var green = WordGrid.Letters().Where(t => t.GetComponent<Text>().color.r == 0).ToList();
        Assert.InRange(green.Count, 3, 7);
        Assert.DoesNotContain(At("HOInterface").Cast<Transform>(), t => t.name == "hint(Clone)");
        Assert.Equal(0f, At("HOInterface/panel/hint/hintreload").localScale.x, 2);
        Do("wait 3");
        Assert.All(green, t => Assert.Equal(1f, t.GetComponent<Text>().color.r));
    }

    [Fact]
    public void Map_PadlocksOpenByGroupsOfFourStars()
    {
        ToMap();
        // Slot 4 is open with 3 or 4 stars, but slot 5 opens only from 4. Saving and going through
        // the menu lets the map read the new count.
        foreach (int stars in new[] { 3, 4 })
        {
            Player.player.stars = stars;
            Player.player.Save();
            Do("click Map/close", "wait 1.5", "click Menu/play", "wait 1.5");
            Assert.False(Shown("Map/list/viewport/content/slot(Clone)[4]/lock"));
            Assert.Equal(stars < 4, Shown("Map/list/viewport/content/slot(Clone)[5]/lock"));
        }
    }
}
