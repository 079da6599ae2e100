/*
 * Slides the object vertically relative to the local position captured in Awake. SlideOn starts it
 * multiplier units lower and eases it up over about one second. SlideOff eases it back down over
 * about two thirds of a second.
 */
using UnityEngine;
using System.Collections;

public class SlideSuccessItemScript : MonoBehaviour {
	
	static float multiplier = 2f;
	private Vector3 initialPosition;
	private Vector3 slidePosition;
	
	void Awake() {
		initialPosition = transform.localPosition;
	}
	
	public IEnumerator SlideOn(float delay) {
		slidePosition = initialPosition;
		slidePosition.y -= multiplier;
		// The item is moved to the lowered position before the delay, so it waits there.
		transform.localPosition = slidePosition;

		if(delay > 0) yield return new WaitForSeconds(delay);
		
		float slide = 1f;
		while(slide > 0f) {
			slide -= Time.deltaTime;
			if(slide < 0f) slide = 0f;
			
			slidePosition = initialPosition;
			slidePosition.y -= GlobalScripts.EaseInOut(slide) * multiplier;
			transform.localPosition = slidePosition;
			
			yield return null;
		}
	}
	
	public IEnumerator SlideOff() {
		float slide = 0f;
		while(slide < 1f) {
			// At 1.5 per second, slide reaches 1 after about 0.67 seconds.
			slide += Time.deltaTime * 1.5f;
			if(slide > 1f) slide = 1f;
			
			slidePosition = initialPosition;
			slidePosition.y -= GlobalScripts.EaseInOut(slide) * multiplier;
			transform.localPosition = slidePosition;
			
			yield return null;
		}
	}
}
