/*
 * Shared helpers: an easing curve, a message sent to every active object, and screen-height checks
 * for low resolutions.
 */
using UnityEngine;

public static class GlobalScripts {
	public static float EaseInOut(float t) {
		// Smoothstep: 0.25 gives 0.0625 × 2.5 = 0.15625, while 0 and 1 map to themselves.
		return t * t * (3f - 2f * t);
	}

	public static void BroadcastToAll(string message) {
		foreach(GameObject go in Object.FindObjectsOfType(typeof(GameObject)) as GameObject[]) {
			go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static bool StandardDefinition() {
		return Screen.height < 1200;
	}

	public static float ScaleForLowRes() {
		return Mathf.Min(1f, Screen.height * DetectRetina.Instance.GetRetina() / 640f);
	}
}
