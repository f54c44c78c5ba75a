/*
 * Plays named sound effects through one persistent instance: the first AudioManager to wake
 * survives scene loads and gathers its child AudioSources, and Sfx forwards to it unless the sound
 * setting is zero.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager manager=null;
    private AudioSource[] _audioSources;

    public static void Sfx(string sfx)
    {
        if(manager==null || Settings.settings.sound==0)
        {
            return;
        }
        manager.Play(sfx);
    }

    private void Awake()
    {
        
        if (manager==null)
        {
            DontDestroyOnLoad(transform.gameObject);
            manager=this;
            _audioSources=GetComponentsInChildren<AudioSource>();
        }
        else if (manager!=this)
        { 
            Destroy(gameObject);
        }
    }

    public void Play(string transformName)
    {           
        for (int i = 0; i < _audioSources.Length; i++)
        {
            // Sources are matched by GameObject name; the first match restarts at the current
            // sound volume, and an unknown name plays nothing.
            if (_audioSources[i].name==transformName)
            {
                _audioSources[i].volume=Settings.settings.sound;
                _audioSources[i].Stop();
                _audioSources[i].Play();
                break;             
            }
        }
    }
}
