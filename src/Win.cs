/*
 * Level-complete window. Show pauses play and activates it. Update then fades it in over one
 * second and counts the displayed score from 0 up to the game score over two seconds. Continue
 * records the level, adds a star, saves, starts the fader and loads the map scene one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Win : MonoBehaviour
{
    public static Win wnd;

    private void Start()
    {
        wnd = this;

        this.gameObject.SetActive(false);

        cg = GetComponent<CanvasGroup>();

        transform.Find("continue").GetComponent<Button>().onClick.AddListener(() =>
        {
            Player.player.LevelComplete(SceneManager.GetActiveScene().name);
            Player.player.stars++;

            Player.player.Save();

            Fader.fader.fadein = true;

            // Disabled so further clicks during the one-second wait can't record the level again.
            transform.Find("continue").GetComponent<Button>().interactable = false;

            StartCoroutine(waitThenCallback(1.0f, () => SceneManager.LoadScene("map")));
        });
    }

    private IEnumerator waitThenCallback(float time, UnityEngine.Events.UnityAction callback)
    {
        yield return new WaitForSeconds(time);

        callback();
    }

    private CanvasGroup cg;

    public void Show()
    {
        cg.alpha = 0.0f;
        Player.player.pause = true;

        wnd.gameObject.SetActive(true);

        AudioManager.Sfx("win");

        score = 0.0f;
    }

    private float score;

    private void Update()
    {
        cg.alpha += Time.deltaTime;

        if (cg.alpha > 1.0f)
            cg.alpha = 1.0f;

        score += Time.deltaTime;

        if (score > 2.0f)
            score = 2.0f;

        // With score at 1.0 and a gamescore of 500, the text shows 250.
        int k = (int)(Player.player.gamescore * score / 2.0f);

        transform.Find("score").GetComponent<Text>().text = k.ToString();
    }
}
