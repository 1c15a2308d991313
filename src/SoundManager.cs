using UnityEngine;

/// <summary>
/// Plays the clips in Resources by name on two sources of one object that is made on first use and
/// kept across scenes: one loops the music, the other plays sounds once.
/// </summary>
public class SoundManager : MonoBehaviour {

	static SoundManager instance;
	AudioSource music, sound;

	static SoundManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("SoundManager");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<SoundManager> ();
				instance.music = go.AddComponent<AudioSource> ();
				instance.music.loop = true;
				instance.sound = go.AddComponent<AudioSource> ();
			}
			return instance;
		}
	}

	public static void PlaySound (string name) {
		// A muted sound is not played at all.
		if (!Instance.sound.mute)
			Instance.sound.PlayOneShot (Resources.Load<AudioClip> (name));
	}

	/// <summary>
	/// The menu calls this at every load, so music that already plays is left playing.
	/// </summary>
	public static void PlayMusic (string name) {
		AudioSource source = Instance.music;
		if (source.isPlaying && source.clip != null && source.clip.name == name)
			return;
		source.clip = Resources.Load<AudioClip> (name);
		source.Play ();
	}

	public static void SetMusicMuted (bool muted) {
		Instance.music.mute = muted;
	}

	public static void SetSoundMuted (bool muted) {
		Instance.sound.mute = muted;
	}
}
