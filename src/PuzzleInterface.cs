/*
 * Drives the in-level overlay of timer, score and hint bar, reachable through PuzzleInterface.gui.
 * Start finds the child objects it needs, and the optional ones are looked up only when present.
 * Each frame Update reads Player.player's pause flag to slide the panels in or out. It also
 * advances playtime and hint charge and redraws the timer and score text. Randomize shuffles
 * arrays for other code, and AddBonus spawns a flying bonus label that heads for the score.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class PuzzleInterface : MonoBehaviour
{    
    public static PuzzleInterface gui;
    Text timer, score;
    public Button hintbutton;
    GameObject hintbar;
    public GameObject panel, timerpanel, scorepanel, tooltip, bcontinue;
    List<Text> items;
    List<Image> sil;
    int prevItems = 0;
    float offset;
    float topOffset = 30.5f;
    float bottomOffset = 80.5f;
    public Text rules;
    public GameObject bonus;
    bool bonusAdded = false;

    /// <summary>
    /// Returns a shuffled copy and leaves source unchanged. Each step picks a random index in the
    /// untaken range [0, i) and moves the last untaken element into the gap. For example, [a,b,c]
    /// with a pick of 1 takes b and leaves [a,c] to draw from.
    /// </summary>
    public static T[] Randomize<T>(T[] source)
    {
        var indices = new List<T>();
        var list = new List<T>(source);

        for (int i = list.Count; i > 0; --i)
        {
            var val = UnityEngine.Random.Range(0, i);
            indices.Add(list[val]);
            list[val] = list[i-1];
        }

        return indices.ToArray();
    }
    
    public void AddBonus(Vector3 pos, int amount, string multiplier = "") {
        if (bonus == null) return;
        // Update clears this flag every frame, so at most one bonus label appears per frame.
        if (bonusAdded) return;
        bonusAdded = true;
        var b = GameObject.Instantiate(bonus);
        b.SetActive(true);
        b.transform.position = pos;
        b.transform.SetParent(transform);
        b.transform.Find("text").GetComponent<Text>().text = "+ " + amount.ToString();
        b.transform.Find("multiplier").GetComponent<Text>().text = multiplier + LocalizedString.Localize("bonus");
        // With no multiplier text the multiplier line is hidden completely.
        if (multiplier.Length == 0) b.transform.Find("multiplier").gameObject.SetActive(false);
        b.GetComponent<Bonus>().SetTargetPosition(score.transform.position, amount);
    }
    
    void Start()
    {
        gui = this;
        if (transform.Find("wrong") != null) transform.Find("wrong").gameObject.SetActive(false);
        if (transform.Find("panel/rules") != null) rules = transform.Find("panel/rules").GetComponent<Text>();
        if (transform.Find("bonus") != null) {
            bonus = transform.Find("bonus").gameObject;
            bonus.SetActive(false);
        }
        transform.Find("panel/pause").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Sfx("btn");
            Pause.wnd.Show();
        });
        if (transform.Find("panel/tooltip") != null) {
            tooltip = transform.Find("panel/tooltip").gameObject;
            tooltip.SetActive(false);
        }
        if (transform.Find("panel/continue") != null) {
            bcontinue = transform.Find("panel/continue").gameObject;
            bcontinue.SetActive(false);
        }
        
        hintbar = transform.Find("panel/hint/hintreload").gameObject;        
        
        hintbutton = transform.Find("panel/hint").GetComponent<Button>();
        hintbutton.onClick.AddListener(HintFnc);
        
        timerpanel = transform.Find("time").gameObject;
        scorepanel = transform.Find("score").gameObject;
        panel = transform.Find("panel").gameObject;
        
        timer = transform.Find("time/text").GetComponent<Text>();
        score = transform.Find("score/text").GetComponent<Text>();
        // An offset of 1 places the panels fully outside the screen, so they slide in when play
        // starts.
        offset = 1f;
        timer.text = "";
        score.text = "";
        
        UpdatePanelPos();
    }
    
    void HintFnc()
    {
        var name = SceneManager.GetActiveScene().name;
        AudioManager.Sfx("hint");
        // Only the puzzle_3 and puzzle_4 scenes empty the hint bar; in other scenes the button
        // just plays the sound.
        if (name == "puzzle_3") {
            Player.player.hint = 0f;
        }
        if (name == "puzzle_4") {
            Player.player.hint = 0f;
        }
    }
    
    void UpdatePanelPos()
    {
        // Positions use a 1080-pixel reference height, scaled by k to the camera. At offset 1 the
        // top panels sit at (61-30.5+1080)k = 1110.5k, above the screen, and at offset 0 they sit
        // at 1049.5k. The bottom panel moves from -80.5k to 80.5k.
        float k = Camera.main.pixelHeight / 1080f;
        var p = timerpanel.transform.position;
        p.y = (topOffset * offset * 2f-topOffset+1080f) * k;
        timerpanel.transform.position = p;

        p = scorepanel.transform.position;
        p.y = (topOffset * offset * 2f-topOffset+1080f) * k;
        scorepanel.transform.position = p;

        p = panel.transform.position;
        p.y = (-bottomOffset * offset * 2f+bottomOffset) * k;
        panel.transform.position = p;
    }
    
    void Update()
    {
        bonusAdded = false;
        if (tooltip != null && tooltip.activeSelf && Input.GetMouseButtonDown(0)) {
            tooltip.SetActive(false);
        }
        
        if (!Player.player.pause)
        {
            var prevOffset = offset;
            
            // Panels take 0.5 seconds to slide in.
            offset -= Time.deltaTime * 2f;
            // The tooltip appears only on the frame the panels finish sliding in, and only the
            // first time per scene. A "tutorial_" key with the scene name, added to the profile's
            // settings list, records that it was shown.
            if (offset <= 0f && prevOffset > 0f) { 
                var levelName = SceneManager.GetActiveScene().name;
                if (!Player.player.settings.Contains("tutorial_" + levelName))
                {
                    Player.player.settings.Add("tutorial_" + levelName);
                    if (tooltip != null) tooltip.SetActive(true);
                }
            }
            if (offset < 0f) offset = 0f;

            if (Player.player.name == "C H E A T S") {
                Player.player.hint += Time.deltaTime*100f;
            }
            
            Player.player.playtime += Time.deltaTime;
            Player.player.time += Time.deltaTime/60f;
            // The hint refills at 1/60 per second, so an empty bar is full again after one minute.
            // It is then capped at 1, and only a full bar enables the button.
            Player.player.hint += Time.deltaTime/60f;
            if (Player.player.hint > 1f) Player.player.hint = 1f;
            hintbar.transform.localScale = new Vector2(Player.player.hint, 1f);
            hintbutton.interactable = (Player.player.hint == 1f);
            
            // playtime counts in seconds, so 125 seconds shows as 02:05. Player.time gets the same
            // time in minutes.
            var sminutes = (int)Mathf.Floor(Player.player.playtime / 60f);   
            var sseconds = ((int)(Player.player.playtime)) % 60; 
            
            timer.text = string.Format("{0:D2}:{1:D2}",
                sminutes,
                sseconds);
            score.text = LocalizedString.Localize("score") + " " + Player.player.score.ToString();
        } else {
            // While paused, the panels slide back out at the same rate.
            offset += Time.deltaTime * 2f;
            if (offset > 1f) offset = 1f;
        }
        
        UpdatePanelPos();
    }} // PuzzleInterface
