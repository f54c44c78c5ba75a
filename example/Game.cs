// The host's part: runs the game's frames, takes the typed commands as a player's input and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns one text command into simulated input and frames, then into a text answer. Objects are
/// named by slash paths that PathOf writes and Resolve reads back, so a path printed by look can be
/// given to click, look, type or set.
/// </summary>
public static class Game
{
    /// <summary>
    /// Numbers in commands are parsed, and positions printed, with the invariant culture. "0.5"
    /// always means one half, and output always uses a dot, whatever the machine's regional
    /// settings.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    /// <summary>
    /// How many leading numbers each command needs after its name. Do rejects the line before
    /// acting if it has too few words or if one of those first words is not a number. Extra words
    /// are allowed, so "tap 10 20 right" passes.
    /// </summary>
    static readonly Dictionary<string, int> Numbers = new Dictionary<string, int> { { "tap", 2 }, { "drag", 4 }, { "pan", 4 }, { "pinch", 2 }, { "wait", 1 } };

    /// <summary>Starts the game at the menu, as the Unity player loads its first scene.</summary>
    public static void Boot()
    {
        // The scene builders are registered by name before the first scene is asked for.
        Scenes.Register();
        PlayerLoop.Boot("menu");
    }

    /// <summary>Carries out one command and gives its answer.</summary>
    public static string Do(string line)
    {
        // Empty entries are dropped, so runs of spaces count as one separator and a blank line
        // leaves no words.
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return "";
        int count;
        // a.Length counts the command word too, so a.Length <= count means too few arguments.
        // "drag 1 2 3" has length 4 against a count of 4 and gives "can't read: drag takes 4
        // numbers"; "wait x" gives "takes 1 number".
        if (Numbers.TryGetValue(a[0], out count) && (a.Length <= count || !a.Skip(1).Take(count).All(Number)))
            return "can't read: " + a[0] + " takes " + count + (count == 1 ? " number" : " numbers");
        // A command with no arguments gets a trailing dot. This tells bare "look" (the whole
        // screen) from "look path" (one object) and lets "quit" act only alone. It also sends an
        // argument-less "click", "type" or "focus" to the unknown-command answer before a[1] is
        // read.
        switch (a[0] + (a.Length > 1 ? "" : "."))
        {
            case "look.": return Look();
            case "look": return Inspect(a[1]);
            case "click": return Click(a[1]);
            case "tap":
                // The mouse goes down at the point on one frame and up on the next. A fourth word
                // "right" holds the right button instead of the left.
                Vector3 p = new Vector3(F(a[1]), F(a[2]));
                bool right = a.Length > 3 && a[3] == "right";
                Mouse(p, !right, right);
                Mouse(p, false, false);
                return "tapped";
            case "drag":
                // Three frames: pressed at the start, still pressed at the end, then released
                // there.
                Mouse(new Vector3(F(a[1]), F(a[2])), true, false);
                Mouse(new Vector3(F(a[3]), F(a[4])), true, false);
                Mouse(new Vector3(F(a[3]), F(a[4])), false, false);
                return "dragged";
            case "pan":
                // One finger: the first frame begins the touch, the second moves it, and the empty
                // call lifts it.
                Touches(new Vector2(F(a[1]), F(a[2])));
                Touches(new Vector2(F(a[3]), F(a[4])));
                Touches();
                return "panned";
            case "pinch":
                // Two fingers on a horizontal line through the screen centre, first the first
                // number apart, then the second. With an 800x600 camera, "pinch 100 300" puts them
                // at x 350 and 450, then at 250 and 550, all at y 300.
                Vector2 c = new Vector2(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f);
                Touches(c - new Vector2(F(a[1]) / 2, 0), c + new Vector2(F(a[1]) / 2, 0));
                Touches(c - new Vector2(F(a[2]) / 2, 0), c + new Vector2(F(a[2]) / 2, 0));
                Touches();
                return "pinched";
            case "type":
            case "set":
                Transform t = Resolve(a[1]);
                if (t == null)
                    return a[1] + ": no such object";
                // The remaining words are rejoined with single spaces, so typed text can hold
                // spaces but not runs of them.
                string value = string.Join(" ", a.Skip(2));
                // type only works on an input field and set only on a slider. Any other pairing
                // gives the "can't ... there" answer without running a frame.
                if (a[0] == "type" && t.GetComponent<InputField>() != null)
                    t.GetComponent<InputField>().text = value;
                else if (a[0] == "set" && t.GetComponent<Slider>() != null)
                {
                    if (!Number(value))
                        return "can't read: set takes a number from 0 to 1";
                    // Out-of-range values are pulled into 0 to 1, so "set x 1.5" gives 1 and "set
                    // x -2" gives 0.
                    t.GetComponent<Slider>().value = Math.Clamp(F(value), 0, 1);
                }
                else
                    return a[1] + ": can't " + a[0] + " there";
                // One frame runs after the change, so the game's scripts get a frame with the new
                // value before the answer.
                PlayerLoop.RunFrame();
                return "ok";
            case "wait":
                // Seconds become frames at 30 per second: "wait 0.5" runs 15 frames, and "wait
                // 0.01" rounds to none. The loop stops early once the game has quit.
                int frames = (int)Math.Round(F(a[1]) * 30);
                for (int i = 0; i < frames && !PlayerLoop.hasQuit; i++)
                    PlayerLoop.RunFrame();
                return "waited " + a[1] + " s";
            case "focus":
                // Only the word "on" sends true; any other word sends false.
                PlayerLoop.Broadcast("OnApplicationFocus", a[1] == "on");
                return "focus " + a[1];
            case "quit.":
                PlayerLoop.Quit();
                return "bye";
        }
        return "unknown command: " + line.Trim();
    }

