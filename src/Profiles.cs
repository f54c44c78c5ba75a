/*
 * Runs the profile picker window, with up to five save slots shown in five rows. Each refresh
 * loads every slot into the shared Player.player in turn, fills the rows and then resets its id to
 * -1. The window tracks the chosen slot in activeId and copies it to Settings.settings.profile on
 * select and on close. Creating, deleting and listing profiles all go through Player.Load, Save
 * and DeleteProfile by setting Player.player.id first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Profiles : MonoBehaviour
{
    public static Profiles wnd;
    
    List<GameObject> players, times, stars;
    List<Button> buttons;
    float t;
    bool close = false;
    GameObject selection;
    int activeId;
    
    void Start()
    {
        wnd = this;
        gameObject.SetActive(false);
        players = new List<GameObject>();
        times = new List<GameObject>();
        buttons = new List<Button>();
        stars = new List<GameObject>();
        
        activeId = -1;
        selection = transform.Find("selected").gameObject; 
        
        // The layout must contain child objects named player1 to player5, time1 to time5, stars1
        // to stars5 and profile1 to profile5.
        for(var i=1;i<=5;i++)
        {
            players.Add(transform.Find("player" + i).gameObject);
            times.Add(transform.Find("time" + i).gameObject);
            stars.Add(transform.Find("stars" + i).gameObject);
            buttons.Add(transform.Find("profile" + i).GetComponent<Button>());
        }
        
        transform.Find("select").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Sfx("btn");
            Settings.settings.profile = activeId;
            Settings.settings.Save();
            OK();
        });
        
        transform.Find("new").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Sfx("btn");
            NewGame.wnd.Show(true, (string name) => {
                // The first loop takes the lowest slot with no readable file. For example, with
                // files for slots 0 and 1 only, the new profile gets slot 2.
                var emptyId = -1;
                for(var i=0;i<5;i++) 
                {
                    Player.player.id = i;
                    if (!Player.player.Load()) 
                    { 
                        emptyId = i;
                        break;
                    }   
                }
                // The duplicate-name check runs second and overrides any free slot found, so an
                // existing name is refused even when a slot is free.
                for(var i=0;i<5;i++) {
                    Player.player.id = i;
                    if (Player.player.Load() && Player.player.name == name) 
                    { 
                        emptyId = -2;
                        break;
                    }
                }
                if (emptyId == -2) 
                {
                    MessageBox.wnd.Show("profileexist", false);
                    return;
                }
                if (emptyId == -1) 
                {
                    MessageBox.wnd.Show("toomanyprofiles", false);
                    return;
                }
                // Each Load above overwrote Player.player's fields, so they are reset before the
                // new profile is filled in and written.
                Player.player.Defaults();
                Player.player.id = emptyId;
                Player.player.name = name;
                Player.player.Save();
                Settings.settings.profile = emptyId;
                activeId = emptyId;
                Settings.settings.Save();
                OK();
                // Clearing id makes later Player.Save calls no-ops until a profile is chosen
                // again.
                Player.player.id = -1;
            });
        });
        
        transform.Find("delete").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Sfx("btn");
            MessageBox.wnd.Show("deleteprofile", true, () => {
                Player.player.id = activeId;
                Player.player.DeleteProfile();
                UpdateProfiles();
            });
        });
    }
    
    void UpdateProfiles()
    {
        // Every row is hidden first; only slots with a file are shown again.
        activeId = -1;
        var n = 0;
        for(var i=0;i<5;i++) 
        {
            players[i].SetActive(false);
            times[i].SetActive(false);
            stars[i].SetActive(false);
            buttons[i].gameObject.SetActive(false);
        }
        selection.SetActive(false);
        var firstFoundId = -1;
        for(var i=0;i<5;i++) {
            Player.player.id = i;
            if (Player.player.Load()) 
            { 
                if (firstFoundId == -1) firstFoundId = i;
                // Rows are packed with n, not indexed by slot. With files in slots 1 and 4, row 0
                // shows slot 1 and row 1 shows slot 4.
                players[n].SetActive(true);
                players[n].GetComponent<Text>().text = Player.player.name;
                
                // The time column shows the profile's score.
                times[n].GetComponent<Text>().text = Player.player.score.ToString();
                times[n].SetActive(true);     
                
                stars[n].GetComponent<Text>().text = Player.player.stars.ToString();
                stars[n].SetActive(true);
                
                buttons[n].gameObject.SetActive(true);  
                if (i==Settings.settings.profile) 
                { 
                    selection.transform.localPosition = buttons[n].transform.localPosition;
                    selection.SetActive(true); 
                    activeId = i;
                }
                // The copies give each listener its own row and slot. The for-loop variable is
                // shared across iterations, so capturing i directly would leave every button
                // holding its final value.
                int fn = n;
                int fi = i;
                // Show runs this method every time, so old listeners are removed to stop clicks
                // from stacking.
                buttons[n].onClick.RemoveAllListeners();
                buttons[n].onClick.AddListener(() => {
                    selection.SetActive(true);
                    selection.transform.localPosition = buttons[fn].transform.localPosition;
                    activeId = fi;
                    AudioManager.Sfx("btn");
                });
                n++;
            }   
        }
        // If the saved profile no longer exists, the first profile found becomes the selection and
        // is saved.
        if (activeId == -1 && firstFoundId != -1)
        {
            activeId = firstFoundId;
            Settings.settings.profile = activeId;
            Settings.settings.Save();
        }
        // After the loop Player.player still holds the last profile loaded, but with id -1 nothing
        // is saved over it.
        Player.player.id = -1;
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
        close = false;
        
        // The window grows in from scale 0.8 at alpha 0, as Update eases t toward 1.
        t = 0.8f;
        gameObject.GetComponent<CanvasGroup>().alpha = (t-0.8f)/0.2f;
        transform.localScale = new Vector2(t, t);
        UpdateProfiles();
    }
    
    void OK()
    {
        close = true;
        // Closing stores the selection in memory only; the select button is what writes it to
        // disk.
        Settings.settings.profile = activeId;
    }
    
    void Update()
    {
        if (!close) {
            t += Time.deltaTime;
            if (t > 1f) t = 1f;
        } else {
            t -= Time.deltaTime;
            if (t < 0.8f) {
                t = 0.8f;
                gameObject.SetActive(false);
            }
        }
        
        gameObject.GetComponent<CanvasGroup>().alpha = (t-0.8f)/0.2f;
        transform.localScale = new Vector2(t, t);
    }} // Profiles
