/*
 * Turns mouse clicks into messages: a mouse-down whose ray through guiCamera hits the box collider
 * captures the button. A later mouse-up releases it and sends message to target only if the
 * pointer is still over it. Capture and release are announced through the static events; OnDisable
 * and Hide release any capture, and Hide blocks input until OnEnable restores scale.
 */
using UnityEngine;
using System.Collections;

public class ButtonScript : MonoBehaviour {
	public Camera guiCamera;
	public GameObject target;
	public string message;

	public delegate void ButtonHandlerDelegate(ButtonScript source);
	/// <summary>
	/// Every capture is followed by exactly one release, which listeners count on.
	/// </summary>
	public static event ButtonHandlerDelegate buttonCaptureEvent;
	public static event ButtonHandlerDelegate buttonReleaseEvent;

	BoxCollider boxCollider;
	Vector3 originalScale;
	bool captured;
	bool hiding;

	void Awake() {
		boxCollider = gameObject.GetComponent<BoxCollider>();
		originalScale = transform.localScale;
	}

	void OnEnable() {
		transform.localScale = originalScale;
		hiding = false;
	}

	void OnDisable() {
		Release();
	}

	void Update() {
		if(hiding) {
			return;
		}
		if(Input.GetMouseButtonDown(0) && IsUnderMouse()) {
			captured = true;
			if(buttonCaptureEvent != null) {
				buttonCaptureEvent(this);
			}
		}
		else if(Input.GetMouseButtonUp(0) && captured) {
			// Releasing before sending means the release event fires before anything the target's
			// handler does.
			Release();
			if(IsUnderMouse()) {
				target.SendMessage(message);
			}
		}
	}

	bool IsUnderMouse() {
		RaycastHit hit;
		return boxCollider.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, 100000000);
	}

	void Release() {
		if(captured) {
			captured = false;
			if(buttonReleaseEvent != null) {
				buttonReleaseEvent(this);
			}
		}
	}

	/// <summary>
	/// Ignores input from the start, shrinks away over 0.2 seconds, then deactivates the button.
	/// </summary>
	IEnumerator Hide() {
		hiding = true;
		Release();
		Vector3 scale = transform.localScale;
		float timer = 1f;
		while(timer > 0f) {
			// At 1/60 s a frame the timer falls by 1/12 each frame, so it reaches 0 in about 12
			// frames.
			timer -= Time.deltaTime * 5f;
			if(timer < 0f) {
				timer = 0f;
			}
			transform.localScale = scale * GlobalScripts.EaseInOut(timer);
			yield return null;
		}
		gameObject.SetActiveRecursively(false);
	}
}
