// The host's part: builds each scene the game's scripts load, as the Unity editor's scene file would hold it
// (objects, components, Inspector fields), with blank placeholder art.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code. Register ties scene names to builders, and each builder
/// creates root objects through Make and the helpers at the end of this class. A scene's script is
/// added after the children it sits over. Coordinates are on a 1920 by 1080 layout with (0, 0) at
/// its centre.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Sixteen item names, each made into an image under the room, in two rows of eight.
    /// </summary>
    static readonly string[] Items = { "apple", "book", "candle", "clock", "cup", "feather", "hat", "key", "lamp", "mask", "pipe", "ring", "shell", "shoe", "sword", "vase" };
    /// <summary>
    /// Items that get a "_shadow" copy. Each must already be under the room when the shadow loop
    /// runs, or r.Find gives null. "zoom_1_coin" is made just before that loop.
    /// </summary>
    static readonly string[] Shadowed = { "apple", "book", "hat", "zoom_1_coin" };

    public static void Register()
    {
        // Each name maps to its builder, and the four hidden-object levels share one builder. The
        // map's level list uses these same names.
        PlayerLoop.RegisterScene("menu", Menu);
        PlayerLoop.RegisterScene("intro", Intro);
        PlayerLoop.RegisterScene("map", Map);
        foreach (string level in new[] { "ho1", "ho2", "ho3", "ho4" })
            PlayerLoop.RegisterScene(level, HiddenObjects);
        PlayerLoop.RegisterScene("puzzle_5", WordSearch);
        PlayerLoop.RegisterScene("puzzle_3", Puzzle);
    }

    static void Menu()
    {
        // Managers and the settings object come first. As in every builder here, each script is
        // added after the children it sits over.
        Add<Player>(Make("Player"));
        Add<Settings>(Make("Settings")).cursor = new Texture2D(32, 32);
        GameObject audio = Make("AudioManager");
        // One child with an AudioSource per sound, named after it.
        foreach (string sfx in new[] { "btn", "found", "hint", "bonus", "win" })
            Add<AudioSource>(Make(sfx, audio.transform));
        Add<AudioManager>(audio);
        GameObject music = Make("MusicManager");
        foreach (string track in new[] { "menu", "track1", "track2", "track3" })
            Add<AudioSource>(Make(track, music.transform));
        Add<MusicManager>(music);
        // The text is read from a Resources folder beside the program. File.ReadAllText throws
        // when the file is missing, so the menu cannot be built without it.
        string lang = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "localization.txt"));
        Add<LocalizationLoader>(Make("LocalizationLoader")).lang = new TextAsset(lang);

        GameObject clouds = Image(null, "Clouds", 0, 380, 1920, 300).gameObject;
        Add<Clouds>(clouds);
        Add<Cloud>(Image(null, "Cloud", -600, 250, 200, 100).gameObject);
        Image logo = Image(null, "logo", 0, 300, 600, 200);
        // The placeholder sprite that Image gave is removed, so the logo has no sprite. The
        // splash, the previews and the silhouettes below do the same.
        logo.sprite = null;
        Add<LogoAnimatior>(logo.gameObject);

        GameObject menu = Make("Menu");
        Button(menu.transform, "play", 0, 100, "play");
        Button(menu.transform, "options", 0, 0, "options");
        // The profile label is nested under the profiles button, empty and not localized, for a
        // script to fill.
        Label(Button(menu.transform, "profiles", 0, -100, "profiles").transform, "profile", 0, -40, "", false);
        Button(menu.transform, "quit", 0, -200, "quit");
        Add<Menu>(menu);

        Options();
        GameObject profiles = Window("Profiles");
        Label(profiles.transform, "title", 0, 260, "profiles");
        Image(profiles.transform, "selected", -300, 150, 40, 40);
        for (int i = 1; i <= 5; i++)
        {
            // Rows sit at y 150, 90, 30, -30 and -90. Each row's button has no label, and its
            // three texts start empty.
            float y = 210 - 60 * i;
            Button(profiles.transform, "profile" + i, -200, y, null);
            Label(profiles.transform, "player" + i, -100, y, "", false);
            Label(profiles.transform, "time" + i, 100, y, "", false);
            Label(profiles.transform, "stars" + i, 200, y, "", false);
        }
        Button(profiles.transform, "select", -200, -200, "select");
        Button(profiles.transform, "new", 0, -200, "new");
        Button(profiles.transform, "delete", 200, -200, "delete");
        Add<Profiles>(profiles);

        GameObject newGame = Window("NewGame");
        Label(newGame.transform, "text", 0, 100, "newprofile");
        // A bare input field, which the "type" command can write into.
        Add<InputField>(Make("InputField", newGame.transform));
        DialogButtons(newGame.transform);
        Add<NewGame>(newGame);
        Difficulty();
        MessageBox();
        Image splash = Image(null, "Splash", 0, 0, 1920, 1080);
        splash.sprite = null;
        Add<Splash>(splash.gameObject);
        Fader();
    }

    static void Intro()
    {
        GameObject note = Image(null, "note", 0, 0, 800, 400).gameObject;
        Label(note.transform, "text", 0, 50, "intro1");
        // The ok button is handed to the note's script through its field.
        Add<IntroButton1>(note).ok = Button(note.transform, "ok", 0, -120, "ok");
        Add<IntroButton>(Button(null, "IntroButton", 0, -400, "continue").gameObject);
        Fader();
    }

    static void Map()
    {
        GameObject map = Make("Map");
        Transform m = map.transform;
        GameObject slot = Make("slot", m, 0, 100);
        // A 450 by 400 slot holding the preview, play button, selection frame, lock and name.
        slot.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 400);
        Image(slot.transform, "preview", 0, 40, 320, 180).sprite = null;
        Button(slot.transform, "play", 0, -110, "play");
        // An unlabelled button that also gets an image.
        Add<Image>(Button(slot.transform, "selection", 0, 0, null).gameObject);
        Image(slot.transform, "lock", 0, 40, 64, 64);
        Label(slot.transform, "name", 0, 150, "", false);
        Image(m, "star", -800, 450, 64, 64);
        foreach (string list in new[] { "list", "list_top" })
            Add<HorizontalLayoutGroup>(Make("content", Make("viewport", Make(list, m, 0, list == "list" ? 100 : -300).transform).transform));
        // The inner call makes the heading, and the outer call makes its empty "count" text 80 to
        // its right.
        Label(Label(m, "top", -800, 450, "stars").transform, "count", 80, 0, "", false);
        Label(Label(m, "score", -500, 450, "points").transform, "count", 100, 0, "", false);
        Label(Make("about", m, 0, -150).transform, "text", 0, 0, "", false);
        Button(m, "left", -880, 100, "<", false);
        Button(m, "right", 880, 100, ">", false);
        Button(m, "close", 850, -480, "close");
        Button(m, "shopbutton", 850, 480, null);
        Map script = Add<Map>(map);
        // Every name here is a registered scene; mapsTop repeats ho4 from the main list.
        script.maps = new[] { "ho1", "ho2", "ho3", "puzzle_5", "puzzle_3", "ho4" };
        script.mapsTop = new[] { "ho4" };

        GameObject select = Window("SelectGameMode");
        string[] modes = { "items", "silhouettes", "scrambled", "mirrored" };
        Button[] buttons = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            // Four mode buttons at x -300, -100, 100 and 300, each with an outline, handed to the
            // script in that order.
            buttons[i] = Button(select.transform, modes[i], -300 + 200 * i, -50, modes[i]);
            Add<Outline>(buttons[i].gameObject);
        }
        // The play button is named msgboxok.
        Button(select.transform, "msgboxok", -100, -200, "play");
        Button(select.transform, "close", 100, -200, "close");
        Label(select.transform, "desc", 0, -120, "", false);
        Label(select.transform, "text", 0, 250, "", false);
        Image(select.transform, "preview", 0, 120, 320, 180).sprite = null;
        Add<SelectGameMode>(select).modes = buttons;
        MessageBox();
        Fader();
    }

    static void HiddenObjects()
    {
        // The templates come first, so GameObject.Find meets them before the HUD's own "zoom".
        Add<Button>(Image(null, "zoom", 0, 0, 120, 120).gameObject);
        // A 1000 by 700 frame whose close button sits near its top right corner, at (480, 330).
        Button(Image(null, "zoomframe", 0, 0, 1000, 700).transform, "close", 480, 330, "x", false);
        Hud(true);
        GameObject room = Image(null, "room", 0, 0, 1920, 1080).gameObject;
        Transform r = room.transform;
        for (int i = 0; i < Items.Length; i++)
            Image(r, Items[i], -840 + (i % 8) * 240, i < 8 ? 380 : -250, 60 + 10 * (i % 4), 90 - 10 * (i % 3));
        Image(r, "garbage_1", 700, -330, 70, 40);
        Image(r, "crowd_1", 0, -340, 300, 120);
        Image(r, "zoom_1", -500, 80, 80, 80);
        Image(r, "zoom_2", 500, 80, 80, 80);
        Image(r, "zoom_1_bg", 0, 0, 1000, 700);
        Image(r, "zoom_2_bg", 0, 0, 1000, 700);
        Image(r, "zoom_1_coin", -200, 100, 40, 40);
        Image(r, "zoom_1_dice", 200, -100, 40, 40);
        Image(r, "zoom_2_bell", -200, -100, 50, 60);
        Image(r, "zoom_2_fan", 200, 100, 80, 50);
        foreach (string item in Shadowed)
            Image(r, item + "_shadow", 0, 0, 60, 60).transform.position = r.Find(item).position + new Vector3(6, -6);
        // The room's script goes on after all items, zoom parts and shadows exist.
        Add<HiddenObjectScene>(room);
        LevelWindows(true);
    }

    static void WordSearch()
    {
        Hud(false);
        GameObject word = Make("Word");
        Image window = Image(word.transform, "window", 0, 0, 600, 600);
        GameObject letter = Label(word.transform, "letter", 0, 0, "", false).gameObject;
        Word script = Add<Word>(word);
        // The script's fields are set right after it is added: the letter text template, a 50 by
        // 50 selection image and the window.
        script.letter = letter;
        script.selection = Image(word.transform, "selection", 0, 0, 50, 50).gameObject;
        script.window = window.gameObject;
        LevelWindows(true);
    }

    static void Puzzle()
    {
        // The puzzle builds its own interface instead of the hidden-object HUD, with the same
        // pause, hint, tooltip, time, score and bonus parts.
        GameObject gui = Make("PuzzleInterface");
        Transform g = gui.transform;
        GameObject panel = Make("panel", g, 0, -460);
        Button(panel.transform, "pause", -880, 0, "pause");
        Image(Button(panel.transform, "hint", 880, 0, "hint").transform, "hintreload", 0, -40, 100, 10);
        Label(Image(panel.transform, "tooltip", 0, 200, 600, 120).transform, "text", 0, 0, "tutorial_puzzle_3");
        Button(panel.transform, "continue", 700, 0, "continue");
        Label(panel.transform, "rules", 0, 0, "rules_puzzle_3");
        Label(Make("time", g, 700, 500).transform, "text", 0, 0, "", false);
        Label(Make("score", g, -700, 500).transform, "text", 0, 0, "", false);
        Bonus(g);
        Image(g, "wrong", 0, 0, 64, 64);
        Add<PuzzleInterface>(gui);
        // false leaves out the Win window.
        LevelWindows(false);
    }

    /// <summary>The hidden-object HUD, shared by the rooms and the word search.</summary>
    static void Hud(bool magnifier)
    {
        GameObject hud = Make("HOInterface");
        Transform h = hud.transform;
        // The HUD's own 400 by 400 zoom, with a mask child. The templates made before Hud share
        // the name "zoom".
        Make("mask", Image(h, "zoom", 0, 0, 400, 400).transform);
        Bonus(h);
        GameObject wrong = Image(h, "wrong", 0, 0, 64, 64).gameObject;
        Add<CanvasGroup>(wrong);
        Add<Wrong>(wrong);
        Add<Hint>(Image(h, "hint", 0, 0, 96, 96).gameObject);
        Make("hintDifference", h);
        Transform panel = Make("panel", h, 0, -460).transform;
        Button(panel, "pause", -880, 0, "pause");
        if (magnifier)
            Button(panel, "zoombutton", -760, 0, "magnifier");
        Image(Button(panel, "hint", 880, 0, "hint").transform, "hintreload", 0, -40, 100, 10);
        Label(Image(panel, "tooltip", 0, 200, 600, 120).transform, "text", 0, 0, "", false);
        Label(panel, "left", 700, 0, "", false);
        for (int i = 0; i < 6; i++)
        {
            // Six item slots in two rows of three, at x -500, -200 and 100 and y 25 and -25. Each
            // slot is a text plus a silhouette image at the same spot.
            Label(panel, "item" + (i + 1), -500 + (i % 3) * 300, i < 3 ? 25 : -25, "", false);
            // With width and height 0, Image still makes a 1 by 1 texture; the sprite is then
            // removed.
            Image(panel, "sil" + (i + 1), -500 + (i % 3) * 300, i < 3 ? 25 : -25, 0, 0).sprite = null;
        }
        Image(Make("recycle", panel, 450, 0).transform, "sil_recycle", 0, 0, 0, 0).sprite = null;
        Label(panel, "difference", 0, 0, "difference");
        Label(Make("time", h, 700, 500).transform, "text", 0, 0, "", false);
        Label(Make("score", h, -700, 500).transform, "text", 0, 0, "", false);
        Make("differenceHO", h);
        Make("differenceHOMask", h);
        Add<HOInterface>(hud);
    }

    static void Bonus(Transform parent)
    {
        GameObject bonus = Make("bonus", parent);
        Label(bonus.transform, "text", 0, 0, "", false);
        Label(bonus.transform, "multiplier", 0, -30, "", false);
        Add<Bonus>(bonus);
    }

    static void LevelWindows(bool win)
    {
        // Every level gets pause, options, difficulty, message box and fader; the Win window comes
        // only when win is true.
        GameObject pause = Window("Pause");
        Label(pause.transform, "title", 0, 200, "paused");
        Button(pause.transform, "continue", 0, 100, "continue");
        Button(pause.transform, "options", 0, 0, "options");
        Button(pause.transform, "difficulty", 0, -100, "difficulty");
        Button(pause.transform, "map", 0, -200, "map");
        Add<Pause>(pause);
        if (win)
        {
            GameObject w = Window("Win");
            Label(w.transform, "title", 0, 200, "welldone");
            Label(w.transform, "score", 0, 0, "", false);
            Add<StarAnimator>(Image(w.transform, "star", 0, 100, 64, 64).gameObject);
            Button(w.transform, "continue", 0, -150, "continue");
            Add<Win>(w);
        }
        Options();
        Difficulty();
        MessageBox();
        Fader();
    }

    static void Options()
    {
        GameObject options = Window("Options");
        Transform o = options.transform;
        Label(o, "title", 0, 200, "options");
        // Each slider carries a localized label 200 to its left. The "set" command can move these
        // sliders.
        Label(Add<Slider>(Make("soundvolume", o, 0, 100)).transform, "label", -200, 0, "sound");
        Label(Add<Slider>(Make("musicvolume", o, 0, 30)).transform, "label", -200, 0, "music");
        Toggle(o, "fullscreen", 0, -40, "fullscreen");
        Toggle(o, "customcursor", 0, -110, "customcursor");
        Button(o, "close", 0, -200, "ok");
        Add<Options>(options);
    }

    static void Difficulty()
    {
        GameObject difficulty = Window("Difficulty");
        Label(difficulty.transform, "title", 0, 200, "difficulty");
        Toggle(difficulty.transform, "relaxed", 0, 100, "relaxed");
        Toggle(difficulty.transform, "timed", 0, 30, "timed");
        Toggle(difficulty.transform, "hard", 0, -40, "hard");
        Button(difficulty.transform, "close", 0, -200, "ok");
        Add<Difficulty>(difficulty);
    }

    static void MessageBox()
    {
        GameObject box = Window("MessageBox");
        Label(box.transform, "text", 0, 80, "", false);
        DialogButtons(box.transform);
        Add<MessageBox>(box);
    }

    static void DialogButtons(Transform parent)
    {
        Button(parent, "msgboxyes", -120, -100, "yes");
        Button(parent, "msgboxno", 120, -100, "no");
        Button(parent, "msgboxok", 0, -100, "ok");
    }

    static void Fader()
    {
        GameObject fader = Make("Fader");
        // A black image with a CanvasGroup, under the Fader script; it is the last root each
        // builder makes.
        Add<Image>(fader).color = new Color(0, 0, 0);
        Add<CanvasGroup>(fader);
        Add<Fader>(fader);
    }

    static GameObject Window(string name)
    {
        // Every window is an 800 by 600 image with a CanvasGroup. Once that group blocks clicks,
        // Game's click refuses everything inside the window.
        GameObject window = Image(null, name, 0, 0, 800, 600).gameObject;
        Add<CanvasGroup>(window);
        return window;
    }

    /// <summary>An object at x, y from its parent, or from the screen's centre for a root.</summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        // Roots are shifted by (960, 540) so that x and y count from the middle of a 1920 by 1080
        // screen. Make("Menu") lands at (960, 540), while a child at (0, 100) stays at (0, 100)
        // from its parent.
        go.transform.localPosition = parent == null ? new Vector3(960 + x, 540 + y) : new Vector3(x, y);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>A text; a fixed one is localized with its text as the key.</summary>
    static Text Label(Transform parent, string name, float x, float y, string text, bool localized = true)
    {
        Text label = Add<Text>(Make(name, parent, x, y));
        label.text = text;
        // Texts that a script fills later are made with empty text and localized set to false.
        if (localized)
            Add<LocalizedString>(label.gameObject);
        return label;
    }

    static Button Button(Transform parent, string name, float x, float y, string label, bool localized = true)
    {
        Button button = Add<Button>(Make(name, parent, x, y));
        // With a null label the button gets no text, so look lists it only as a button.
        if (label != null)
        {
            Add<Text>(button.gameObject).text = label;
            if (localized)
                Add<LocalizedString>(button.gameObject);
        }
        return button;
    }

    static void Toggle(Transform parent, string name, float x, float y, string label)
    {
        Toggle toggle = Add<Toggle>(Make(name, parent, x, y));
        // Toggles are always localized.
        Add<Text>(toggle.gameObject).text = label;
        Add<LocalizedString>(toggle.gameObject);
    }

    /// <summary>An image with a blank placeholder sprite of the given size.</summary>
    static Image Image(Transform parent, string name, float x, float y, int width, int height)
    {
        Image image = Add<Image>(Make(name, parent, x, y));
        // The texture and rect are at least 1 by 1, so a zero size still makes a sprite. The rect
        // covers the whole texture from its corner.
        image.sprite = Sprite.Create(new Texture2D(Math.Max(width, 1), Math.Max(height, 1)), new Rect(0, 0, Math.Max(width, 1), Math.Max(height, 1)), Vector2.zero);
        // The layout size keeps the requested numbers, zeros included.
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return image;
    }
}
