/*
 * Plays a found sound through this object's AudioSource unless the player's sfx setting is off;
 * the final find uses foundFinal, any other the first entry of found.
 */
using UnityEngine;

public class FoundObjectAudioScript : MonoBehaviour {
  public Transform groupGlobal;
  SaveDataScript saveDataScript;

  public AudioClip[] found;
  public AudioClip foundFinal;
  AudioSource audioSource;

	void Awake () {
    audioSource = gameObject.GetComponent<AudioSource>();
    saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
	}
  
  public void PlaySound(bool final = false) {
    if(!saveDataScript.playerData.sfx)
      return;
    
    if(!final) {
      audioSource.clip = found[0];
    }
    else {
      audioSource.clip = foundFinal;
    }
    audioSource.Play();
  }
}
