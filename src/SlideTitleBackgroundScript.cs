/*
 * Zooms this background so that a chosen child object, found by the name "object-" plus a key,
 * fills the view. slideToObject holds the current child and links the calls: SlideTo sets it, Show
 * and Hide fade its material, and SlideBack returns to the default pose and clears it. SlideTo
 * makes the previous child transparent halfway through the slide, then releases its texture and
 * deactivates it.
 */
using UnityEngine;
using System.Collections;

public class SlideTitleBackgroundScript : MonoBehaviour {

	private Vector3 defaultPosition;
	private Vector3 defaultScale;
	
	private Transform slideToObject;
	
	void Awake () {
		// Default pose, used as the end of SlideBack and as the starting point when SlideTo
		// computes a new target.
		defaultPosition = new Vector3(0f, 0f, 1f);
		defaultScale = new Vector3(1f, 1f, 1f);
	}
	
	public IEnumerator Show() {
		
		Material titleObjectMaterial = null;
		// With no current child the loop still runs for one second but changes nothing.
		if(slideToObject != null)
			titleObjectMaterial = slideToObject.GetComponent<MeshRenderer>().material;
		
		float timer = 0f;
		while(timer < 1f) {
			timer += Time.deltaTime;
			if(timer > 1f) timer = 1f;
			
			// Color (t, t, t, t) goes from fully clear to opaque white as t rises from 0 to 1.
			if(titleObjectMaterial != null) titleObjectMaterial.color = new Color(timer, timer, timer, timer);
			
			yield return null;
		}
	}
	
	public IEnumerator Hide() {
		Material titleObjectMaterial = null;
		if(slideToObject != null)
			titleObjectMaterial = slideToObject.GetComponent<MeshRenderer>().material;
		
		float timer = 1f;
		while(timer > 0f) {
			timer -= Time.deltaTime;
			if(timer < 0f) timer = 0f;
			
			if(titleObjectMaterial != null) titleObjectMaterial.color = new Color(timer, timer, timer, timer);
			
			yield return null;
		}
	}

	public IEnumerator SlideTo(string objectName, float speed) {
		Vector3 oldPosition = transform.position;
		Quaternion oldRotation = transform.rotation;
		Vector3 oldScale = transform.localScale;
		
		Transform slideFromObject = slideToObject;
		// A child with this name must exist; the following lines use the result without a null
		// check.
		slideToObject = transform.Find("object-" + objectName);
		slideToObject.gameObject.active = true;
		slideToObject.GetComponent<MeshRenderer>().material.color = Color.white;
		
		yield return null;
		
		// Snaps briefly to the default pose, counter-rotated by the child's z angle and scaled by
		// the inverse of its local scale. Child scale (2, 0.5, 1) gives (0.5, 2, 1).
		transform.localPosition = defaultPosition;
		transform.localRotation = Quaternion.identity;
		Vector3 newEulerRotation = slideToObject.eulerAngles;
		newEulerRotation.z = -newEulerRotation.z;
		transform.eulerAngles = newEulerRotation;
		transform.localScale = new Vector3(1f / slideToObject.localScale.x, 1f / slideToObject.localScale.y, 1f / slideToObject.localScale.z);
		
		// The snapped pose becomes the target, except for x and y, which are set next.
		Vector3 newPosition = transform.position;
		Quaternion newRotation = transform.rotation;
		Vector3 newScale = transform.localScale;
		
		// Negates the child's world x and y measured at the snapped pose, to centre it. A child at
		// (3, -1) gives (-3, 1).
		newPosition.x = -slideToObject.position.x;
		newPosition.y = -slideToObject.position.y;
		transform.position = newPosition;
		
		bool halfway = false;
		float timer = 0f;
		while(timer < 1f) {
			// speed scales the duration: speed 2 finishes in half a second.
			timer += Time.deltaTime * speed;
			if(timer > 1f) timer = 1f;
			
			float curveTimer = GlobalScripts.EaseInOut(timer);
			
			transform.position = Vector3.Lerp(oldPosition, newPosition, curveTimer);
			transform.rotation = Quaternion.Lerp(oldRotation, newRotation, curveTimer);
			transform.localScale = Vector3.Lerp(oldScale, newScale, curveTimer);
			
			// The halfway flag makes the old child transparent only once, on the first frame past
			// half time.
			if(!halfway && timer > 0.5f) {
				halfway = true;
				
				if(slideFromObject != null) slideFromObject.GetComponent<MeshRenderer>().material.color = Color.clear;
			}
			
			yield return null;
		}
		
		if(slideFromObject != null) {
			slideFromObject.gameObject.GetComponent<TitleObjectScript>().DestroyTexture();
			slideFromObject.gameObject.active = false;
		}
	}
	
	public IEnumerator SlideBack(float speed) {
		Vector3 oldPosition = transform.position;
		Quaternion oldRotation = transform.rotation;
		Vector3 oldScale = transform.localScale;
		
		float timer = 0f;
		while(timer < 1f) {
			timer += Time.deltaTime * speed;
			if(timer > 1f) timer = 1f;
			
			float curveTimer = GlobalScripts.EaseInOut(timer);
			
			transform.position = Vector3.Lerp(oldPosition, defaultPosition, curveTimer);
			transform.rotation = Quaternion.Lerp(oldRotation, Quaternion.identity, curveTimer);
			transform.localScale = Vector3.Lerp(oldScale, defaultScale, curveTimer);

			yield return null;
		}
		
		// Clearing the child here means later Show and Hide calls do nothing, and the next SlideTo
		// has no previous child to hide.
		if(slideToObject != null) {
			slideToObject.gameObject.GetComponent<TitleObjectScript>().DestroyTexture();
			slideToObject.gameObject.active = false;
		}
		
		slideToObject = null;
		
		DebugM.Log("SlideBack complete");
	}
}