    static float F(string s)
    {
        // Throws on text that is not a number. Every caller's words have already passed Number,
        // either at the command check or inside set.
        return float.Parse(s, Invariant);
    }

    static bool Number(string s)
    {
        float f;
        // The Float style allows a sign, a decimal point and an exponent, but no thousands
        // separator.
        return float.TryParse(s, NumberStyles.Float, Invariant, out f);
    }

    static void Mouse(Vector3 position, bool left, bool right, Action beforeUpdate = null)
    {
        // The mouse state is set before the frame runs, so that frame's scripts see the new
        // position and buttons.
        Input.SetMouse(position, left, right);
        PlayerLoop.RunFrame(beforeUpdate);
    }

    static void Touches(params Vector2[] fingers)
    {
        var touches = new Touch[fingers.Length];
        // Finger ids follow argument order. With no fingers an empty array is set, which ends the
        // touch.
        for (int i = 0; i < fingers.Length; i++)
            touches[i] = new Touch { fingerId = i, position = fingers[i], phase = Input.touchCount == 0 ? TouchPhase.Began : TouchPhase.Moved };
        Input.SetTouches(touches);
        PlayerLoop.RunFrame();
    }

    /// <summary>A left click: the mouse moves to the object, is down one frame and up the next, when a button fires.</summary>
    static string Click(string path)
    {
        Transform t = Resolve(path);
        if (t == null)
            return path + ": no such object";
        // A hidden object, or one under a hidden parent, is refused without running any frame.
        if (!t.gameObject.activeInHierarchy)
            return path + ": not shown";
        Mouse(t.position, true, false);
        // Stays "gone" unless the callback runs and replaces it with Press's answer.
        string answer = path + ": gone";
        // Press is handed to the release frame's run, so it sees whatever the press frame changed,
        // such as the object being hidden or destroyed.
        Mouse(t.position, false, false, () => answer = Press(t, path));
        return answer;
    }

