/*
 * Asks for a name in an animated dialog. Yes or ok go through Accept, which hands the text to the
 * stored callback only when it is not blank, and otherwise puts focus back on the input and stays
 * open. The no button closes the dialog through OK without calling the callback. Either way of
 * closing removes all button listeners, so each Show adds a fresh set.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGame : MonoBehaviour
{
	public static NewGame wnd;
	Button byes, bno, bok;
	float t;
	bool close;
	InputField input;
	/// <summary>
	/// The callback from Show, which receives the entered name.
	/// </summary>
	UnityEngine.Events.UnityAction<string> fnc;

	// Use this for initialization
	void Start()
	{
		wnd = this;
		gameObject.SetActive(false);

		byes = transform.Find("msgboxyes").GetComponent<Button>();
		bno = transform.Find("msgboxno").GetComponent<Button>();
		bok = transform.Find("msgboxok").GetComponent<Button>();
		input = transform.Find("InputField").GetComponent<InputField>();
	}

	public void Show(bool showCancel = true, UnityEngine.Events.UnityAction<string> ok = null, UnityEngine.Events.UnityAction cancel = null)
	{
		gameObject.SetActive(true);
		if (input != null)
		{
			input.ActivateInputField();
		}
		input.text = "";
		close = false;
		t = 0.8f;
		byes.onClick.AddListener(Accept);
		// Only the no button skips the name check, and any cancel callback is added to it after
		// OK.
		bno.onClick.AddListener(OK);
		bok.onClick.AddListener(Accept);
		bno.gameObject.SetActive(showCancel);
		byes.gameObject.SetActive(showCancel);
		bok.gameObject.SetActive(!showCancel);

		fnc = ok;
		if (cancel != null) { bno.onClick.AddListener(cancel); }

		gameObject.GetComponent<CanvasGroup>().alpha = (t - 0.8f) / 0.2f;
		transform.localScale = new Vector2(t, t);
	}

	void Accept()
	{
		// Spaces are removed only for this check: "  " is rejected, while " Ann " is accepted and
		// passed on with its spaces.
		string s = input.text.Replace(" ", "");

		// Without a callback, yes and ok cannot close the dialog, because they only refocus the
		// input.
		if (fnc != null && s.Length > 0)
		{
			AudioManager.Sfx("btn");
			fnc(input.text);
			close = true;
			byes.onClick.RemoveAllListeners();
			bno.onClick.RemoveAllListeners();
			bok.onClick.RemoveAllListeners();
		}
		else
		{
			if (input != null)
			{
				input.ActivateInputField();
			}
		}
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
		// Uses the same 0.8 to 1 animation as MessageBox: the alpha is (t - 0.8) / 0.2 and the
		// scale is t.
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
