/*
 * Shows a localized modal message box with either yes/no or a single ok button. Start hides the
 * box and registers wnd, so Show only works after Start has run. Every button closes the box
 * through OK, which removes all listeners so the next Show starts clean. Update moves t toward 1
 * while the box is open and back to 0.8 while it closes, driving both the alpha and the scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
	public static MessageBox wnd;
	Button byes, bno, bok;
	float t;
	bool close;

	// Use this for initialization
	void Start()
	{
		wnd = this;
		gameObject.SetActive(false);

		byes = transform.Find("msgboxyes").GetComponent<Button>();
		bno = transform.Find("msgboxno").GetComponent<Button>();
		bok = transform.Find("msgboxok").GetComponent<Button>();
	}

	public void Show(string text, bool showCancel = true, UnityEngine.Events.UnityAction ok = null, UnityEngine.Events.UnityAction cancel = null)
	{
		transform.SetAsLastSibling();
		gameObject.SetActive(true);

		transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize(text);
		close = false;
		t = 0.8f;
		// OK goes on every button so any press closes the box, and the optional callbacks are
		// added after it.
		byes.onClick.AddListener(OK);
		bno.onClick.AddListener(OK);
		bok.onClick.AddListener(OK);
		bno.gameObject.SetActive(showCancel);
		byes.gameObject.SetActive(showCancel);
		bok.gameObject.SetActive(!showCancel);

		if (ok != null) { byes.onClick.AddListener(ok); bok.onClick.AddListener(ok); }
		if (cancel != null) { bno.onClick.AddListener(cancel); }

		// At t = 0.8 the alpha is 0 and the scale is 0.8, and at t = 0.9 the alpha is 0.5. The box
		// is fully shown after 0.2 s.
		gameObject.GetComponent<CanvasGroup>().alpha = (t - 0.8f) / 0.2f;
		transform.localScale = new Vector2(t, t);
	}

	void OK()
	{
		AudioManager.Sfx("btn");
		close = true;
		byes.onClick.RemoveAllListeners();
		bno.onClick.RemoveAllListeners();
		bok.onClick.RemoveAllListeners();
	}

	void Update()
	{
		if (!close)
		{
			t += Time.deltaTime;
			if (t > 1) t = 1;
		}
		else
		{
			t -= Time.deltaTime;

			// Closing runs the same animation in reverse, and the box is turned off once t falls
			// below 0.8.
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