    static string Press(Transform t, string path)
    {
        // The bool test on a Unity object is false once the object is destroyed, not only when it
        // is null.
        if (!t || !t.gameObject.activeInHierarchy)
            return path + ": gone";
        // A CanvasGroup on the object or on any ancestor that is not interactable, or that lets
        // raycasts through, blocks the click.
        for (Transform up = t; up != null; up = up.parent)
        {
            CanvasGroup group = up.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts))
                return path + ": takes no clicks";
        }
        // A usable button wins. A toggle on the same object is pressed only when there is no
        // enabled, interactable button.
        Button button = t.GetComponent<Button>();
        if (button != null && button.enabled && button.interactable)
        {
            Handle(() => button.onClick.Invoke());
            return "clicked " + path;
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null && toggle.enabled && toggle.interactable)
        {
            Handle(() => toggle.isOn = !toggle.isOn);
            // isOn is read after the handlers have run, so the answer tells the state the toggle
            // ended in.
            return path + (toggle.isOn ? " on" : " off");
        }
        return path + ": nothing to press";
    }

    /// <summary>Runs a click's handlers as Unity's event system does: an exception is logged and the game goes on.</summary>
    static void Handle(Action handlers)
    {
        try
        {
            handlers();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>The scene, then every shown object that has a text or an image or takes input.</summary>
    static string Look()
    {
        var s = new StringBuilder();
        // The first line gives the scene, the screen size and mode, and the cursor kind; objects
        // follow one per line.
        s.Append("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        s.Append(", screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full" : " windowed"));
        s.Append(", cursor " + (Cursor.texture != null ? "custom" : "system") + "\n");
        foreach (GameObject root in PlayerLoop.Roots())
            LookAt(root.transform, s);
        // TrimEnd drops the last newline.
        return s.ToString().TrimEnd();
    }

    static void LookAt(Transform t, StringBuilder s)
    {
        // Returning on an inactive object skips its whole subtree, so only objects whose every
        // ancestor is active get listed.
        if (!t.gameObject.activeSelf)
            return;
        string what = Describe(t);
        // Objects with nothing to describe get no line, but their children are still visited.
        if (what.Length > 0)
            s.Append(PathOf(t) + " " + At(t.position) + " " + what + "\n");
        foreach (Transform child in t)
            LookAt(child, s);
    }

    static string Describe(Transform t)
    {
        var parts = new List<string>();
        Text text = t.GetComponent<Text>();
        if (text != null && text.text.Length > 0)
            parts.Add("\"" + text.text + "\"" + (text.color.r + text.color.g + text.color.b < 3 ? " in " + Colour(text.color) : ""));
        Image image = t.GetComponent<Image>();
        if (image != null && image.sprite)
            parts.Add("image " + image.sprite.textureRect.width + "x" + image.sprite.textureRect.height);
        Button button = t.GetComponent<Button>();
        // Disabled buttons are left out, while toggles, sliders and inputs are listed even when
        // disabled.
        if (button != null && button.enabled)
            parts.Add(button.interactable ? "button" : "button, not interactable");
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
            parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
        Slider slider = t.GetComponent<Slider>();
        if (slider != null)
            parts.Add("slider " + slider.value.ToString("0.00", Invariant));
        InputField input = t.GetComponent<InputField>();
        if (input != null)
            parts.Add("input \"" + input.text + "\"");
        return string.Join(", ", parts);
    }

    /// <summary>One object in full.</summary>
    static string Inspect(string path)
    {
        Transform t = Resolve(path);
        if (t == null)
            return path + ": no such object";
        var s = new StringBuilder(PathOf(t) + "\n");
        // Three states: shown, hidden by itself, or active itself under a hidden parent.
        s.Append("active " + (t.gameObject.activeInHierarchy ? "yes" : t.gameObject.activeSelf ? "no (a parent is hidden)" : "no") + "\n");
        s.Append("position " + At(t.position) + ", scale " + Pair(t.localScale.x, t.localScale.y) + ", rotation " + t.eulerAngles.z.ToString("0.#", Invariant) + "\n");
        Graphic graphic = t.GetComponent<Graphic>();
        if (graphic != null)
            s.Append("colour " + Colour(graphic.color) + ", alpha " + graphic.color.a.ToString("0.##", Invariant) + "\n");
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (group != null)
            s.Append("group alpha " + group.alpha.ToString("0.##", Invariant) + (group.blocksRaycasts ? "" : ", lets clicks through") + (group.interactable ? "" : ", not interactable") + "\n");
        Image image = t.GetComponent<Image>();
        if (image != null)
            s.Append(image.sprite ? "sprite " + image.sprite.textureRect.width + "x" + image.sprite.textureRect.height + "\n" : "no sprite\n");
        AudioSource audio = t.GetComponent<AudioSource>();
        if (audio != null)
            s.Append("volume " + audio.volume.ToString("0.##", Invariant) + (audio.isPlaying ? ", playing" : ", silent") + "\n");
        string what = Describe(t);
        if (what.Length > 0)
            s.Append(what + "\n");
        return s.ToString().TrimEnd();
    }

    static string Colour(Color c)
    {
        // Red, green and blue with at most two decimals; alpha is left out.
        return string.Join(" ", new[] { c.r, c.g, c.b }.Select(v => v.ToString("0.##", Invariant)));
    }

    static string At(Vector3 p)
    {
        return Pair(p.x, p.y);
    }

    static string Pair(float x, float y)
    {
        // Each coordinate is rounded to two decimals, with trailing zeros dropped: (960.456, 540)
        // prints as "(960.46,540)".
        return "(" + Math.Round(x, 2).ToString(Invariant) + "," + Math.Round(y, 2).ToString(Invariant) + ")";
    }

    static List<Transform> Siblings(Transform t)
    {
        // Root objects count as siblings of each other.
        return t.parent == null ? PlayerLoop.Roots().Select(g => g.transform).ToList() : t.parent.Cast<Transform>().ToList();
    }

    /// <summary>Names from the root down, with [n] for the n-th of siblings that share a name.</summary>
    public static string PathOf(Transform t)
    {
        // The index is 1-based and is written only when a name is shared. The second of three
        // children named "close" is "close[2]"; a lone one is just "close".
        List<Transform> same = Siblings(t).Where(o => o.name == t.name).ToList();
        string part = same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
        return t.parent == null ? part : PathOf(t.parent) + "/" + part;
    }

    public static Transform Resolve(string path)
    {
        List<Transform> level = PlayerLoop.Roots().Select(g => g.transform).ToList();
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int n = 1, open = part.LastIndexOf('[');
            // A part ending in "[n]" is read as the n-th object of that name. The bracket must
            // follow at least one character of name.
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out n))
                name = part.Substring(0, open);
            List<Transform> same = level.Where(o => o.name == name).ToList();
            // A missing name, or an index past the count, ends the search with null.
            if (n < 1 || n > same.Count)
                return null;
            found = same[n - 1];
            // The next part is looked up among the found object's children, in the same order
            // PathOf counts them.
            level = found.Cast<Transform>().ToList();
        }
        return found;
    }
}
