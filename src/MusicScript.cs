/*
 * Plays one of five clips, looped, at full volume on this object's AudioSource. StopMusic sets a
 * linear fade rate that Update applies each frame until the volume reaches 0, and then the source
 * is stopped.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour {
	public AudioClip themeMusic;
	public AudioClip gameplayMusic;
	public AudioClip puzzleMusic;
	public AudioClip jigsawMusic;
	public AudioClip successMusic;

	AudioSource audioSource;
	float fadeSpeed;

	void Awake() {
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	void Update() {
		if(fadeSpeed > 0f) {
			audioSource.volume -= fadeSpeed * Time.deltaTime;
			if(audioSource.volume <= 0f) {
				audioSource.volume = 0f;
				fadeSpeed = 0f;
				audioSource.Stop();
			}
		}
	}

	public void PlayThemeMusic() {
		Play(themeMusic);
	}

	public void PlayGameplayMusic() {
		Play(gameplayMusic);
	}

	public void PlayPuzzleMusic() {
		Play(puzzleMusic);
	}

	public void PlayJigsawMusic() {
		Play(jigsawMusic);
	}

	public void PlaySuccessMusic() {
		Play(successMusic);
	}

	/// <summary>
	/// Fades from the current volume to silence in fadeSeconds; a Play before then cancels the fade.
	/// </summary>
	public void StopMusic(float fadeSeconds) {
		// Volume 0.6 over 2 seconds gives 0.3 a second, so the fade lasts fadeSeconds whatever
		// volume it starts from.
		fadeSpeed = audioSource.volume / fadeSeconds;
	}

	void Play(AudioClip clip) {
		fadeSpeed = 0f;
		audioSource.volume = 1f;
		audioSource.loop = true;
		audioSource.clip = clip;
		audioSource.Play();
	}
}
