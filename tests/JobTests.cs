/*
 * Drives the game through text commands, one test per feature, each starting from a fresh boot in
 * the data folder that Play sets up. A test either boots the game itself or goes through Play's
 * Start, ToMap or Level helpers. It then alternates Do commands (wait, click, type, set, tap,
 * pinch, pan, drag, focus, look, quit) with checks on objects found by path, on the active scene,
 * on the shared Player.player state and on files in dir. The waits matter, because many checks
 * hold only after the seconds that a fade, scene load or timer needs. A few tests boot a second
 * time in the same folder to check what was saved.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of JOBS.md, played through the example's scenes and commands.</summary>
public class JobTests : Play
{
    [Fact]
    public void Job01_Splash_ShowsBothImagesThenTheMenuFromBlack_AndIsSkippedOnTheNextVisit()
    {
        Game.Boot();
        // Half a second in, the splash shows a 16-pixel-wide image whose red channel lies between
        // 0.3 and 0.6, so its colour is still changing. At 3.5 seconds an image is still shown. By
        // 6.5 seconds the splash is gone and the fader is still at least half opaque.
        Do("wait 0.5");
        Image splash = At("Splash").GetComponent<Image>();
        Assert.Equal(16, splash.sprite.textureRect.width);
        Assert.InRange(splash.color.r, 0.3f, 0.6f);
        Do("wait 3");
        Assert.True(splash.sprite && Shown("Splash"));
        Do("wait 3");
        Assert.False(Shown("Splash"));
        Assert.InRange(At("Fader").GetComponent<CanvasGroup>().alpha, 0.5f, 1f);

        // ToMap boots again in the same folder, which now holds a profile, and returning from the
        // map to the menu must not show the splash again.
        ToMap();
        Do("click Map/close", "wait 1.2");
        Assert.Equal("menu", Scene());
        Assert.False(Shown("Splash"));
    }

    [Fact]
    public void Job02_FirstStart_RefusesABlankNameThenMakesProfileZero()
    {
        Game.Boot();
        // Eight seconds is enough to get past the splash to the name prompt, and pressing OK while
        // the field is still empty leaves the prompt open.
        Do("wait 8", "click NewGame/msgboxok", "wait 0.5");
        Assert.True(Shown("NewGame/InputField"));
        Do("type NewGame/InputField Ann", "click NewGame/msgboxok", "wait 0.5");
        Assert.False(Shown("NewGame"));
        Assert.Equal("Welcome Ann", Text("Menu/profiles/profile"));
        // Profile files are numbered from zero, so the first profile is profile0.dat.
        Assert.True(File.Exists(Path.Combine(dir, "profile0.dat")));
    }

    [Fact]
    public void Job03_Play_ChoosesTheModeThenTheIntro_ThenTheMapOnceSeen()
    {
        Start("C H E A T S");
        Do("click Menu/play");
        Assert.True(Shown("Difficulty/hard"));
        Do("click Difficulty/hard", "click Difficulty/close", "wait 1.5");
        Assert.Equal("intro", Scene());
        // Reading profile 0 back from disk into the shared player shows what was saved: choosing
        // hard stored mode 3, and this profile holds 100 stars.
        Player.player.Defaults();
        Player.player.id = 0;
        Player.player.Load();
        Assert.Equal((3, 100), (Player.player.mode, Player.player.stars));

        Do("click note/ok", "click IntroButton", "wait 1.5", "click HOInterface/panel/pause", "click Pause/map",
            "click MessageBox/msgboxyes", "wait 1.5", "click Map/close", "wait 1.5");
        // The test runs through the intro, the first room and the map back to the menu without
        // touching any option, so settings.dat holds the values a new game saves: music 0.4 and
        // fullscreen on.
        SettingsData saved;
        using (FileStream f = File.OpenRead(Path.Combine(dir, "settings.dat")))
            saved = (SettingsData)new BinaryFormatter().Deserialize(f);
        Assert.Equal((0.4f, true), (saved.music, saved.fullscreen));
        // The intro has now been seen, so Play goes straight to the map, whose top counter shows
        // the profile's 100 stars.
        Do("click Menu/play", "wait 1.5");
        Assert.Equal("map", Scene());
        Assert.Equal("100", Text("Map/top/count"));
    }

    [Fact]
    public void Job04_Quit_AsksThenQuitsAndWritesTheSettings()
    {
        Start();
        Do("click Menu/quit");
        Assert.Equal("Do you really want to quit?", Text("MessageBox/text"));
        Do("click MessageBox/msgboxno", "wait 0.5");
        Assert.False(PlayerLoop.hasQuit || Shown("MessageBox"));
        // Deleting the file first means that finding it afterwards proves quitting wrote it, not
        // some earlier step.
        File.Delete(Path.Combine(dir, "settings.dat"));
        Do("click Menu/quit", "click MessageBox/msgboxyes");
        Assert.True(PlayerLoop.hasQuit);
        Assert.True(File.Exists(Path.Combine(dir, "settings.dat")));
    }

    [Fact]
    public void Job05_Options_VolumesScreenAndCursorAreAppliedAndKept()
    {
        Start();
        AudioSource track = At("MusicManager/menu").GetComponent<AudioSource>();
        // A music volume of 0 stops the menu track instead of playing it silently, and raising the
        // volume to 0.7 starts it again at that level.
        Do("click Menu/options", "set Options/musicvolume 0", "wait 0.1");
        Assert.False(track.isPlaying);
        Do("set Options/musicvolume 0.7", "wait 0.1");
        Assert.True(track.isPlaying);
        Assert.Equal(0.7f, track.volume, 3);
        // Fullscreen starts on, so one click turns it off and look reports windowed.
        Do("click Options/fullscreen", "click Options/customcursor", "click Options/close");
        Assert.StartsWith("scene menu, screen 1366x768 windowed, cursor custom", Do("look"));

        // Quitting writes the settings. The second boot in the same folder must then restore the
        // volume, the windowed screen and the custom cursor, both in look and in the option
        // controls.
        Do("quit");
        Game.Boot();
        Do("wait 7", "click Menu/options", "wait 0.3");
        Assert.StartsWith("scene menu, screen 1366x768 windowed, cursor custom", Do("look"));
        Assert.Equal(0.7f, At("Options/musicvolume").GetComponent<Slider>().value, 3);
        Assert.False(At("Options/fullscreen").GetComponent<Toggle>().isOn);
        Assert.True(At("Options/customcursor").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void Job06_Profiles_ListsMakesSelectsAndDeletes()
    {
        Start("Ann");
        // Profiles/new reuses the NewGame prompt, here confirmed with msgboxyes, and the new
        // profile becomes the selected one.
        Do("click Menu/profiles", "wait 0.3", "click Profiles/new", "type NewGame/InputField Bob", "click NewGame/msgboxyes", "wait 0.5");
        Assert.Equal("Welcome Bob", Text("Menu/profiles/profile"));
        Do("click Menu/profiles", "wait 0.3");
        // List rows count from 1, so Bob, the second profile, is player2 with 0 stars.
        Assert.Equal(("Ann", "Bob", "0"), (Text("Profiles/player1"), Text("Profiles/player2"), Text("Profiles/stars2")));
        Do("click Profiles/profile1", "click Profiles/select", "wait 0.5");
        Assert.Equal("Welcome Ann", Text("Menu/profiles/profile"));
        Do("click Menu/profiles", "wait 0.3", "click Profiles/profile2", "click Profiles/delete");
        Assert.Equal("Delete the selected profile?", Text("MessageBox/text"));
        Do("click MessageBox/msgboxyes", "wait 0.3");
        // Bob is row 2 in the list but profile1.dat on disk, because files count from zero.
        // Deleting him removes that file and the second row.
        Assert.False(File.Exists(Path.Combine(dir, "profile1.dat")));
        Assert.False(Shown("Profiles/player2"));
    }

    [Fact]
    public void Job07_Languages_LanguageTxtSwitchesEveryText()
    {
        // language.txt lives in the shared streaming assets folder, not in dir. It is therefore
        // written before the boot and removed in finally, so that later tests do not start in
        // French.
        string file = Path.Combine(Application.streamingAssetsPath, "language.txt");
        File.WriteAllText(file, "fr");
        try
        {
            Start();
            Assert.Equal(("Jouer", "Bienvenue Ann"), (Text("Menu/play"), Text("Menu/profiles/profile")));
            Do("click Menu/quit");
            Assert.Equal("Voulez-vous vraiment quitter ?", Text("MessageBox/text"));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void Job08_Intro_TheNotePausesUntilOkThenTheButtonOpensTheFirstRoom()
    {
        Start();
        Do("click Menu/play", "click Difficulty/close", "wait 1.5");
        // The note both shows itself and sets the player's pause flag. OK clears both and records
        // intro1 in the player's settings.
        Assert.True(Shown("note/text") && Player.player.pause);
        Do("click note/ok", "wait 0.1");
        Assert.False(Shown("note") || Player.player.pause);
        Assert.Contains("intro1", Player.player.settings);
        Do("click IntroButton", "wait 1.5");
        Assert.Equal("ho1", Scene());
    }

    [Fact]
    public void Job09_Map_SlotsPadlocksStepsDescriptionsAndModes()
    {
        ToMap();
        // Slots with the same name are told apart by a bracketed index counted from 1, in list
        // order.
        string slots = "Map/list/viewport/content/slot(Clone)";
        Assert.Equal(new[] { "The Attic", "The Library", "The Harbour", "Word Search", "The Puzzle Box" },
            Enumerable.Range(1, 5).Select(i => Text(slots + "[" + i + "]/name")));
        Assert.Equal("The Castle Hall", Text("Map/list_top/viewport/content/slot(Clone)/name"));
        Assert.Equal(("0", "0"), (Text("Map/top/count"), Text("Map/score/count")));
        // With no stars yet, the fifth slot is locked, so its play button shows a message instead
        // of opening.
        Do("click " + slots + "[5]/play", "wait 0.3");
        Assert.Equal("You need more stars to open this location.", Text("MessageBox/text"));
        // The first slot sits at x 960 and the second 450 to its right in local space. One press
        // of right scrolls the list until the second slot is within 31 of 960.
        Assert.Equal((960f, 450f), (At(slots + "[1]").position.x, At(slots + "[2]").localPosition.x));
        Do("click MessageBox/msgboxok", "click Map/right", "wait 0.5");
        Assert.InRange(At(slots + "[2]").position.x, 929f, 960f);
        Assert.True(Shown("Map/left"));
        Do("click " + slots + "[2]/selection");
        Assert.Equal("Shelves full of secrets.", Text("Map/about/text"));

        Do("click " + slots + "[1]/play", "wait 0.3");
        Assert.Equal("Find the items by their names.", Text("SelectGameMode/desc"));
        Do("click SelectGameMode/silhouettes");
        Assert.Equal("Find the items by their silhouettes.", Text("SelectGameMode/desc"));
        Do("click SelectGameMode/msgboxok", "wait 1.5");
        // Choosing silhouettes stores playmode 1, and starting a room swaps the menu track for one
        // of three room tracks.
        Assert.Equal(("ho1", 1), (Scene(), Player.player.playmode));
        Assert.Contains(new[] { "track1", "track2", "track3" }, t => At("MusicManager/" + t).GetComponent<AudioSource>().isPlaying);
        Assert.False(At("MusicManager/menu").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Job10_HiddenObjectLevel_AListedItemIsFoundAndScored()
    {
        Level(1);
        // A room starts with 15 items to find, 6 of which appear on the HUD list.
        Assert.Equal(15, ItemsLeft());
        var listed = Listed();
        Assert.Equal(6, listed.Count);
        string item = listed[0];
        // Each label capitalises the first letter of the item's object name, so an object named
        // lamp is shown as Lamp.
        Assert.Equal(char.ToUpper(item[0]) + item.Substring(1), Text("HOInterface/panel/" + item));
        // The click plays the found sound and scales the item past 1.2. After 3 seconds the item
        // is hidden, off the list and counted, and this first find is worth 200.
        Do("click room/" + item, "wait 0.2");
        Assert.True(At("AudioManager/found").GetComponent<AudioSource>().isPlaying);
        Assert.True(At("room/" + item).localScale.x > 1.2f);
        Do("wait 3");
        Assert.Equal(14, ItemsLeft());
        Assert.False(Shown("room/" + item));
        Assert.DoesNotContain(item, Listed());
        Assert.Equal("Score: 200", Text("HOInterface/score/text"));
    }

    [Fact]
    public void Job11_MissedClick_ShowsTheWrongMarkerWhichFades()
    {
        Level(1);
        // The tap hits no item, so a wrong marker appears at (960, 600), still mostly opaque. One
        // second later it has been removed.
        Do("tap 960 600", "wait 0.3");
        Transform wrong = At("HOInterface/wrong(Clone)");
        Assert.Equal((960f, 600f), (wrong.position.x, wrong.position.y));
        Assert.True(wrong.GetComponent<CanvasGroup>().alpha > 0.5f);
        Do("wait 1");
        Assert.Null(At("HOInterface/wrong(Clone)"));
    }

    [Fact]
    public void Job12_ZoomAreas_OpenWithTheirItemsAndCountOnlyTheirOwn()
    {
        Level(1, "silhouettes");
        // The first tap dismisses the mode's first-time tooltip, as Job19 checks, before any item
        // is clicked.
        Do("tap 960 600");
        string zoomItem = Listed().First(n => n.StartsWith("zoom_1_"));
        string roomItem = Listed().First(n => !n.StartsWith("zoom_"));
        Assert.False(Shown(ItemPath(zoomItem)));
        // Clicking the second zoom_1_bg opens the first one together with its listed item, and
        // hides zoom_2_bg[2].
        Do("click room/zoom_1_bg[2]");
        Assert.True(Shown("room/zoom_1_bg[1]") && Shown(ItemPath(zoomItem)));
        Assert.False(Shown("room/zoom_2_bg[2]"));
        // While the area is open, only its own items count: the room item click is ignored, so 14
        // items are left and the room item stays listed.
        Do("click room/" + roomItem, "click " + ItemPath(zoomItem), "wait 1.5");
        Assert.Equal(14, ItemsLeft());
        Assert.Contains(roomItem, Listed());
        // Closing hides both zoom_1_bg objects and brings back zoom_2_bg[2].
        Do("click room/zoom_1_bg[1]/close");
        Assert.False(Shown("room/zoom_1_bg[1]") || Shown("room/zoom_1_bg[2]"));
        Assert.True(Shown("room/zoom_2_bg[2]"));
    }

    [Fact]
    public void Job13_Hint_MarksAListedItemAndRefillsInAMinute()
    {
        Level(1);
        Do("click HOInterface/panel/hint");
        Transform marker = At("room/hint(Clone)");
        // The hint marker stands at exactly the world x and y of one listed item.
        Assert.Contains(Listed(), n => At("room/" + n).position.x == marker.position.x && At("room/" + n).position.y == marker.position.y);
        // The refill bar starts at width 0 and the button stays disabled until 61 seconds have
        // passed, one more than a minute.
        Assert.Equal(0f, At("HOInterface/panel/hint/hintreload").localScale.x, 2);
        Assert.False(At("HOInterface/panel/hint").GetComponent<Button>().interactable);
        Do("wait 61");
        Assert.True(At("HOInterface/panel/hint").GetComponent<Button>().interactable);
    }

    [Fact]
    public void Job14_Magnifier_ShowsTheRoomAt1Point5UntilARightClickOrPause()
    {
        Level(1);
        Do("click HOInterface/panel/zoombutton", "wait 0.1");
        // The magnifier shows a copy of the room at scale 1.5. A right tap closes it, and so does
        // pausing while it is open.
        Assert.Equal(1.5f, At("HOInterface/zoom/mask/room(Clone)").localScale.x, 3);
        Do("tap 900 500 right");
        Assert.False(Shown("HOInterface/zoom"));
        Do("click HOInterface/panel/zoombutton", "click HOInterface/panel/pause", "wait 0.1");
        Assert.False(Shown("HOInterface/zoom"));
    }

    [Fact]
    public void Job15_Touch_PinchZoomsBetween1And1Point5AndPanStaysOnScreen()
    {
        Level(1);
        // Pinching from 100 to 300 zooms in only as far as 1.5, the upper bound, and the reverse
        // pinch returns to 1, the lower bound.
        Do("pinch 100 300");
        Assert.Equal(1.5f, At("room").localScale.x, 3);
        // The pan of 3000 by −2000 stops at (1440, 270), which is 480 and 270 away from the centre
        // (960, 540). Back at scale 1, the room returns to the centre.
        Do("pan 960 540 3000 -2000");
        Assert.Equal((1440f, 270f), (At("room").position.x, At("room").position.y));
        Do("pinch 300 100");
        Assert.Equal(1f, At("room").localScale.x, 3);
        Assert.Equal((960f, 540f), (At("room").position.x, At("room").position.y));
    }

    [Fact]
    public void Job16_Timer_HardModeCountsDownFrom180_FlashesAndOffersARetryOnce()
    {
        Level(1, difficulty: "hard");
        // Hard mode counts down from 180 seconds, so two seconds into the room the clock reads
        // 02:5x. After 165 more seconds about 13 remain, and four samples taken a quarter-second
        // apart must catch the green channel at both 1 and 0.5.
        Assert.StartsWith("02:5", Text("HOInterface/time/text"));
        Do("wait 165");
        var colours = Enumerable.Range(0, 4).Select(i => { Do("wait 0.25"); return At("HOInterface/time/text").GetComponent<Text>().color.g; }).ToList();
        Assert.Contains(1f, colours);
        Assert.Contains(0.5f, colours);
        // Another 14 seconds runs the clock past zero. The message then fades in fully within a
        // second, and yes reloads ho1 with a fresh clock.
        Do("wait 14");
        Assert.Equal("Time is up! Try again?", Text("MessageBox/text"));
        Do("wait 1");
        Assert.Equal(1f, At("MessageBox").GetComponent<CanvasGroup>().alpha, 3);
        Do("click MessageBox/msgboxyes", "wait 1.5");
        Assert.Equal("ho1", Scene());
        Assert.StartsWith("02:5", Text("HOInterface/time/text"));
    }

    [Fact]
    public void Job17_Pause_StopsTimeAndOffersOptionsDifficultyAndTheMap()
    {
        Level(1, difficulty: "timed");
        Do("click HOInterface/panel/pause", "wait 0.6");
        string time = Text("HOInterface/time/text");
        Do("wait 2");
        Assert.Equal(time, Text("HOInterface/time/text"));
        // After 0.6 seconds the HUD panel sits at y −80.5, and the clock stays frozen while the
        // game is paused.
        Assert.Equal(-80.5f, At("HOInterface/panel").position.y, 1);
        Do("click Pause/options", "wait 0.3");
        Assert.True(Shown("Options/musicvolume"));
        Do("click Options/close", "click Pause/difficulty", "wait 0.3", "click Difficulty/hard", "click Difficulty/close",
            "click Pause/continue", "wait 1");
        Assert.StartsWith("02:", Text("HOInterface/time/text"));
        Do("click HOInterface/panel/pause", "click Pause/map");
        Assert.Equal("Leave this level and return to the map?", Text("MessageBox/text"));
        Do("click MessageBox/msgboxyes", "wait 1.5");
        Assert.Equal("map", Scene());
    }

    [Fact]
    public void Job18_Win_TheLastItemOpensTheWindowAndContinueRecordsAStar()
    {
        Level(1);
        // The loop runs at most 30 rounds and stops as soon as the win window opens. Each round
        // picks up the garbage while the recycle slot shows, clicks every listed item, then waits
        // 1.2 seconds for found items to leave the list.
        for (int i = 0; i < 30 && !Shown("Win"); i++)
        {
            if (Shown("HOInterface/panel/recycle"))
                Do("click room/garbage_1");
            foreach (string item in Listed())
                Do("click room/" + item);
            Do("wait 1.2");
        }
        // Three seconds later the star has reached full scale and the window shows the player's
        // score.
        Do("wait 3");
        string score = Player.player.gamescore.ToString();
        Assert.Equal(score, Text("Win/score"));
        Assert.Equal(1f, At("Win/star").localScale.x);
        Do("click Win/continue", "wait 1.5");
        Assert.Equal("map", Scene());
        Assert.Equal(("1", score), (Text("Map/top/count"), Text("Map/score/count")));
        // Loading from disk proves that continue saved a count of 1 for ho1, matching the one star
        // now on the map.
        Player.player.Load();
        Assert.Equal(1, Player.player.levels.Find(l => l.id == "ho1").count);
    }

    [Fact]
    public void Job19_FirstTimeTooltips_ShowOncePerMode()
    {
        Start();
        Do("click Menu/play", "click Difficulty/close", "wait 1.5", "click note/ok", "click IntroButton", "wait 2");
        string tooltip = "HOInterface/panel/tooltip/text";
        // The first visit in items mode shows the tooltip, and a tap hides it. Reopening the same
        // room in the same mode shows no tooltip, while silhouettes mode shows its own first-time
        // text.
        Assert.StartsWith("Find the items listed below", Text(tooltip));
        Do("tap 960 600");
        Assert.False(Shown(tooltip));
        Do("click HOInterface/panel/pause", "click Pause/map", "click MessageBox/msgboxyes", "wait 1.5",
            "click Map/list/viewport/content/slot(Clone)[1]/play", "wait 0.3", "click SelectGameMode/msgboxok", "wait 2");
        Assert.False(Shown(tooltip));
        Do("click HOInterface/panel/pause", "click Pause/map", "click MessageBox/msgboxyes", "wait 1.5",
            "click Map/list/viewport/content/slot(Clone)[1]/play", "wait 0.3", "click SelectGameMode/silhouettes",
            "click SelectGameMode/msgboxok", "wait 2");
        Assert.Equal("Find the items whose silhouettes are shown below.", Text(tooltip));
    }

    [Fact]
    public void Job20_WordSearch_DraggingOverEachWordFindsItThenWins()
    {
        Level(4);
        // Room 4 is a word search with 64 letters (8 by 8) and 6 listed words. WordGrid.Find drags
        // forward over each word, and finding all six wins with a score of 600.
        Assert.Equal(64, WordGrid.Letters().Count);
        Assert.Equal(6, Listed().Count);
        foreach (string word in Listed())
            Assert.True(WordGrid.Find(word, reversed: false));
        Do("wait 3");
        Assert.True(Shown("Win"));
        Assert.Equal("600", Text("Win/score"));

        // Difficulty 8: a 16 by 15 grid, where a word of 15 letters fills a column either way.
        foreach (string key in LocalizationLoader.localization.dictionary[0].Keys.Where(k => k.StartsWith("puzzle_5_word_")).ToList())
            LocalizationLoader.localization.dictionary[0][key] = "congratulations";
        // The level is set before the scene loads so that the grid is built for difficulty 8 and
        // the replaced words. LoadScene only records the scene, and the wait lets the loop load
        // it.
        Player.player.NewLevel("puzzle_5", 8);
        UnityEngine.SceneManagement.SceneManager.LoadScene("puzzle_5");
        Do("wait 1");
        Assert.Equal(240, WordGrid.Letters().Count);
    }

    [Fact]
    public void Job21_PuzzleHud_TimeScoreTooltipHintAndPause()
    {
        ToMap();
        // Four stars open the fifth slot. The player is saved first so the stars survive the trip
        // through the menu back to the map.
        Player.player.stars = 4;
        Player.player.Save();
        Do("click Map/close", "wait 1.5", "click Menu/play", "wait 1.5",
            "click Map/list/viewport/content/slot(Clone)[5]/play", "wait 0.3", "click SelectGameMode/msgboxok", "wait 2");
        Assert.Equal("puzzle_3", Scene());
        Assert.Equal("Open the puzzle box.", Text("PuzzleInterface/panel/tooltip/text"));
        Assert.Equal("Score: 0", Text("PuzzleInterface/score/text"));
        string time = Text("PuzzleInterface/time/text");
        Do("click PuzzleInterface/panel/hint", "wait 2");
        Assert.False(Shown("PuzzleInterface/panel/tooltip"));
        // The puzzle clock counts up. In a fixed mm:ss format a later time also compares greater
        // as text, as 00:03 does against 00:01.
        Assert.True(string.CompareOrdinal(Text("PuzzleInterface/time/text"), time) > 0);
        // Two seconds after the hint, the refill bar has grown to at most 0.05 of its full width.
        Assert.InRange(At("PuzzleInterface/panel/hint/hintreload").localScale.x, 0f, 0.05f);
        Do("click PuzzleInterface/panel/pause", "wait 0.6");
        Assert.True(Shown("Pause/continue"));
        Assert.Equal(-80.5f, At("PuzzleInterface/panel").position.y, 1);
    }

    [Fact]
    public void Job22_MusicAndSound_FollowTheVolumesAndTheFocus()
    {
        Start();
        AudioSource track = At("MusicManager/menu").GetComponent<AudioSource>();
        Assert.True(track.isPlaying);
        // The menu track plays at the starting music volume of 0.4 and stops while the window is
        // out of focus.
        Assert.Equal(0.4f, track.volume, 3);
        Do("focus off");
        Assert.False(track.isPlaying);
        Do("focus on");
        Assert.True(track.isPlaying);
        // Closing options plays the button sound at the new sound volume of 0.5. After a sound
        // volume of 0 is saved and the game reboots, the next click plays nothing.
        Do("click Menu/options", "set Options/soundvolume 0.5", "click Options/close");
        AudioSource btn = At("AudioManager/btn").GetComponent<AudioSource>();
        Assert.True(btn.isPlaying);
        Assert.Equal(0.5f, btn.volume, 3);
        Do("wait 0.5", "click Menu/options", "set Options/soundvolume 0", "click Options/close", "quit");

        Game.Boot();
        Do("wait 7", "click Menu/play");
        Assert.False(At("AudioManager/btn").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Job23_Decoration_CloudsLoopSeamlesslyCloudsDriftAndTheLogoPulses()
    {
        Game.Boot();
        Do("wait 1");
        Transform clouds = At("Clouds"), copy = At("Clouds/Clouds(Clone)"), cloud = At("Cloud"), logo = At("logo");
        float start = clouds.position.x, scale = logo.localScale.x;
        // A copy of the cloud layer sits 1920 to the left of the original. After 70 seconds the
        // pair has moved, but the gap is still 1920.
        Assert.Equal(start - 1920, copy.position.x, 1);
        Assert.Equal((8, 4), ((int)logo.GetComponent<Image>().sprite.textureRect.width, (int)logo.GetComponent<Image>().sprite.textureRect.height));
        float high = cloud.position.y;
        bool wrapped = false;
        // Each second the cloud's y is compared with the previous one, and any drop marks that the
        // cloud has started over lower down.
        for (int i = 0; i < 70; i++)
        {
            Do("wait 1");
            wrapped |= cloud.position.y < high;
            high = cloud.position.y;
        }
        Assert.True(wrapped);
        Assert.InRange(clouds.position.x, start - 1920 * 0.02f * 2, start + 1920 * 0.5f);
        Assert.Equal(clouds.position.x - 1920, copy.position.x, 1);
        Assert.NotEqual(scale, logo.localScale.x);
    }

    [Fact]
    public void Job25_LibraryPieces_MultiKeyDictionarySnapAndScreenSpace()
    {
        // ContainsKey adds nothing, but the indexer creates an inner dictionary for any new outer
        // key. After touching "a" and "b", Count is therefore 2 even though "b" is empty.
        var d = new MultiKeyDictionary<string, int, string>();
        Assert.False(d.ContainsKey("a", 1));
        Assert.Empty(d);
        d["a"][1] = "x";
        Assert.True(d.ContainsKey("a", 1) && !d.ContainsKey("a", 2));
        Assert.Empty(d["b"]);
        Assert.Equal(2, d.Count);

        UIElement ui = new GameObject("ui").AddComponent<UIElement>();
        var panel = new GameObject("panel");
        var viewport = new GameObject("viewport");
        var content = new GameObject("content");
        viewport.transform.SetParent(panel.transform);
        content.transform.SetParent(viewport.transform);
        content.transform.position = new Vector3(0, 130);
        // Snap looks at panel/viewport/content. With content at y 130 and a step of 50 it returns
        // 3 (130 / 50 = 2.6), and with x at −130 and the horizontal flag it returns −3.
        Assert.Equal(3, ui.Snap(panel, 50));
        content.transform.position = new Vector3(-130, 0);
        Assert.Equal(-3, ui.Snap(panel, 50, true));

        var rect = (RectTransform)new GameObject("r").transform;
        rect.sizeDelta = new Vector2(100, 50);
        rect.position = new Vector3(400, 300);
        Rect screen = UIElement.RectTransformToScreenSpace(rect);
        // A 100 by 50 rect at (400, 300) gives x 350 = 400 − 50 and y 755 = 1080 − 300 − 25.
        Assert.Equal((350f, 755f, 100f, 50f), (screen.x, screen.y, screen.width, screen.height));

        Input.SetMouse(Vector3.zero, false, false);
        // CanSnap is true while the second flag passed to SetMouse is false, and false once that
        // flag is set.
        Assert.True(ui.CanSnap());
        Input.SetMouse(Vector3.zero, true, false);
        Assert.False(ui.CanSnap());
    }
}
