/*
 * Runs the heads-up display of a find-the-objects scene. It fills six text slots or six silhouette
 * images from the player's remaining item list, shows hint, wrong-click and bonus popups, and runs
 * a magnifier that clones the active scene under the cursor. Awake publishes the static instance,
 * and Start looks up every child by hierarchy path, so the prefab's child names must match. Each
 * Update recolours slots, advances the slide offset, timers and hint meter, rebuilds the slots
 * when the item count changes, and repositions the panels. LateUpdate then turns an unconsumed
 * left click into a wrong mark unless some handler set bonusAdded first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HOInterface : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live HUD, assigned in Awake so it is ready before any Start runs.
    /// </summary>
    public static HOInterface gui;
    Text timer, score, itemsleft;
    Button hintbutton, zoombutton;
    Vector2 defaultScorePosition;
    GameObject hintbar, bonus, hint, wrong, hintDifference, differenceLabel;
    [HideInInspector]
    public bool disableWrong;

    List<Text> items;
    List<Image> sil;
    /// <summary>
    /// Heights in a 1080-pixel-high reference space, used by UpdatePanelPos to push the top bars
    /// and bottom panel off-screen.
    /// </summary>
    float topOffset = 30.5f;
    float bottomOffset = 80.5f;

    /// <summary>
    /// Item count seen by the last UpdateItems; Update rebuilds the slots whenever the live count
    /// differs.
    /// </summary>
    int prevItems;
    /// <summary>
    /// Slide factor: 1 means panels are fully off-screen and 0 means they are in place. Update
    /// moves it by 2 per second, so a slide takes half a second, and wrong clicks only register at
    /// exactly 0.
    /// </summary>
    float offset;
    GameObject panel, timerpanel, scorepanel, tooltip, silRecycleGO;

    Image silRecycle;

    /// <summary>
    /// Coroutine helper that waits the given number of seconds and then invokes the callback once.
    /// </summary>
    private IEnumerator waitThenCallback(float time, UnityEngine.Events.UnityAction callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// Returns a shuffled copy; the source array is copied into a list and left untouched, and an
    /// empty input yields an empty array.
    /// </summary>
    public static T[] Randomize<T>(T[] source)
    {
        var result = new List<T>();
        var remaining = new List<T>(source);

        for (int i = remaining.Count; i > 0; --i)
        {
            // Picks among the first i still-unused slots; Random.Range with ints excludes the
            // upper bound.
            var randomIndex = Random.Range(0, i);
            result.Add(remaining[randomIndex]);

            // Moves the last unused element into the taken slot, so each element is picked exactly
            // once. For example, [a,b,c] with pick 0 gives result [a] and leaves b and c as the
            // next two choices.
            remaining[randomIndex] = remaining[i - 1];
        }

        return result.ToArray();
    }

    /// <summary>
    /// Clones the hidden wrong-mark template at the cursor, parented to the HUD.
    /// </summary>
    public void AddWrong()
    {
        GameObject mark = Instantiate(wrong);
        mark.SetActive(true);
        mark.transform.SetParent(transform);
        mark.transform.position = Input.mousePosition;
    }

    public void AddBonus(GameObject obj, int amount, string multiplier = "")
    {
        AddBonus(obj.transform.position, amount, multiplier);
    }

    /// <summary>
    /// Sets bonusAdded so LateUpdate does not also count this click as wrong. The popup shows the
    /// amount and the multiplier text, hides the multiplier label when it is empty, and is handed
    /// the score text's position.
    /// </summary>
    public void AddBonus(Vector3 pos, int amount, string multiplier)
    {
        bonusAdded = true;
        GameObject popup = Instantiate(bonus);
        popup.SetActive(true);
        popup.transform.position = pos;
        popup.transform.SetParent(transform);
        popup.transform.Find("text").GetComponent<Text>().text = "+ " + amount.ToString();
        popup.transform.Find("multiplier").GetComponent<Text>().text = multiplier + LocalizedString.Localize("bonus");
        if (multiplier.Length == 0) popup.transform.Find("multiplier").gameObject.SetActive(false);
        popup.GetComponent<Bonus>().SetTargetPosition(score.transform.position, amount);
    }

    void Awake()
    {
        HOInterface.gui = this;
        // Hides the difference-mode objects here, before Start runs; UpdateItems shows the label
        // again only in playmode 3.
        differenceLabel = transform.Find("panel/difference").gameObject;
        differenceLabel.SetActive(false);
        differenceHO = transform.Find("differenceHO").gameObject;
        differenceHO.SetActive(false);
        differenceHOMask = transform.Find("differenceHOMask").gameObject;
        differenceHOMask.SetActive(false);
    }

    bool disableTutorial;
    void Start()
    {
        // Scenes whose name contains "puzzle" never show the tooltip tutorials in Update.
        if (SceneManager.GetActiveScene().name.Contains("puzzle"))
            disableTutorial = true;

        zoom = transform.Find("zoom").gameObject;
        zoom.SetActive(false);
        bonus = transform.Find("bonus").gameObject;
        bonus.SetActive(false);
        wrong = transform.Find("wrong").gameObject;
        wrong.SetActive(false);
        hint = transform.Find("hint").gameObject;
        hint.SetActive(false);
        hintDifference = transform.Find("hintDifference").gameObject;
        hintDifference.SetActive(false);
        transform.Find("panel/pause").GetComponent<Button>().onClick.AddListener(() => { AudioManager.Sfx("btn"); Pause.wnd.Show(); });
        // The zoom button is optional in the hierarchy and is hidden in playmode 3.
        if (transform.Find("panel/zoombutton") != null)
        {
            zoombutton = transform.Find("panel/zoombutton").GetComponent<Button>();
            zoombutton.onClick.AddListener(() =>
            {
                Zoom();
                zoomUp = 1f;
            });
            if (Player.player.playmode == 3) zoombutton.gameObject.SetActive(false);
        }
        hintbar = transform.Find("panel/hint/hintreload").gameObject;
        hintbutton = transform.Find("panel/hint").GetComponent<Button>();
        hintbutton.onClick.AddListener(HintFnc);
        tooltip = transform.Find("panel/tooltip").gameObject;
        tooltip.SetActive(false);
        timerpanel = transform.Find("time").gameObject;
        scorepanel = transform.Find("score").gameObject;
        // Captured before UpdatePanelPos moves the score, so modes with a timer can restore this x
        // later.
        defaultScorePosition = scorepanel.GetComponent<RectTransform>().anchoredPosition;
        panel = transform.Find("panel").gameObject;
        timer = transform.Find("time/text").GetComponent<Text>();
        score = transform.Find("score/text").GetComponent<Text>();
        itemsleft = transform.Find("panel/left").GetComponent<Text>();
        // Starts with the panels off-screen so they slide in once the game is unpaused.
        offset = 1f;
        timer.text = "";
        score.text = "";
        itemsleft.text = "";
        items = new List<Text>();
        // Slots item1 to item6. The object's name is reused as the key of the item a slot holds,
        // and an empty name marks a free slot.
        for (int i = 1; i <= 6; i++)
        {
            Text item = transform.Find("panel/item" + i.ToString()).GetComponent<Text>();
            item.text = "";
            item.name = "";
            items.Add(item);
        }
        silRecycle = transform.Find("panel/recycle/sil_recycle").GetComponent<Image>();
        silRecycleGO = transform.Find("panel/recycle").gameObject;
        sil = new List<Image>();
        for (int i = 1; i <= 6; i++)
        {
            Image item = transform.Find("panel/sil" + i.ToString()).GetComponent<Image>();
            item.gameObject.SetActive(false);
            item.name = "";
            sil.Add(item);
        }
        UpdatePanelPos();
    }

    /// <summary>
    /// Does the same as the closing branch of Zoom, but without the click sound.
    /// </summary>
    void DisableZoom() {
        if (zoomscene != null)
        {
            Destroy(zoomscene);
            zoomscene = null;
            zoom.SetActive(false);
            this.zoombutton.gameObject.SetActive(true);
            bonusAdded = true;
        }
    }

    /// <summary>
    /// Toggles the magnifier. Opening it clones the current scene; closing it destroys the clone
    /// and sets bonusAdded so the closing click is not marked wrong.
    /// </summary>
    void Zoom()
    {
        // Cancels any pending automatic close.
        autoZoom = 0f;
        AudioManager.Sfx("btn");
        if (zoom.activeSelf)
        {
            Destroy(zoomscene);
            zoomscene = null;
            zoom.SetActive(false);
            this.zoombutton.gameObject.SetActive(true);
            bonusAdded = true;
            return;
        }
        zoom.SetActive(true);
        zoomscene = Instantiate(HiddenObjectScene.ho.gameObject);
        // The clone's HiddenObjectScene component is disabled, and the Buttons on its direct
        // children are removed, so clicks inside the magnifier reach only the real scene.
        zoomscene.GetComponent<HiddenObjectScene>().enabled = false;
        foreach (Transform zitem in zoomscene.transform)
        {
            if (zitem.GetComponent<Button>() != null)
                Destroy(zitem.GetComponent<Button>());
        }
        zoomscene.transform.SetParent(zoom.transform.Find("mask"));
        // The magnified copy is 1.5 times the scale of the live scene; Update's position formula
        // uses the same factor.
        zoomscene.transform.localScale = HiddenObjectScene.ho.transform.localScale * 1.5f;
    }

    /// <summary>
    /// Points a hint at one of the first six items, the ones the slots can show. The magnifier is
    /// closed first so the marker lands in the real scene.
    /// </summary>
    void HintFnc()
    {
        if (zoom.activeSelf)
            Zoom();
        
        int amount = 6;
        if (amount > Player.player.items.Count)
            amount = Player.player.items.Count;

        if (amount > 0)
        {
            GameObject obj = null;

            GameObject activeZoom = HiddenObjectScene.ActiveZoom();

            bool deplete = true;

            if (activeZoom != null)
            {
                string zoomname = "";
                if (activeZoom.name.Contains("zoom_1"))
                    zoomname = "zoom_1";
                if (activeZoom.name.Contains("zoom_2"))
                    zoomname = "zoom_2";

                // When a zoom area is open, the last matching item wins. If the zoom's name
                // contains neither key, zoomname stays empty and every item matches, so the last
                // candidate is chosen.
                for (int i = 0; i < amount; i++)
                {
                    if (Player.player.items[i].name.Contains(zoomname))
                        obj = Player.player.items[i];
                }

                if (obj == null)
                {
                    // If nothing left is in this zoom area, the hint points at its close button
                    // and does not empty the hint meter.
                    obj = activeZoom.transform.Find("close").gameObject;
                    deplete = false;
                }
            }
            else
            {
                obj = Player.player.items[Random.Range(0, amount)];
                // Items inside a zoom area are not visible from the main view, so the hint marks
                // that area's background button instead.
                if (obj.name.Contains("zoom_1"))
                    obj = HiddenObjectScene.ZoomButton("zoom_1_bg");
                if (obj.name.Contains("zoom_2"))
                    obj = HiddenObjectScene.ZoomButton("zoom_2_bg");
            }

            // In the word search the hint flashes a word instead of marking its dummy object.
            if (Word.puzzle != null)
            {
                Word.puzzle.Hint();
                Player.player.hint = 0;
            }
            else
                ShowHint(obj, deplete);
            AudioManager.Sfx("hint");
        }
    }

    /// <summary>
    /// Places a hint marker on obj and, when deplete is true, empties the hint meter. Update
    /// refills it over 60 seconds.
    /// </summary>
    public void ShowHint(GameObject obj, bool deplete = true)
    {
        if (obj == null) return;
        
        if (deplete)
            Player.player.hint = 0;
        GameObject marker = Instantiate(hint);
        marker.SetActive(true);
        // Parented to the target's parent so the marker shares its coordinate space.
        marker.transform.SetParent(obj.transform.parent);
        marker.transform.position = obj.transform.position;
    }

    void UpdateItems()
    {
        // Records the count first, so Update stops calling this until the list changes again.
        this.prevItems = Player.player.items.Count;
        int amount = 6;
        if (amount > Player.player.items.Count)
            amount = Player.player.items.Count;
        // Frees any text or silhouette slot whose item is no longer in the player's list.
        for (int i = 0; i < 6; i++)
        {
            if (Player.player.items.Find(item => items[i].name == item.name) == null)
            {
                items[i].text = "";
                items[i].name = "";
            }
            if (Player.player.items.Find(item => sil[i].name == item.name) == null)
            {
                sil[i].gameObject.SetActive(false);
                sil[i].name = "";
            }
        }

        // An item whose name contains "garbage" goes to the separate recycle slot, never to the
        // six slots.
        GameObject g = Player.player.items.Find(item => item.name.Contains("garbage"));

        if (g != null)
        {
            silRecycleGO.SetActive(true);
            Sprite s = g.GetComponent<Image>().sprite;
            silRecycle.sprite = s;
            float w = s.textureRect.width;
            float h = s.textureRect.height;
            // Keeps the sprite's aspect inside a unit square. For example, 50 wide by 100 high
            // gives scale (0.5, 1).
            if (w < h)
                silRecycle.transform.localScale = new Vector2(w / h, 1f);
            else
                silRecycle.transform.localScale = new Vector2(1f, h / w);
        }
        else
        {
            silRecycleGO.SetActive(false);
        }

        // Playmodes 0, 2 and 4 list names as text, and silhouettes are hidden.
        if (Player.player.playmode == 0 || Player.player.playmode == 2 || Player.player.playmode == 4)
        {
            foreach (Text item in items)
                item.gameObject.SetActive(true);
            foreach (Image silhouette in sil)
                silhouette.gameObject.SetActive(false);

            // The window starts at six items and grows by one for each item that is already shown
            // or is garbage. The break keeps it inside the list, so up to six new names can be
            // placed.
            for (int i = 0; i < amount; i++)
            {
                if (i >= Player.player.items.Count) break;
                string name = Player.player.items[i].name;
                if (items.Find(item => item.name == name) == null && !name.Contains("garbage"))
                {
                    // The first slot with an empty name is free; if none is free, the item waits
                    // for a later rebuild.
                    Text check = items.Find(item => item.name.Length == 0);
                    if (check != null)
                    {
                        // The localization key is the scene name, an underscore and the item name;
                        // the first letter is then upper-cased.
                        check.text = LocalizedString.Localize(SceneManager.GetActiveScene().name + "_" + name);
                        if (check.text.Length > 0)
                            check.text = check.text.Substring(0, 1).ToUpper() + check.text.Substring(1);
                        // Playmode 2 scrambles the letters inside each word separately while
                        // keeping the word order and single spaces.
                        if (Player.player.playmode == 2)
                        {
                            string[] separators = new string[] { " " };
                            string[] words = check.text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
                            check.text = "";
                            bool wordWritten = false;
                            foreach (string word in words)
                            {
                                if (wordWritten) check.text += " ";
                                check.text += new string(Randomize(word.ToCharArray()));
                                wordWritten = true;
                            }
                        }
                        check.name = name;
                        // Playmode 4 mirrors the text horizontally. The scale is also reset here
                        // because Update shrinks the slots of found items.
                        check.transform.localScale = new Vector2((Player.player.playmode == 4) ? -1f : 1f, 1f);
                    }
                } else
                {
                    amount++;
                }
            }
        }
        else if (Player.player.playmode == 1)
        {
            foreach (Text item in items)
                item.gameObject.SetActive(false);
            for (int i = 0; i < amount; i++)
            {
                if (i >= Player.player.items.Count) break;
                string name = Player.player.items[i].name;
                if (sil.Find(item => item.name == name) == null && !name.Contains("garbage"))
                {
                    Image check = sil.Find(item => item.name.Length == 0);
                    if (check != null)
                    {
                        check.name = name;
                        Sprite s = Player.player.items[i].GetComponent<Image>().sprite;
                        check.sprite = s;
                        float w = s.textureRect.width;
                        float h = s.textureRect.height;
                        if (w < h)
                            check.transform.localScale = new Vector2(w / h, 1f);
                        else
                            check.transform.localScale = new Vector2(1f, h / w);
                        check.gameObject.SetActive(true);
                    }
                } else
                {
                    amount++;
                }
            }
        }
        else if (Player.player.playmode == 3)
        {
            foreach (Text item in items)
                item.gameObject.SetActive(false);
            differenceLabel.SetActive(true);
        }

        // The count includes garbage items; an empty list opens the win window.
        itemsleft.text = LocalizedString.Localize("itemsleft") + " " + Player.player.items.Count;
        if (Player.player.items.Count == 0)
            Win.wnd.Show();

    }

    /// <summary>
    /// Places the panels from offset, scaled from 1080 to the camera height. At offset 0 the bars
    /// sit at 1049.5 and the panel at 80.5 reference units. At offset 1 the bars are at 1110.5 and
    /// the panel at -80.5, both off-screen.
    /// </summary>
    void UpdatePanelPos()
    {
        float mod = Camera.main.pixelHeight / 1080f;
        Vector3 timerPos = timerpanel.transform.position;
        timerPos.y = (topOffset * offset * 2f - topOffset + 1080f) * mod;
        timerpanel.transform.position = timerPos;

        Vector3 scorePos = scorepanel.transform.position;
        scorePos.y = (topOffset * offset * 2f - topOffset + 1080f) * mod;
        scorepanel.transform.position = scorePos;

        Vector3 panelPos = panel.transform.position;
        panelPos.y = (-bottomOffset * offset * 2f  + bottomOffset) * mod;
        panel.transform.position = panelPos;

        // Score and timer layout is applied on the first frame and when the mode changes. Modes
        // below 2 have no timer, so the score is centred.
        if (this.gamemode != Player.player.mode)
        {
            this.gamemode = Player.player.mode;
            Vector2 scorePosition = new Vector2((Player.player.mode >= 2) ? this.defaultScorePosition.x : 0, scorepanel.GetComponent<RectTransform>().anchoredPosition.y);
            scorepanel.GetComponent<RectTransform>().anchoredPosition = scorePosition;
            timerpanel.SetActive((Player.player.mode >= 2));
        }
    }

    /// <summary>
    /// True when the current click has already been handled (bonus, zoom toggle, tooltip), so
    /// LateUpdate skips the wrong mark; LateUpdate clears it.
    /// </summary>
    bool bonusAdded;
	[HideInInspector]
	public int gamemode = -1;
    [HideInInspector]
    public GameObject differenceHOMask, differenceHO;

    /// <summary>
    /// Runs after every Update this frame, so click handlers have already had the chance to set
    /// bonusAdded. Only left releases between 12% and 95% of the screen height count, which
    /// excludes the bottom panel and the top bars.
    /// </summary>
    private void LateUpdate()
    {
        if (!tooltip.activeSelf && !disableWrong && !Player.player.pause && Input.GetMouseButtonUp(0) && Input.mousePosition.y > Camera.main.pixelHeight * 0.12f && Input.mousePosition.y < Camera.main.pixelHeight * 0.95f && offset == 0f)
        {
            if (!bonusAdded)
                AddWrong();
            // After a scored click the magnifier is closed and reopened, so its clone reflects the
            // scene after the find.
            if (bonusAdded && zoom.activeSelf)
            {
                Zoom();
                Zoom();
            }
            bonusAdded = false;
        }
    }

    GameObject zoom, zoomscene;

    /// <summary>
    /// Countdown in seconds; when it reaches zero, Update toggles the magnifier.
    /// </summary>
    float autoZoom;
    float zoomUp = 0f;
    void Update()
    {
        GameObject zoomactive = HiddenObjectScene.ActiveZoom();
        string zoomName = "";
        if (zoomactive != null)
            zoomName = zoomactive.name;

        // Inside either zoom area the zoom button is shown again; playmode 3 then hides it.
        switch (zoomName)
        {
            case "zoom_1_bg":
            case "zoom_2_bg":
                zoombutton.gameObject.SetActive(true);
                break;
            case "":
                break;
        }

        if (Player.player.playmode == 3) zoombutton.gameObject.SetActive(false);

        // Colours slots by reachability. With no zoom open, zoom-area items are yellow and the
        // rest white. With a zoom open, items of that zoom stay white and all others are grey.
        foreach (Text text in items)
        {
            text.color = Color.white;
            if (text.name.Contains("zoom_1") && zoomName != "zoom_1_bg")
                text.color = (zoomName == "") ? Color.yellow : Color.grey;
            else if (text.name.Contains("zoom_2") && zoomName != "zoom_2_bg")
                text.color = (zoomName == "") ? Color.yellow : Color.grey;
            else if (!text.name.Contains("zoom_") && zoomName != "")
                text.color = Color.grey;
        }

        if (autoZoom > 0f)
        {
            autoZoom -= Time.deltaTime;
            if (autoZoom <= 0f)
                Zoom();
        }

        // A right click or a pause closes the magnifier.
        if (Player.player.pause || Input.GetMouseButtonUp(1))
        {
            if (zoom.activeSelf)
                Zoom();
        }
        if (zoom.activeSelf && zoomscene != null)
        {
            Vector2 v = Input.mousePosition;
            float mod = Camera.main.pixelWidth / 1920f;
            float mody = Camera.main.pixelHeight / 1080f;
            // Maps the cursor to the clone's offset in reference units, with a correction for
            // screens wider than 16:9. On a 1920x1080 screen a cursor at (960, 540) gives (0, 0).
            zoomscene.transform.localPosition = new Vector2(1440f - (v.x * 1.5f / mody) + ((Camera.main.pixelWidth  / mody - 1920f) / 2f) * 1.5f, 810f - (v.y * 1.5f / mody));
            zoom.transform.position = v;
        }

        if (Player.player.items != null)
        {
            if (prevItems != Player.player.items.Count)
                UpdateItems();
        }

        // Slots of found items shrink toward zero scale, losing about twice their size per second,
        // until the rebuild frees them.
        if (Player.player.foundobjects.Count > 0)
        {
            foreach (Text item in items)
            {
                if (Player.player.foundobjects.Find(obj => obj.name == item.name) != null)
                    item.transform.localScale += (Vector3.zero - item.transform.localScale) * Time.deltaTime * 2f;
            }
            foreach (Image sobj in sil)
            {
                if (Player.player.foundobjects.Find(obj => obj.name == sobj.name) != null)
                    sobj.transform.localScale += (Vector3.zero - sobj.transform.localScale) * Time.deltaTime * 2f;
            }
        }

        // Dismissing the tooltip consumes the click, so it is not marked wrong.
        if (tooltip.activeSelf && Input.GetMouseButtonDown(0))
        {
            tooltip.SetActive(false);
            bonusAdded = true;
        }

        if (!Player.player.pause)
        {
            // Tutorials fire only on the frame offset crosses from positive to zero. Each one adds
            // its key to settings, so it is shown at most once.
            float prevoffset = offset;
            offset -= Time.deltaTime * 2f;

            if (offset <= 0f && prevoffset > 0f && !disableTutorial)
            {
                if (!Player.player.settings.Contains("tutorial0") && Player.player.playmode == 0)
                {
					Player.player.settings.Add("tutorial0");
					tooltip.SetActive(true);
					tooltip.transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize("tutorial0");
                }
                if (!Player.player.settings.Contains("tutorial3") && Player.player.playmode == 4)
                {
                    Player.player.settings.Add("tutorial3");
                    tooltip.SetActive(true);
                    tooltip.transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize("tutorial3");
                }
                if (!Player.player.settings.Contains("tutorial_puzzle_5"))
                {
                    if (SceneManager.GetActiveScene().name == "puzzle_5")
                    {
                        Player.player.settings.Add("tutorial_puzzle_5");
                        tooltip.SetActive(true);
                        tooltip.transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize("tutorial_puzzle_5");
                    }
                }

                if (!Player.player.settings.Contains("tutorial_solitaire"))
                {
                    if (SceneManager.GetActiveScene().name == "solitaire")
                    {
                        Player.player.settings.Add("tutorial_solitaire");
                        MessageBox.wnd.Show("tutorial_solitaire");
                    }
                }

                if (!Player.player.settings.Contains("tutorial1") && Player.player.playmode == 1)
                {
                    Player.player.settings.Add("tutorial1");
                    tooltip.SetActive(true);
                    tooltip.transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize("tutorial1");
                }
                if (!Player.player.settings.Contains("tutorial2") && Player.player.playmode == 2)
                {
                    Player.player.settings.Add("tutorial2");
                    tooltip.SetActive(true);
                    tooltip.transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize("tutorial2");
                }
            }
            if (offset < 0f) offset = 0f;

            // The total play time is kept in minutes.
            Player.player.time += Time.deltaTime / 60f;
            // Only modes 2 and above count down, and mode 3 is capped at 180 seconds. At zero,
            // both timeout choices fade out for one second and then reload this scene or load the
            // map.
            if (Player.player.playtime > 0 && Player.player.mode >= 2)
            {
                if (Player.player.mode == 3 && Player.player.playtime > 180f)
                    Player.player.playtime = 180f;
                Player.player.playtime -= Time.deltaTime;
                if (Player.player.playtime <= 0)
                {
                    Player.player.playtime = 0f;
                    MessageBox.wnd.Show("timeout", true, () =>
                    {
                        Fader.fader.fadein = true;
                        StartCoroutine(waitThenCallback(1f, () => SceneManager.LoadScene(SceneManager.GetActiveScene().name)));
                    }, () =>
                    {
                        Fader.fader.fadein = true;
                        StartCoroutine(waitThenCallback(1f, () => SceneManager.LoadScene("map")));
                    });
                }
            }
            // The hint meter fills from 0 to 1 in 60 seconds, or much faster for the player name
            // in the check below. It is clamped at 1, and the button is enabled only when the
            // meter is full.
            Player.player.hint += Time.deltaTime / 60f;
            if (Player.player.name == "C H E A T S")
                Player.player.hint += Time.deltaTime * 100f;
            if (Player.player.hint > 1) Player.player.hint = 1;
            hintbar.transform.localScale = new Vector2(Player.player.hint, 1f);
            hintbutton.interactable = (Player.player.hint == 1f);

            // Formats the remaining time as mm:ss. At 30 seconds or less the colour switches every
            // half second between white and light red.
            int min = (int)Mathf.Floor(Player.player.playtime / 60);
            int sec = ((int)Player.player.playtime) % 60;
            timer.text = string.Format("{0:D2}:{1:D2}", min, sec);
            timer.color = (Player.player.playtime > 30f) ? Color.white : (((int)(Player.player.playtime * 2f) % 2) == 0) ? Color.white : new Color(1f, 0.5f, 0.5f, 1f);
            score.text = LocalizedString.Localize("score") + " " + Player.player.gamescore.ToString();
        }else
        {
            // While paused the panels slide back out, capped at fully off-screen.
            offset += Time.deltaTime * 2f;
            if (offset > 1) offset = 1;
        }

        UpdatePanelPos();
    }
}
