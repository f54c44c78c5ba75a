/*
 * Runs the in-level pause window, reachable through Pause.wnd. Show raises the shared
 * Player.player.pause flag and the continue button lowers it again. Update eases t between 0.8 and
 * 1 and hides the window once it has shrunk back. The map button asks for confirmation, starts the
 * fade and loads the map scene one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Pause : MonoBehaviour
{
    public static Pause wnd;
    Button byes, bno, bok;
    
    float t;
    bool close = false;
    
    /// <summary>
    /// Waits the given time, then runs the callback once; Quit uses it so the fade can play before
    /// the scene changes.
    /// </summary>
    IEnumerator waitThenCallback(float time, UnityAction callback) 
    {
        yield return new WaitForSeconds(time);
        callback();
    }
    
    void Start()
    {
        wnd = this;
        gameObject.SetActive(false);
        transform.Find("continue").GetComponent<Button>().onClick.AddListener(OK);

        transform.Find("options").GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Sfx("btn");
            Options.wnd.Show();
        });

        // The difficulty button is wired only when the layout contains it, and the chosen mode is
        // written straight to Player.player.mode.
        if (transform.Find("difficulty") != null) {
            transform.Find("difficulty").GetComponent<Button>().onClick.AddListener(() => {
                AudioManager.Sfx("btn");
                Difficulty.wnd.Show((int mode) => {
                    Player.player.mode = mode;
                }, Player.player.mode);
            });
        }

        transform.Find("map").GetComponent<Button>().onClick.AddListener(Quit);
    }
    
    public void Quit()
    {
        AudioManager.Sfx("btn");
        MessageBox.wnd.Show("quitlevel", true, () => {
            Fader.fader.fadein = true;
            StartCoroutine(waitThenCallback(1f, () => {
                SceneManager.LoadScene("map");
            })); 
        });
    }
    
    public void Show()
    {
        Player.player.pause = true;
        gameObject.SetActive(true);
        close = false;
        
        // A t of 0.8 gives alpha 0 and scale 0.8, so the window starts invisible and slightly
        // shrunk.
        t = 0.8f;
        gameObject.GetComponent<CanvasGroup>().alpha = (t-0.8f)/0.2f;
        transform.localScale = new Vector2(t, t);
    }
    
    void OK()
    {
        AudioManager.Sfx("btn");
        Player.player.pause = false;
        close = true;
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
        
        // t moves by one per second, so each transition lasts 0.2 seconds; at t = 0.9 the alpha is
        // (0.9-0.8)/0.2 = 0.5 and the scale is 0.9.
        gameObject.GetComponent<CanvasGroup>().alpha = (t-0.8f)/0.2f;
        transform.localScale = new Vector2(t, t);
    }} // Pause
