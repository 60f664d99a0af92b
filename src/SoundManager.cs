using UnityEngine;

/// <summary>
/// Plays the game's sounds: a clip for each GameSound (blank placeholders here) and the menu music.
/// Kept across scenes; with no SoundManager in the world every call does nothing.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private const int sampleRate = 44100;

	[SerializeField]
	private float musicVolume = 0.5f;

	private static SoundManager instance;

	private AudioClip[] clips;
	private AudioSource source2D;
	private AudioSource musicSource;

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		System.Array sounds = System.Enum.GetValues(typeof(GameSound));
		clips = new AudioClip[sounds.Length];
		foreach(GameSound sound in sounds)
			clips[(int)sound] = AudioClip.Create(sound.ToString(), sampleRate / 2, 1, sampleRate, false);

		source2D = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.clip = AudioClip.Create("MenuMusic", sampleRate * 30, 2, sampleRate, false);
		musicSource.loop = true;
		musicSource.volume = musicVolume;
	}

	public static void PlaySound2D(GameSound sound, float volume = 1f)
	{
		if(instance == null)
			return;
		instance.source2D.PlayOneShot(instance.clips[(int)sound], volume);
	}

	/// <summary>
	/// Plays the sound from a short-lived source at pos, removed when the clip ends.
	/// </summary>
	public static void PlaySoundAt(GameSound sound, Vector3 pos, float volume = 1f)
	{
		if(instance == null)
			return;
		AudioClip clip = instance.clips[(int)sound];
		GameObject go = new GameObject("Sound_" + sound);
		go.transform.position = pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.Play();
		Destroy(go, clip.length);
	}

	public static void PlayMenuMusic()
	{
		if(instance != null && !instance.musicSource.isPlaying)
			instance.musicSource.Play();
	}

	public static void StopMenuMusic()
	{
		if(instance != null)
			instance.musicSource.Stop();
	}
}
