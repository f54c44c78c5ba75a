/*
 * Keeps app-wide options such as profile choice, volumes, display mode and cursor in one component
 * that survives scene loads. Awake keeps the first instance as Settings.settings and applies
 * defaults, then overrides them from settings.dat if it exists. It also starts reading the
 * language from a text file. Save writes the SettingsData subset of fields through
 * BinaryFormatter, and the kept instance saves itself when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class SettingsData
{
    public int profile;
    public float sound, music;
    public bool fullscreen, fullversion, customcursor;
    public int levelsPlayed;
    public bool appRated;
    public long lastAppRateTime;
}

public class Settings : MonoBehaviour
{
    public Texture2D cursor;

    public static Settings settings;
    public string lang;
    public int profile;
    public float sound, music;
    public bool fullscreen, customcursor, fullversion;
    public int levelsPlayed;
    public bool appRated;
    public long lastAppRateTime;
    public bool menuVisited;
    
    void Defaults() 
    {
        fullversion = false;
        menuVisited = false;
        profile = -1;
        sound = 1f;
        music = 0.4f;
        customcursor = false;
        fullscreen = true;
        // Values read from the file replace the defaults set above.
        Load();
    }

    public static void SetFullScreenMode(bool value)
    {
        // Nothing happens when the display is already in the requested mode. Windowed mode uses
        // 1366x768, and full screen uses 1920x1080.
        if (Screen.fullScreen == value) return;
        if (value == false)
        {
            Screen.SetResolution(1366, 768, false);
        }
        else
        {
            Screen.SetResolution(1920, 1080, true);
        }
        Screen.fullScreen = value;
    }
    
    void SettingsDataToSettings(SettingsData data) 
    {
        fullversion = data.fullversion;
        profile = data.profile;
        sound = data.sound;
        music = data.music;
        fullscreen = data.fullscreen;        
        customcursor = data.customcursor;        
        levelsPlayed = data.levelsPlayed;        
        appRated = data.appRated;   
        lastAppRateTime = data.lastAppRateTime;
    }
    
    SettingsData SettingsToSettingsData() 
    {
        return new SettingsData {  
            fullversion = fullversion,
            profile = profile,
            sound = sound,
            music = music,
            fullscreen = fullscreen,
            customcursor = customcursor,
            levelsPlayed = levelsPlayed,
            appRated = appRated,
            lastAppRateTime = lastAppRateTime
        };
    }
    
    public void Load()
    { 
        if (File.Exists(Application.persistentDataPath + "/settings.dat")) 
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            // Reading goes through SaveDataBinder, so a file naming any type it does not list is
            // refused as a SerializationException.
            var file = File.Open(Application.persistentDataPath + "/settings.dat", FileMode.Open);
            try
            {
                var data = (SettingsData)bf.Deserialize(file);
                SettingsDataToSettings(data);
                // The stored display mode is applied as soon as it is read.
                SetFullScreenMode(fullscreen);
            }
            catch (SerializationException e)
            {
                // A corrupt file, or one the binder refuses, leaves the defaults.
                Debug.LogException(e);
            }
            finally
            {
                file.Close();
            }
        }
        // The cursor is applied even when no file exists; customcursor false restores the system
        // cursor.
        Cursor.SetCursor(customcursor ? cursor : null, Vector2.zero, CursorMode.Auto);
    }
    
    public void Save()
    {
        var bf = new BinaryFormatter();
        var file = File.Create(Application.persistentDataPath + "/settings.dat");
        if (file == null) return;
        bf.Serialize(file, SettingsToSettingsData());
        file.Close();
    }

    /// <summary>
    /// Settings are written whenever the kept instance is destroyed, including when the app quits.
    /// A duplicate removing itself writes nothing.
    /// </summary>
    public void OnDestroy()
    {
        if (settings == this)
            Save();
    }
    
    void Update() 
    {}
    
    public IEnumerator LoadTextConfig() 
    {
        string filepath = Path.Combine(Application.streamingAssetsPath, "language.txt");
        string url = "file://" + filepath;
        var localFile = new WWW(url);
        yield return localFile;
        // Empty or unreadable content keeps the "en" that Awake set before starting this
        // coroutine.
        if (localFile != null && !string.IsNullOrEmpty(localFile.text)) {
            LocalizedString.currentLanguage = localFile.text;
            lang = localFile.text;
        
            if (string.IsNullOrEmpty(lang)) {
                LocalizedString.currentLanguage = "en";
                lang = "en";
            }
        }
    }
    
    void Awake()
    {   
        // A duplicate instance removes its component and returns before touching the language, so
        // only the kept instance starts the file read.
        if (settings == null)
        {
            settings = this;
            Defaults();
            DontDestroyOnLoad(this);
        } else 
        if (settings != this)
        {
            Destroy(this);
            return;
        }
        
        LocalizedString.currentLanguage = "en";
        lang = "en";
        StartCoroutine(LoadTextConfig());
    }} // Settings
