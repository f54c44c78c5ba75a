/*
 * Replaces a Text component's text with its translation. The text present at Start becomes the
 * key, and LocalizeNow looks it up in the LocalizationLoader table for currentLanguage, keeping
 * the key when the lookup returns empty. Update repeats this whenever Settings.settings.lang
 * differs from the value last used.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedString : MonoBehaviour
{

	private string langID;
	private string key;
	public static string currentLanguage = "en";

	// Use this for initialization
	void Start ()
	{
		if (gameObject.GetComponent<Text> () == null) {
			Debug.Log ("LocalizedString no text component for :" + name);
			// Disabled when there is no Text component, so Update never runs.
			enabled = false;
			return;
		}
		key = gameObject.GetComponent<Text> ().text;
		LocalizeNow ();
	}

	public void UpdateFromKey (string theKey)
	{
		key = theKey;
		LocalizeNow ();
	}


	// localization helpers (use generally)
	public static string Localize1 (string key, bool returnEmpty = false)
	{
		if (returnEmpty)
			return "";
		return key;
	}

	public static string Localize (string key, bool returnEmpty = false)
	{
		// Table index per language code: fr is 1, de is 2, nl is 3, and any other code uses 0.
		switch (currentLanguage) {
		case "de":
			return LocalizationLoader.Localize (2, key, returnEmpty);
		case "fr":
			return LocalizationLoader.Localize (1, key, returnEmpty);
		case "nl":
			return LocalizationLoader.Localize (3, key, returnEmpty);
		default:
			return LocalizationLoader.Localize (0, key, returnEmpty);
		}
	} // always return localized


	void LocalizeNow ()
	{
		langID = Settings.settings.lang;
		string val = Localize (key);
		if (val.Length == 0)
			val = key;
		gameObject.GetComponent<Text> ().text = val;
	}

	// Update is called once per frame
	void Update ()
	{
		if (Settings.settings.lang != langID)
			LocalizeNow ();
	}
}
