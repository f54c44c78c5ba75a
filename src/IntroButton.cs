/*
 * On click, starts the screen fade, disables the button so it cannot fire twice, and loads scene
 * "ho1" after one second, the time the fader needs to become fully opaque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class IntroButton : MonoBehaviour
{
    private IEnumerator waitThenCallback(float time, UnityAction callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Fader.fader.fadein=true;
            GetComponent<Button>().interactable=false;
            StartCoroutine(waitThenCallback(1,()=>
            {
                SceneManager.LoadScene("ho1");
            }));
        });
    }
}
