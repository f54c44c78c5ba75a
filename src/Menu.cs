/*
 * Runs the main menu. Play reloads the profile selected in Settings. A profile without "gamestart"
 * has its settings cleared, gets a difficulty chosen and goes to the intro, and any other profile
 * goes to the map. Update keeps the menu music on, greets the loaded profile, and opens the name
 * dialog when no profile exists (profile -1), which then creates profile 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
	Text profile;
	int prevProfile;

	IEnumerator waitThenCallback(float time, UnityEngine.Events.UnityAction callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	// Use this for initialization
	void Start()
	{
		transform.Find("play").GetComponent<Button>().onClick.AddListener(
			() =>
			{
				AudioManager.Sfx("btn");

				// The player is reset before Load reads the profile selected in Settings.
				Player.player.Defaults();
				Player.player.id = Settings.settings.profile;
				Player.player.Load();

				if (!Player.player.settings.Contains("gamestart"))
				{
					// A player with this exact name starts with 100 stars.
					if (Player.player.name == "C H E A T S")
						Player.player.stars = 100;

					// The settings list is emptied here, and Map.Start adds "gamestart" later.
					Player.player.settings.Clear();
					Player.player.Save();

					Difficulty.wnd.Show((int mode) =>
							{
							Fader.fader.fadein = true;
							Player.player.mode = mode;
							Player.player.Save();

							StartCoroutine(waitThenCallback(1f, () =>
									{
									SceneManager.LoadScene("intro");
									}));
							},
							1);
				}
				else
				{
					Fader.fader.fadein = true;
					StartCoroutine(waitThenCallback(1f, () =>
									{
									SceneManager.LoadScene("map");
									}));
				}
					
			});

		transform.Find("quit").GetComponent<Button>().onClick.AddListener(() =>
		{
			AudioManager.Sfx("btn");
			MessageBox.wnd.Show("quittext", true,
					() =>
					{
					Debug.Log("Quit");
					Application.Quit();
					});
		});
		transform.Find("options").GetComponent<Button>().onClick.AddListener(() =>
				{
				AudioManager.Sfx("btn");
				Options.wnd.Show();
				});
		transform.Find("profiles").GetComponent<Button>().onClick.AddListener(() =>
				{
				AudioManager.Sfx("btn");
				Profiles.wnd.Show();
				});

		profile = transform.Find("profiles/profile").GetComponent<Text>();
		// -2 never equals a profile value, not even -1 for none, so the first Update with a
		// profile selected loads it and fills in the greeting.
		prevProfile = -2;
		profile.text = "";
	}

	// Update is called once per frame
	void Update()
	{
		// PlayMusic leaves the track alone if it is already the current one, so calling it every
		// frame does not restart the music.
		MusicManager.manager.PlayMusic("menu");
		
		if (prevProfile != Settings.settings.profile && Settings.settings.profile != -1)
		{
			Player.player.id = Settings.settings.profile;
			Player.player.Load();
			profile.text = LocalizedString.Localize("welcome") + " " + Player.player.name;
		}

		// The check on activeSelf stops the dialog from being opened again on every frame while it
		// is already showing.
		if (!NewGame.wnd.gameObject.activeSelf && Settings.settings.profile == -1)
		{
			NewGame.wnd.Show(false, (string name) =>
					{
					Settings.settings.profile = 0;
					Player.player.id = 0;
					Player.player.name = name;
					Settings.settings.Save();
					Player.player.Save();
					});
		}
	}
}
