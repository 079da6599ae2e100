/*
 * Spins this camera slowly about z until MatchBackgroundRotation starts. From then on, Update
 * eases the camera from the rotation captured at that moment toward mainCamera's rotation. It also
 * eases the orthographic size toward 17.65 over about 3.7 seconds (1/0.27).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotatePuzzleCameraScript : MonoBehaviour {
	private Quaternion initialMatch;
	public Transform mainCamera;
	private float matchBackground;
	private Camera thisCamera;
	private float initialOrthographicSize;
	
	void OnEnable()
	{
		matchBackground = 0.0f;
		thisCamera = gameObject.GetComponent<Camera>();
		initialOrthographicSize = thisCamera.orthographicSize;
	}
	
	void Update () {
		// A nonzero matchBackground means the match has begun, and the idle spin stops for good.
		if(matchBackground == 0.0)
		{
			transform.Rotate(0, 0, -2.5f*Time.deltaTime);
		}
		else
		{
			float smoothTimer = GlobalScripts.EaseInOut(matchBackground);
			transform.localRotation = Quaternion.Lerp(initialMatch, mainCamera.localRotation, smoothTimer);
			thisCamera.orthographicSize = Mathf.Lerp(initialOrthographicSize, 17.65f, smoothTimer);
		}
	}
	
	public IEnumerator MatchBackgroundRotation()
	{
		initialMatch = transform.localRotation;
		
		while(matchBackground < 1.0f)
		{
			matchBackground += Time.deltaTime * 0.27f;
			if(matchBackground >= 1.0f)
				matchBackground = 1.0f;
			
			yield return null;
		}
	}
}
