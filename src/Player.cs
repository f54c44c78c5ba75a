/*
 * Keeps the player profile and the state of the current level in one component that survives scene
 * loads. Awake keeps the first instance as Player.player, and Start resets fields before loading
 * the profile for the current id. Load and Save move only the PlayerData subset of fields through
 * BinaryFormatter, using one file per numeric id under the persistent data path. SaveDataBinder
 * limits which type names a loaded file may contain, and Save does nothing while id is -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class StringIntPair 
{
    public string id;
    public int count;
}

[System.Serializable]
public class PlayerData
{
    public string name;
    public float time;
    public int tutorial;
    public int score;
    public int stars;
    public int mode;
    public List<string> settings;
    public List<StringIntPair> levels;
} // PlayerData

public class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Returning null lets the formatter load the listed types in its usual way. Any other type
    /// name throws, which stops deserialization of the whole file.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == "PlayerData" || typeName == "StringIntPair" || typeName == "SettingsData" ||
            typeName.StartsWith("System.Collections.Generic.List`1[[System.String,") ||
            typeName.StartsWith("System.Collections.Generic.List`1[[StringIntPair,"))
        {
            return null;
        }
        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
} // SaveDataBinder

public class Player : MonoBehaviour
{
    /// <summary>
    /// Play modes read by HiddenObjectScene: ITEMS lists item names, SILHOUETTE keeps found items'
    /// shadows.
    /// </summary>
    public enum PlayMode
    {
        ITEMS = 0,
        SILHOUETTE = 3,
    }

    /// <summary>
    /// Holds the instance kept by Awake, which other windows and scenes read directly.
    /// </summary>
    public static Player player;
    
    public string name;
    public float time;
    public int id;
    public int tutorial;
    public List<string> settings;
    public List<StringIntPair> levels;
    public int score;
    public int gamescore;
    public int stars;
    public bool pause;
    public float playtime;
    /// <summary>
    /// Hint charge runs from 0 to 1. PuzzleInterface refills it over time, and the hint button
    /// empties it.
    /// </summary>
    public float hint;
    public List<GameObject> items;
    public List<GameObject> foundobjects;

    public string playlevel;
    public int playmode;
    public int difficulty;
    public int mode;
    
    public Vector3 mapPosition;
    
    public int activeSlot = 0;

    public void UnlockLevel(string id) 
    {
        // Unlocking an id that is already listed does nothing, so the list holds at most one entry
        // per id.
        if (levels.Find((level) => { return level.id == id; }) != null) return;

        var r = new StringIntPair();
        r.count = 0;
        r.id = id;
        levels.Add(r);
    }

    /// <summary>
    /// Resets the per-level state. The hint starts full, playtime starts at 600 seconds, both
    /// object lists are new and the level score is zero.
    /// </summary>
    public void NewLevel(string id, int _difficulty)
    {
        playlevel = id;
        
        hint = 1f;
        playtime = 600f;
        items = new List<GameObject>();
        foundobjects = new List<GameObject>();
        difficulty = _difficulty;
        gamescore = 0;
        
        if (levels.Find((level) => { return level.id == id;}) != null) 
        {
            difficulty = _difficulty;
        }
        
        // playmode receives the same value as difficulty.
        playmode = _difficulty;
    }
    
    public void LevelComplete(string id)
    {
        // Completing a level that was never unlocked first adds it with count 0, so the first
        // completion leaves its count at 1.
        UnlockLevel(id);
        var r = levels.Find((level) => { return level.id == id; });
        if (r != null) 
        {
            r.count += 1;
        }
    }
    
    void Start()
    {
        Defaults();
        Load();
    }
    
    public void Defaults()
    {
        levels = new List<StringIntPair>();
        settings = new List<string>();
        
        // An id of -1 means no profile is selected, which also makes Save return without writing.
        id = -1;
        name = "player";
        time = 0;
        tutorial = 0;
        score = 0;
        difficulty = -1;
        stars = 0;
        mode = 1;
    }
    
    void PlayerDataToPlayer(PlayerData data) 
    {
        mode = data.mode;
        // The lists are taken by reference, so later changes to them also change the loaded data
        // object.
        levels = data.levels;
        settings = data.settings;
        name = data.name;
        time = data.time;
        score = data.score;
        stars = data.stars;
        tutorial = data.tutorial;
    }
    
    PlayerData PlayerToPlayerData() 
    {
        return new PlayerData {  
            mode = mode,
            levels = levels,
            score = score,
            stars = stars,
            name = name,
            time = time,
            tutorial = tutorial,
            settings = settings
        };
    }
    
    public bool Load()
    { 
        // The file name comes from id alone; for example, id 2 reads profile2.dat. No file means
        // the current fields stay as they are and the method returns false.
        if (File.Exists(Application.persistentDataPath + "/profile" + id.ToString() + ".dat")) 
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            PlayerData data;
            using (var file = File.Open(Application.persistentDataPath + "/profile" + id.ToString() + ".dat", FileMode.Open))
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            PlayerDataToPlayer(data);
            return true;
        }
        return false;
    }
    
    public void DeleteProfile()
    {
        if (File.Exists(Application.persistentDataPath + "/profile" + id.ToString() + ".dat")) 
        {
            File.Delete(Application.persistentDataPath + "/profile" + id.ToString() + ".dat");
            id = -1;
            // Deleting clears the selection and resets every profile field to its default value.
            Defaults();
        }
    }
    
    public void Save()
    {
        if (id == -1) return;
        
        var bf = new BinaryFormatter();
        var file = File.Create(Application.persistentDataPath + "/profile" + id.ToString() + ".dat");
        if (file == null) return;
        // id is not part of the data; it is recovered only from the file name.
        bf.Serialize(file, PlayerToPlayerData());
        file.Close();
    }

    public void OnDestroy()
    {
    }
    
    void Awake()
    {   
        // Defaults runs on every instance, including a duplicate that then removes itself.
        Defaults();
        if (player == null)
        {
            player = this;
            DontDestroyOnLoad(this);
        } else 
        if (player != this)
        {
            // Destroy(this) removes only this component and leaves its GameObject in place.
            Destroy(this);
        }
    }} // Player
