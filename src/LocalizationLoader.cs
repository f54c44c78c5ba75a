/*
 * Loads a tab-separated table into per-language dictionaries on one persistent instance; Localize
 * looks up a key by language index, returning the key or an empty string when no loader exists or
 * the key is missing.
 */
using System.Collections.Generic;
using UnityEngine;

// Loads localization files

public class LocalizationLoader : MonoBehaviour
{
    /// <summary>
    /// Each value is both a dictionary index and, plus one, its column in the table.
    /// </summary>
    public enum Language
    {
        EN,
        FR,
        DE,
        NL,
    }

    public static LocalizationLoader localization = null;
    public TextAsset lang=null;
    public List<Dictionary<string, string>> dictionary = new List<Dictionary<string, string>>();


    /// <summary>
    /// currentLanguage must be 0 to 3; 2 reads the DE dictionary, and larger values throw from the
    /// list indexer.
    /// </summary>
    public static string Localize(int currentLanguage, string key, bool returnEmpty = false)
    {
        if (LocalizationLoader.localization == null)
        {
            if (returnEmpty)
            {
                return "";
            }
            else
            {
                return key;
            }
        }
        if (LocalizationLoader.localization.dictionary[currentLanguage].ContainsKey(key))
        {
            return LocalizationLoader.localization.dictionary[currentLanguage][key];
        }
        if (returnEmpty)
        {
            return "";
        }
        else
        {
            return key;
        }
    }

    private void LoadAsset(TextAsset asset)
    {
        // Splitting on newline alone leaves any carriage return attached to the last column.
        string[] lines=asset.text.Split(new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
        dictionary.Add(new Dictionary<string, string>());
        dictionary.Add(new Dictionary<string, string>());
        dictionary.Add(new Dictionary<string, string>());
        dictionary.Add(new Dictionary<string, string>());

        foreach(string line in lines)
        { 
            string[] rows = line.Split(new string[] {"\t"}, System.StringSplitOptions.None);
            // Only five-column rows, key then EN, FR, DE and NL text, are read; for a repeated key
            // the first row wins.
            if (rows.Length == 5)
            {
                if (dictionary[(int)Language.EN].ContainsKey(rows[0]) == false)
                {
                    dictionary[(int)Language.EN].Add(rows[0], rows[1]);
                    dictionary[(int)Language.FR].Add(rows[0], rows[2]);
                    dictionary[(int)Language.DE].Add(rows[0], rows[3]);
                    dictionary[(int)Language.NL].Add(rows[0], rows[4]);
                }
            }
        }
    }

    private void Awake()
    {
        // A later loader destroys itself, keeping the first one's dictionaries in use.
        if(localization!=null)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            localization=this;
            LoadAsset(lang);
        }
    }

}
