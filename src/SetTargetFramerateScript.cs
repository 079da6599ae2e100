/*
 * Applies a resolution at startup and keeps it in PlayerPrefs: a saved size and fullscreen flag if
 * present, otherwise the display's current resolution in fullscreen. Pressing R and still holding
 * it two seconds later resets to 800x600 windowed, and "ResolutionChanged" is then broadcast.
 */
using UnityEngine;
using System.Collections;

public class SetTargetFramerateScript : MonoBehaviour {

	private int displayWidth;
	private int displayHeight;
	
	void Awake() {
		Application.targetFrameRate = 60;
		
		displayWidth = Screen.currentResolution.width;
		displayHeight = Screen.currentResolution.height;
		int screenwidth = PlayerPrefs.GetInt("screenwidth");
		int screenheight = PlayerPrefs.GetInt("screenheight");
		int fullscreen = PlayerPrefs.GetInt("fullscreen");
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so a zero width or height means nothing
		// was saved yet.
		if(screenwidth == 0 || screenheight == 0) {
			Screen.SetResolution(displayWidth, displayHeight, true);
			PlayerPrefs.SetInt("screenwidth", displayWidth);
			PlayerPrefs.SetInt("screenheight", displayHeight);
			PlayerPrefs.SetInt("fullscreen", 1);
		} else {
			// Only a stored 1 gives fullscreen; any other value gives windowed.
			Screen.SetResolution(screenwidth, screenheight, (fullscreen == 1 ? true : false));
		}
	}
	
	void Update() {
		if(Input.GetKeyDown(KeyCode.R)) {
			StartCoroutine(ResetResolution());
		}
	}
	
	IEnumerator ResetResolution() {
		// Each R press starts its own coroutine. The broadcast at the end runs whether or not R
		// was still held.
		yield return new WaitForSeconds(2f);
		
		if(Input.GetKey(KeyCode.R)) {
			DebugM.Log("Resetting resolution to 800x600 windowed");
			Screen.SetResolution(800, 600, false);
			PlayerPrefs.SetInt("screenwidth", 800);
			PlayerPrefs.SetInt("screenheight", 600);
			PlayerPrefs.SetInt("fullscreen", 0);
		}
		
		yield return null;
		GlobalScripts.BroadcastToAll("ResolutionChanged");
	}
}
