/*
 * Caches text-to-speech clips, one per object key, loaded from Resources under the current
 * language. It plays them through this object's AudioSource only when the saved sfx setting is on.
 */
using UnityEngine;
using System.Collections;

public class SpeechScript : MonoBehaviour {
	
	public Transform groupGlobal;
	
	private SaveDataScript saveDataScript;
	
	private AudioSource audioSource;
	private Hashtable tableObjectSpeech;
	
	void Awake() {
		audioSource = transform.GetComponent<AudioSource>();
		tableObjectSpeech = new Hashtable();
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
	}
	
	public void LoadSpeech(string objectKey) {
		// A cached key is not reloaded. A failed load leaves the key absent, so later calls try
		// again.
		if(tableObjectSpeech.ContainsKey(objectKey) == false) {
			AudioClip clip = (AudioClip)Resources.Load("TTS/" + Language.CurrentLanguage() + "/" + objectKey);
			if(clip != null) {
				tableObjectSpeech[objectKey] = clip;
			} else {
				DebugM.Log ("LoadSpeech failed: " + objectKey + " could not be located in Resources directory.");
			}
		}
	}
	
	public void PlaySpeech(string objectKey) {
		if(!saveDataScript.playerData.sfx) return;
		
		// The Hashtable indexer returns null for a missing key, so unloaded keys go to the log
		// branch.
		AudioClip clip = (AudioClip)tableObjectSpeech[objectKey];
		if(clip != null) {
			audioSource.clip = clip;
			audioSource.Play();
		} else {
			DebugM.Log("PlaySpeech failed: " + objectKey + " has not been loaded.");
		}
	}
	
	public void Unload() {
		// After clearing, clips load again on the next LoadSpeech, using the language current at
		// that time.
		tableObjectSpeech.Clear();
	}
}
