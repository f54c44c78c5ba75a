/*
 * Sets up and runs a hidden-object scene. Start sorts the children of this object into zoom
 * panels, zoom buttons, shadows, crowd decoration and candidate items, then picks up to 15 items.
 * It gives each picked item a click handler that scores it and records it in both the scene's
 * items list and Player.player.items. Update feeds touch input into panning and pinch zooming of
 * this same transform, with CheckBounds keeping it covering the screen, and counts the seconds
 * since the last find for score multipliers. Found items are stored as sceneName_objectName keys
 * in Player.player.settings, and later selections skip them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HiddenObjectScene : MonoBehaviour {
    /// <summary>
    /// First instance to run Start; later instances leave it unchanged. The static helpers return
    /// null until it is set.
    /// </summary>
    public static HiddenObjectScene ho;
    /// <summary>
    /// Objects picked as findable items in this scene, added alongside the same entries in
    /// Player.player.items.
    /// </summary>
    [HideInInspector]
    public List<GameObject> items = new List<GameObject>(); // List of objects in scene

    /// <summary>
    /// Clickable zoom buttons cloned from the "zoom" template, named zoom_1_bg or zoom_2_bg, which
    /// are the same names as the panels they open.
    /// </summary>
    public List<GameObject> zoom = new List<GameObject>();
    /// <summary>
    /// Zoom panels taken from children named zoom_1_bg and zoom_2_bg; objects whose names contain
    /// zoom_1_ or zoom_2_ are moved into them.
    /// </summary>
    public List<GameObject> zoombg = new List<GameObject>(); // Zoom background

    /// <summary>
    /// Scale change per pixel of change in pinch distance.
    /// </summary>
    private static readonly float ZoomSpeedTouch = 0.005f;
    private static readonly float ZoomSpeedMouse = 0.5f;

    /// <summary>
    /// Seconds since the previous find, or since Start; advanced in Update, reset to 0 on each find
    /// and read for the score multiplier.
    /// </summary>
    private float lastTimeObjectFound;

    // Neither of these should be touched manually, Touch Control auto-updates these, FYI
    private int panFingerId;
    /// <summary>
    /// Both finger positions from the previous two-finger frame, compared with the current ones to
    /// get the change in pinch distance.
    /// </summary>
    private Vector2[] lastZoomPositions;
    private Vector3 lastPanPosition;
    /// <summary>
    /// Stays set while two fingers are down, so the first one-finger frame after a pinch re-anchors
    /// the pan instead of jumping.
    /// </summary>
    private bool wasZoomingLastFrame;

    /// <summary>
    /// Returns the zoom panel currently shown, or null when none is open or no scene instance
    /// exists.
    /// </summary>
    public static GameObject ActiveZoom() {
        if (ho == null)
            return null;

        return ho.zoombg.Find(t => t.activeSelf);
    }

    /// <summary>
    /// Looks up a zoom button by its GameObject name, for example "zoom_1_bg".
    /// </summary>
    public static GameObject ZoomButton(string zoomButton) {
        if (ho == null)
            return null;

        return ho.zoom.Find(zb => zb.name == zoomButton);
    }

    private void OnDestroy() {
        // A difficulty of -1 makes the next scene's Start call NewLevel with 0.
        Player.player.difficulty = -1; // reset difficulty so other complex don't inherit it any more (likely to be forgotten)
    }

    void HandleTouch() {
        if (Player.player.pause) return; // cannot zoom when paused

        // If zooming and panning, prioritize zooming!
        switch (Input.touchCount) {
            case 1:
            {
                // Only the first touch is read, and panning follows only the finger that began the
                // pan.
                var touch = Input.GetTouch(0);

                // Coming out of a pinch, the remaining finger becomes the new pan anchor, so the
                // view does not jump by the distance between the old anchor and this finger.
                if (wasZoomingLastFrame) {
                    lastPanPosition = touch.position;
                    panFingerId = touch.fingerId;
                }

                wasZoomingLastFrame = false;

                if (touch.phase == TouchPhase.Began) {
                    lastPanPosition = touch.position;
                    panFingerId = touch.fingerId;
                } else if (touch.fingerId == panFingerId && touch.phase == TouchPhase.Moved) {
                    PanCamera(touch.position);
                }

                break;
            }
            case 2:
            {
                var zoomPositions = new[] {Input.GetTouch(0).position, Input.GetTouch(1).position};

                // The first two-finger frame only records positions; scaling starts on the next
                // frame, once there is a previous distance to compare with.
                if (!wasZoomingLastFrame) {
                    lastZoomPositions = zoomPositions;
                    wasZoomingLastFrame = true;
                } else {
                    var currentMagnitude = Vector2.Distance(zoomPositions[0], zoomPositions[1]);
                    var prevMagnitude = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);

                    // Positive when the fingers spread. Example: the distance goes from 200 to 240
                    // pixels, giving an offset of 40, and ZoomCamera adds 40 × 0.005 = 0.2 to the
                    // scale.
                    var zoomOffset = currentMagnitude - prevMagnitude;

                    ZoomCamera(zoomOffset, ZoomSpeedTouch);

                    lastZoomPositions = zoomPositions;
                }

                break;
            }
            // No touches, or three or more: clears the pinch state so the next two-finger frame
            // starts fresh.
            default:
                wasZoomingLastFrame = false;
                break;
        }
    }

    void PanCamera(Vector3 newPos) {
        // Moves the content by the finger's screen-space delta so it follows the finger, then
        // clamps it to the screen.
        transform.position += newPos - lastPanPosition;
        lastPanPosition = newPos;

        CheckBounds();
    }

    /// <summary>
    /// Example: a scale of 1.4 plus a pinch step of 0.2 would reach 1.6 and is clamped to 1.5.
    /// </summary>
    void ZoomCamera(float offset, float speed) {
        // Scale is clamped to 1.0–1.5, so the view can never shrink below the screen.
        float zoomFactor = Mathf.Abs(transform.localScale.x) + offset * speed;
        if (zoomFactor > 1.5f)
            zoomFactor = 1.5f;
        if (zoomFactor < 1.0f)
            zoomFactor = 1.0f;
        // Keeps the mirror sign on x while y gets the unsigned factor, so after any zoom y equals
        // |x|.
        transform.localScale = new Vector2(Mathf.Sign(transform.localScale.x) * zoomFactor, zoomFactor);

        CheckBounds();
    }

    /// <summary>
    /// Clamps the position, treated as the content's centre in screen pixels, so the scaled content
    /// always covers the screen: its left edge stays at or left of 0 and its right edge at or right
    /// of the screen width. Example: a width of 1000 at scale 1.2 gives w = 1200, so x is kept
    /// within 400 to 600, and an x of 700 becomes 600.
    /// </summary>
    void CheckBounds() {
        float x = transform.position.x;
        float y = transform.position.y;
        // Width and height of the scaled content in pixels.
        float w = Mathf.Abs(transform.localScale.x) * Camera.main.pixelWidth;
        // Uses the x scale for the height as well; ZoomCamera sets y to |x|.
        float h = Mathf.Abs(transform.localScale.x) * Camera.main.pixelHeight;
        // corners
        if (x + w / 2 < Camera.main.pixelWidth) {
            x = Camera.main.pixelWidth - w / 2;
        }

        if (x - w / 2 > 0) {
            x = w / 2;
        }

        if (y + h / 2 < Camera.main.pixelHeight) {
            y = Camera.main.pixelHeight - h / 2;
        }

        if (y - h / 2 > 0) {
            y = h / 2;
        }

        transform.position = new Vector2(x, y);
    }

    /// <summary>
    /// Order matters here. Panels are collected before the buttons are cloned, because button
    /// clicks find panels by name, and frames and item handlers are built only after objects have
    /// been moved into panels.
    /// </summary>
    private void Start() {
        // Only the first instance becomes ho, so a second instance neither replaces it nor mirrors
        // the view.
        if (ho == null)
            ho = this;

        // Templates that are hidden right after lookup; their clones become zoom buttons and panel
        // frames.
        var prefabZoom = GameObject.Find("zoom");
        prefabZoom.SetActive(false);

        var prefabZoomFrame = GameObject.Find("zoomframe");
        prefabZoomFrame.SetActive(false);
        lastTimeObjectFound = 0;

        // The scene name prefixes every found-item key in Player.player.settings.
        var activeScene = SceneManager.GetActiveScene().name;

        // calculate playmode difficulty
        if (Player.player.difficulty == -1)
            Player.player.NewLevel(activeScene, 0); // newlvl, HO
        else
            Player.player.NewLevel(activeScene, Player.player.difficulty); // newlvl, HO

        var candidates = new List<GameObject>();
        // Upper limit on picks. Discarded objects don't count toward it, so fewer are taken only
        // when candidates run out.
        var itemCount = 15;
        // Mirror mode flips the x scale; the zoom and bounds code work on |x|, so they are
        // unaffected by the sign.
        if (Player.player.playmode == 4 && ho == this) // mirrored, only mirror once, sly
        {
            transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
        }

        // Get all objects and separate items and shadows
        List<Transform> itemChildren = new List<Transform>();
        // Panels start hidden and get a ZoomFrame, whose Show and Hide open and close them.
        foreach (Transform t in transform) {
            if (t.name == "zoom_1_bg" || t.name == "zoom_2_bg") {
                zoombg.Add(t.gameObject);
                t.gameObject.SetActive(false);
                t.gameObject.AddComponent<ZoomFrame>();
            }
        }

        // Each zoom marker is hidden and replaced by a button clone at its position, named after
        // the marker plus _bg so that it matches its panel.
        foreach (Transform t in transform) {
            if (t.name == "zoom_1" || t.name == "zoom_2") {
                t.gameObject.SetActive(false);

                var zoomImage = Instantiate(prefabZoom);
                zoomImage.transform.SetParent(transform);
                zoomImage.transform.position = t.position;
                zoomImage.SetActive(true);
                zoomImage.name = t.name + "_bg";
                zoom.Add(zoomImage);
            }
        }

        List<Transform> shadows = new List<Transform>();
        List<Transform> otherChildren = new List<Transform>();

        // Shadow names go to shadows, markers get a click handler, and everything except markers
        // and panels goes to otherChildren; the button clones share panel names, so they are left
        // out too.
        foreach (Transform child in transform) {
            if (child.name.Contains("_shadow")) // There is a shadow
                shadows.Add(child);
            else if (child.name == "zoom_1" || child.name == "zoom_2") {
                var zoomButton = zoom.Find(t => t.name == child.name + "_bg").GetComponent<Button>();

                // Opens the panel with this button's name only when no panel is already open, then
                // hides every zoom button while the panel is shown.
                zoomButton.onClick.AddListener(() => {
                    if (zoombg.Find(t => t.activeSelf) == null) {
                        zoombg.Find(t => t.name == zoomButton.name).GetComponent<ZoomFrame>().Show();

                        foreach (var zb in zoom)
                            zb.SetActive(false);
                    }
                });
            } else if (child.name != "zoom_1" && child.name != "zoom_2" && child.name != "zoom_1_bg" &&
                       child.name != "zoom_2_bg")
                otherChildren.Add(child);
        }

        // Objects named zoom_1_… or zoom_2_… move into their panel along with any matching
        // _shadow, so they show and hide with that panel.
        foreach (var child in otherChildren) {
            if (child.name.Contains("zoom_1_")) {
                var bg = zoombg.Find(t => t.name == "zoom_1_bg");
                child.transform.SetParent(bg.transform);
                var sh = shadows.Find(t => t.name == child.name + "_shadow");

                if (sh != null)
                    sh.SetParent(bg.transform);
            }

            if (child.name.Contains("zoom_2_")) {
                var bg = zoombg.Find(t => t.name == "zoom_2_bg");
                child.transform.SetParent(bg.transform);
                var sh = shadows.Find(t => t.name == child.name + "_shadow");

                if (sh != null)
                    sh.SetParent(bg.transform);
            }

            if (!child.name.Contains("_shadow"))
                itemChildren.Add(child);
        }

        // Each panel gets a frame clone. Its close button is moved directly under the panel, and
        // clicking it hides panels through ZoomFrame.Hide and shows the zoom buttons again.
        foreach (var bg in zoombg) {
            var zoomFrame = Instantiate(prefabZoomFrame);
            zoomFrame.transform.SetParent(bg.transform);
            zoomFrame.transform.position = bg.transform.position;
            zoomFrame.transform.localScale = Vector3.one;
            var zoomFrameClose = zoomFrame.transform.Find("close").gameObject;
            zoomFrameClose.transform.SetParent(bg.transform);
            zoomFrameClose.GetComponent<Button>().onClick.AddListener(() => { ActivateZoomButtons(false); });
            zoomFrame.SetActive(true);
        }

        // Crowd objects never become items: they ignore clicks and each one is shown with a chance
        // of 49 in 100, because Random.Range(0, 100) returns 0 to 99.
        foreach (var item in itemChildren) {
            if (item.name.Contains("crowd")) {
                item.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
                item.gameObject.SetActive(Random.Range(0, 100) > 50);
            } else
                candidates.Add(item.gameObject);
        }

        // Randomly select our available items
        var chosenItems = 0;
        // Counters that allow at most one garbage, one zoom_1 and one zoom_2 item across all
        // picks.
        var garbage = 0;
        var zoom1 = 0;
        var zoom2 = 0;

        // Each pass tries, in order, an unfound garbage item, then an unfound zoom_1 item, then a
        // zoom_2 item, then an unfound plain item. Every zoom and plain try makes up to 100 random
        // draws, and if all of them fail, any remaining candidate is taken.
        while (candidates.Count > 0 && chosenItems < itemCount) {
            GameObject obj = null;

            var attempts = 0;
            // Scans in list order rather than at random, and takes the first garbage object that
            // has no settings key.
            if (garbage < 1) {
                foreach (var chk in candidates) {
                    if (chk.name.Contains("garbage_") &&
                        !Player.player.settings.Contains(activeScene + "_" +
                                                         chk.name)) // Will only return false if we quit out of the HO midway.
                    {
                        obj = chk;
                        break;
                    }
                }
            }

            if (obj != null)
                garbage += 1;

            attempts = 0;
            // Zoom items are skipped in ITEMS play mode.
            if (zoom1 < 1 && obj == null && Player.player.playmode != (int) Player.PlayMode.ITEMS) {
                while (attempts++ < 100) {
                    obj = candidates[Random.Range(0, candidates.Count)];
                    if (!Player.player.settings.Contains(activeScene + "_" + obj.name) &&
                        obj.name.Contains("zoom_1_")) {
                        zoom1 += 1;
                        break;
                    }

                    obj = null;
                }
            }

            attempts = 0;
            if (zoom2 < 1 && obj == null && Player.player.playmode != (int) Player.PlayMode.ITEMS) {
                while (attempts++ < 100) {
                    obj = candidates[Random.Range(0, candidates.Count)];
                    if (!Player.player.settings.Contains(activeScene + "_" + obj.name) &&
                        obj.name.Contains("zoom_2_")) {
                        zoom2 += 1;
                        break;
                    }

                    obj = null;
                }
            }

            attempts = 0;
            if (obj == null) {
                while (attempts++ < 100) {
                    obj = candidates[Random.Range(0, candidates.Count)];
                    if (!obj.name.Contains("garbage") && !obj.name.Contains("zoom") &&
                        !Player.player.settings.Contains(activeScene + "_" + obj.name))
                        break;
                    obj = null;
                }
            }

            // This fallback may pick a garbage, zoom or already-found object.
            if (obj == null)
                obj = candidates[Random.Range(0, candidates.Count)];

            // Objects within 20 pixels of the screen's left or right edge are dropped from the
            // candidates and don't count toward itemCount.
            if (obj != null && obj.transform.position.x < 20f || obj.transform.position.x > Camera.main.pixelWidth - 20
            ) // Object is out of bounds?
            {
                candidates.Remove(obj);
                items.Remove(obj);
                continue;
            }

            // Check to see if the object has a shadow
            var shadow = shadows.Find(so => so.name == obj.name + "_shadow");

            // Objects below -360 in anchored y are destroyed together with their shadow and are
            // not counted.
            if (obj.GetComponent<RectTransform>().anchoredPosition.y <
                -360) // This check is performed in case something bugged and the item spawned weirdly
            {
                Destroy(obj);

                if (shadow != null)
                    Destroy(shadow.gameObject);

                candidates.Remove(obj);
                items.Remove(obj);
                continue;
            }

            // Removing the pick stops it from being drawn again; whatever remains in candidates at
            // the end is made unclickable.
            candidates.Remove(obj);

            // If the object has a shadow, don't make the shadow want clicked, just the object
            if (shadow != null)
                shadow.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;

            // Clicks go through this Button, and Transition.None keeps the object's look
            // unchanged.
            var b = obj.AddComponent<Button>();
            b.transition = Selectable.Transition.None;

            b.onClick.AddListener(() => {
                var howManyItemsFound = 0;
                // Only the first 6 entries of Player.player.items, or 7 when a garbage item is
                // among them, count as currently listed. After the reordering below, garbage and
                // zoom items fill the front.
                var numSilhouettes = 6;

                if (Player.player.items.Find(o => o.name.Contains("garbage")))
                    numSilhouettes += 1;

                // howManyItemsFound rises by one for each entry passed, so it tracks the entry's
                // position, and a non-garbage object matches only among the first numSilhouettes
                // entries. A garbage object matches on the first pass.
                for (var i = 0; i < Player.player.items.Count; i++) {
                    if (howManyItemsFound < numSilhouettes && Player.player.items[i] == obj || obj.name.Contains(
                            "garbage")) // Player clicked on an item, and should mark as found
                    {
                        // While a panel is open, clicking an object outside that panel's group
                        // ends the handler without scoring.
                        var activeZoomButton =
                            zoombg.Find(bg => bg.activeSelf); // Check if we are currently viewing a zoom frame

                        // Check to make sure there's no incorrect zooms -- This is done by filename, so fragile. :D
                        if (activeZoomButton && activeZoomButton.name.Contains("zoom_1") &&
                            !obj.name.Contains("zoom_1") ||
                            activeZoomButton && activeZoomButton.name.Contains("zoom_2") &&
                            !obj.name.Contains("zoom_2"))
                            break; // looked at the wrong zoom. Oops.

                        AudioManager.Sfx("found"); // Play found sfx


                        // Silhouette mode keeps the shadow and skips FoundObject.
                        if (Player.player.playmode != (int) Player.PlayMode.SILHOUETTE) {
                            if (shadow != null)
                                Destroy(shadow.gameObject);
                            obj.AddComponent<FoundObject>();
                        }

                        // Disabling the button and dropping its listeners makes each object score
                        // at most once.
                        b.enabled = false;
                        b.onClick.RemoveAllListeners();

                        // Points calculation for found object
                        float multi = 1;
                        string message = ""; // x2 if found under 2s, x1.5 if found under 4s
                        // Example: a find 1.5 s after the previous one gives 200 points, at 3 s
                        // 150, and at 5 s 100; garbage always gives 500. The 2x check runs after
                        // the 1.5x check, so it overrides it.
                        var points = 100;

                        if (lastTimeObjectFound < 4) {
                            multi = 1.5f;
                            message = "1.5X ";
                        }

                        if (lastTimeObjectFound < 2) {
                            multi = 2;
                            message = "2 X ";
                        }

                        if (obj.name.Contains("garbage")) {
                            multi = 5;
                            message = "5 X ";
                        } else
                            howManyItemsFound += 1;

                        // Show message, hooray!
                        HOInterface.gui.AddBonus(obj, (int) (points * multi), message);
                        // This key makes later selections in this scene skip the object.
                        Player.player.settings.Add(activeScene + "_" + obj.name);

                        lastTimeObjectFound = 0;
                        break;
                    } else
                        howManyItemsFound += 1;
                }
            });

            Player.player.items.Add(obj);
            items.Add(obj);

            chosenItems += 1;
        }


        // Moves every garbage and zoom entry to the front, keeping their relative order, and puts
        // the rest after them. Example: [a, zoom_1_x, b, garbage_y] becomes [zoom_1_x, garbage_y,
        // a, b].
        var orderedItems = new List<GameObject>();
        while (true) {
            var item = Player.player.items.Find(
                o => o.name.Contains("garbage") || o.name.Contains("zoom"));
            if (item == null)
                break;
            orderedItems.Add(item);
            Player.player.items.Remove(item);
        }

        foreach (var item in Player.player.items)
            orderedItems.Add(item);
        Player.player.items = orderedItems;

        // Turn off buttons on non-visible items so they cannot be clicked
        foreach (var o in candidates) {
            o.AddComponent<CanvasGroup>().blocksRaycasts = false;
            var s = transform.Find(o.name + "_shadow");

            if (s != null)
                s.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // Passing true hides the panels directly rather than through ZoomFrame.Hide, and then the
        // zoom buttons are shown.
        ActivateZoomButtons(true);
    }

    /// <summary>
    /// Hides every panel (directly when hidezooms is true, otherwise through ZoomFrame.Hide) and
    /// every button. A button is shown again only while its group still has an item in
    /// Player.player.items without FoundObject. Example: once the only zoom_2 item is found,
    /// closing its panel leaves the zoom_2 button hidden.
    /// </summary>
    private void ActivateZoomButtons(bool hidezooms = false) {
        if (hidezooms)
            foreach (var z in zoombg)
                z.SetActive(false);
        else
            foreach (var z in zoombg)
                z.GetComponent<ZoomFrame>().Hide();

        foreach (var z in zoom)
            z.SetActive(false);

        foreach (var zb in zoom) {
            // Show zoom button when item is in inventory
            if (zb.name.Contains("zoom_1"))
                if (Player.player.items.Find(item =>
                    item.name.Contains("zoom_1") && item.GetComponent<FoundObject>() == null))
                    zb.SetActive(true);

            if (zb.name.Contains("zoom_2"))
                if (Player.player.items.Find(item =>
                    item.name.Contains("zoom_2") && item.GetComponent<FoundObject>() == null))
                    zb.SetActive(true);
        }
    }

    private void Update() {
        HandleTouch();
        // Runs every frame, paused ones included, because only HandleTouch checks pause.
        lastTimeObjectFound += Time.deltaTime; // Keep track of time to earn multipliers
    }
}
