/*
 * One-time intro panel: if prefix is already in the player's settings it disappears at once;
 * otherwise the game pauses until ok records prefix, saves and removes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class IntroButton1 : MonoBehaviour
{
    public Button ok;
    public string prefix="intro1";
    void Start()
    {
        if(Player.player.settings.Contains(prefix))
        {
            Destroy(gameObject);
            return;
        }
        Player.player.pause=true;
        ok.onClick.AddListener(()=>
        {
            Player.player.pause=false;
            Player.player.settings.Add(prefix);
            Player.player.Save();
            Destroy(gameObject);
        });
    }
}
