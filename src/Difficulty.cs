/*
 * Mode picker with three toggles that grows from 0.8 to 1 scale while fading in; the close button
 * makes it shrink back, deactivate and pass the chosen mode to the callback given to Show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class Difficulty : UIElement
{
    public static Difficulty wnd;
    Toggle timed;
    Toggle relaxed;
    Toggle hard;
    Button bok;

    float t;
    bool close;

    UnityAction<int> fnc;
    int mode;

    void Start()
    {
        wnd=this;
        gameObject.SetActive(false);
        timed=transform.Find("timed").GetComponent<Toggle>();
        relaxed=transform.Find("relaxed").GetComponent<Toggle>();
        hard=transform.Find("hard").GetComponent<Toggle>();
        bok=transform.Find("close").GetComponent<Button>();
        if(callback!=null)
        {
            callback();
        }
    }

    /// <summary>
    /// Modes are 1 relaxed, 2 timed, 3 hard; the close listener is replaced on each call so
    /// repeated Show calls do not stack handlers.
    /// </summary>
    public void Show(UnityAction<int> ok=null, int defaultMode=1)
    {
        mode=defaultMode;
        bok.onClick.RemoveAllListeners();
        bok.onClick.AddListener(OK);

        gameObject.SetActive(true);
        close=false;
        t=0.8f;
        relaxed.isOn=mode==1;
        timed.isOn=mode==2;
        hard.isOn=mode==3;
        fnc=ok;
        gameObject.GetComponent<CanvasGroup>().alpha=(t-0.8f)/0.2f;
        transform.localScale=new Vector2(t,t);
    }

    void OK()
    {
        AudioManager.Sfx("btn");
        close=true;
        bok.onClick.RemoveAllListeners();
    }

    void Update()
    {
        // If several toggles are on, the later check wins: hard over timed over relaxed.
        if(relaxed.isOn)
        {
            mode=1;
        }
        if(timed.isOn)
        {
            mode=2;
        }
        if(hard.isOn)
        {
            mode=3;
        }
        if(!close)
        {
            t+=Time.deltaTime;
            if(t>1)
            {
                t=1;
            }
        }
        else
        {
            t-=Time.deltaTime;
            if(t<0.8f)
            {
                t=0.8f;
                // The callback runs only after the close animation ends and the window is hidden.
                gameObject.SetActive(false);
                if(fnc!=null)
                {
                    fnc(mode);
                }
            }
        }
        // Alpha follows t linearly: 0.8 gives 0, 0.9 gives 0.5, 1 gives 1.
        gameObject.GetComponent<CanvasGroup>().alpha=(t-0.8f)/0.2f;
        transform.localScale=new Vector2(t,t);
    }
}
