/*
 * Runs the options window. Show copies the current Settings into the sliders and toggles and
 * rebinds the fullscreen toggle. While the window is active, Update writes the slider values back
 * into Settings every frame. This makes volume changes take effect at once, for example through
 * MusicManager.Update. The toggles are stored only when the close button runs OK, which also
 * starts the closing animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
	public static Options wnd;
	float t;
	bool close;
	// Use this for initialization
	void Start()
	{
		wnd = this;
		gameObject.SetActive(false);

		transform.Find("close").GetComponent<Button>().onClick.AddListener(OK);
		transform.Find("customcursor").GetComponent<Toggle>().onValueChanged.AddListener(
			(bool c) =>
			{
				AudioManager.Sfx("btn");
				// A null texture puts back the system cursor.
				Cursor.SetCursor(c ? Settings.settings.cursor : null, Vector2.zero, CursorMode.Auto);
			});
	}

	public void Show()
	{
		transform.SetAsLastSibling();
		gameObject.SetActive(true);
		close = false;
		t = 0.8f;
		gameObject.GetComponent<CanvasGroup>().alpha = (t - 0.8f) / 0.2f;
		transform.localScale = new Vector2(t, t);

		transform.Find("soundvolume").GetComponent<Slider>().value = Settings.settings.sound;
		transform.Find("musicvolume").GetComponent<Slider>().value = Settings.settings.music;
		transform.Find("fullscreen").GetComponent<Toggle>().isOn = Settings.settings.fullscreen;
		// Setting isOn to a different value calls the listener added in Start, which applies the
		// cursor and plays the button sound.
		transform.Find("customcursor").GetComponent<Toggle>().isOn = Settings.settings.customcursor;

		// Removing the old listener before adding the new one keeps a single fullscreen listener
		// no matter how often Show runs.
		transform.Find("fullscreen").GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
		transform.Find("fullscreen").GetComponent<Toggle>().onValueChanged.AddListener(
			(bool c) =>
			{
				AudioManager.Sfx("btn");
				Settings.SetFullScreenMode(c);
			});
	}

	void OK()
	{
		AudioManager.Sfx("btn");
		close = true;

		// Only the toggles are stored here, because the sliders have already been written to
		// Settings by Update.
		Settings.settings.fullscreen = transform.Find("fullscreen").GetComponent<Toggle>().isOn;
		Settings.settings.customcursor = transform.Find("customcursor").GetComponent<Toggle>().isOn;
	}

	void Update()
	{
		// Update runs only while the window is active, so the sliders write to Settings only while
		// it is showing.
		Settings.settings.sound = transform.Find("soundvolume").GetComponent<Slider>().value;
		Settings.settings.music = transform.Find("musicvolume").GetComponent<Slider>().value;

		if (!close)
		{
			t += Time.deltaTime;
			if (t > 1) t = 1;
		}
		else
		{
			t -= Time.deltaTime;
			if (t < 0.8f)
			{
				t = 0.8f;
				gameObject.SetActive(false);
			}
		}
		gameObject.GetComponent<CanvasGroup>().alpha = (t - 0.8f) / 0.2f;
		transform.localScale = new Vector2(t, t);
	}
}
