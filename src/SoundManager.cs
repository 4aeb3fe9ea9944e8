using UnityEngine;

/// <summary>
/// Plays the music and the sound effects by name from Resources/Sounds. The mute flags are kept in
/// PlayerPrefs: mute_music and mute_sound.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;

	private AudioSource musicSource;

	private AudioSource sfxSource;

	private bool musicPlaying;

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<SoundManager>();
			}
			if (instance == null)
			{
				GameObject go = new GameObject("[SoundManager]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	public static bool IsMusicMute
	{
		get { return PlayerPrefs.GetInt("mute_music", 0) == 1; }
	}

	public static bool IsSoundMute
	{
		get { return PlayerPrefs.GetInt("mute_sound", 0) == 1; }
	}

	void Awake()
	{
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		sfxSource = gameObject.AddComponent<AudioSource>();
	}

	public static void ToggleMusic()
	{
		PlayerPrefs.SetInt("mute_music", IsMusicMute ? 0 : 1);
		Instance.ApplyMusic();
	}

	public static void ToggleSound()
	{
		PlayerPrefs.SetInt("mute_sound", IsSoundMute ? 0 : 1);
	}

	// Muted music stops; it plays again on unmute if it had not been stopped meanwhile.
	private void ApplyMusic()
	{
		if (musicPlaying && !IsMusicMute)
		{
			musicSource.Play();
		}
		else
		{
			musicSource.Stop();
		}
	}

	public void playMusic(string name)
	{
		musicSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
		musicPlaying = true;
		ApplyMusic();
	}

	public void stopMusic()
	{
		musicPlaying = false;
		ApplyMusic();
	}

	public void playSfx(string name)
	{
		if (!IsSoundMute)
		{
			sfxSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name));
		}
	}
}
