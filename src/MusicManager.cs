using UnityEngine;

/// <summary>
/// Single music player kept across scenes; each child AudioSource is a track chosen by its
/// GameObject name.
/// </summary>
public class MusicManager : MonoBehaviour
{
	//Static instance of MusicManager which allows it to be accessed by any other script.
	public static MusicManager manager;
	private AudioSource[] _audioSources;
	public bool isPlaying;
	public float playingTrackVolume;
	public string playingTrackName = "Nothing";
	public int playingTrackIndex = -1;
	public int lastTrackIndex;
	public float lastTrackVolume;
	public string lastTrackName = "Nothing";
	public bool musicInit;
	public bool musicState;
	
	void Awake()
	{
		//Check if instance already exists
		if (manager == null)
		{
			//Sets this to not be destroyed when reloading scene
			DontDestroyOnLoad(transform.gameObject);

			//if not, set instance to this
			manager = this;

			_audioSources = GetComponentsInChildren<AudioSource> ();
		}
		//If instance already exists and it's not this:
		else if (manager != this)
		{
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a MusicManager.
			Destroy(gameObject);
		}

		// Runs on duplicate instances as well, before their destruction takes effect.
		playingTrackIndex = -1;
		musicInit = false;
	}

	void OnApplicationFocus(bool hasFocus)
	{
		// Losing focus is handled the same as pausing: every source stops and the current track
		// restarts on return.
		OnApplicationPause(!hasFocus);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			for (int i = 0; i< _audioSources.Length; i++)
			{
				_audioSources[i].Stop();
			}
		}
		else
		{
			// A music volume of 0 means off, so nothing resumes.
			if (Settings.settings.music != 0.0f && playingTrackIndex != -1)
			{
				_audioSources[playingTrackIndex].volume = Settings.settings.music;
				_audioSources[playingTrackIndex].Play();
			}
		}
	}

	void Update()
	{
		bool enableMusic = Settings.settings.music != 0.0f;

		// The first frame only records the state so there is no false on/off change.
		if (!musicInit)
		{
			musicInit = true;
			musicState = enableMusic;
		}

		// Crossing zero volume stops all sources, or restarts the current track from its start.
		if (musicState != enableMusic)
		{
			musicState = enableMusic;

			if (!musicState)
			{
				for (int i = 0; i< _audioSources.Length; i++)
				{
					_audioSources[i].Stop();
				}
			}
			else
				if (playingTrackIndex != -1)
				{
					_audioSources[playingTrackIndex].volume = Settings.settings.music;
					_audioSources[playingTrackIndex].Play();
				}
		}

		if (playingTrackIndex != -1 && Settings.settings.music > 0.0f)
		{
			_audioSources[playingTrackIndex].volume = Settings.settings.music;
		}
	}

	//Play the music track with name passed in to function
	public void PlayMusic(string transformName)
	{
		for (int i = 0; i < _audioSources.Length; i++)
		{
			if (_audioSources[i].name == transformName)
			{
				// The current track is skipped so repeated calls do not restart it.
				if (playingTrackIndex == i)
				{
					continue;
				}
				else
				{
					for (int j = 0; j < _audioSources.Length; j++)
					{
						_audioSources[j].Stop();
					}
					// Recorded even with music at 0, so the track begins once volume is raised.
					playingTrackIndex = i;

					if (Settings.settings.music > 0.0f)
					{
						_audioSources[i].Play();
					}

					return;
				}
			}
		}
	}
}
