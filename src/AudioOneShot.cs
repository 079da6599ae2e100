/*
 * Stores the most recently awakened instance in a static field and plays the achievement clip once
 * on its object's AudioSource, but only while the player's sound-effects setting is on.
 */
using UnityEngine;

public class AudioOneShot : MonoBehaviour {
	public static AudioOneShot instance;
	public Transform groupGlobal;
	public AudioClip achievementPop;

	SaveDataScript saveDataScript;
	AudioSource audioSource;

	void Awake() {
		instance = this;
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	public void PlayAchievementPop() {
		if(saveDataScript.playerData.sfx) {
			audioSource.PlayOneShot(achievementPop);
		}
	}
}
