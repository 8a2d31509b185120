using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects. The music switch and the effects switch are
/// kept in PlayerPrefs ("sound" and "fx": 1 on, 0 off, on while unset).
/// </summary>
public class AudioManager : MonoBehaviour {

	public AudioSource musicSource;
	public AudioSource fxSource;
	public AudioClip[] music;
	public AudioClip[] effects;
	public AudioClip planeExplosion;

	static AudioManager mInstance = null;

	public static AudioManager instance {
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
				if (mInstance == null) {
					mInstance = new GameObject("AudioManager").AddComponent<AudioManager>();
				}
			}
			return mInstance;
		}
	}

	public bool canPlaySound {
		get {
			return PlayerPrefs.GetInt("sound", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("sound", value ? 1 : 0);
			if (value) {
				musicSource.Play();
			} else {
				musicSource.Stop();
			}
		}
	}

	public bool canPlayFX {
		get {
			return PlayerPrefs.GetInt("fx", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("fx", value ? 1 : 0);
		}
	}

	public void PlayBackgroundMusic(Sound sound) {
		AudioClip clip = music[(int)sound];
		// The same music keeps playing from where it is.
		if (musicSource.clip == clip && musicSource.isPlaying)
			return;
		musicSource.clip = clip;
		musicSource.loop = true;
		if (canPlaySound) {
			musicSource.Play();
		}
	}

	public void PlayEffect(SoundEffect effect) {
		if (canPlayFX) {
			fxSource.PlayOneShot(effects[(int)effect]);
		}
	}

	public void ExplodePlane() {
		if (canPlayFX) {
			fxSource.PlayOneShot(planeExplosion);
		}
	}
}
