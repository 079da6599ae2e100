using UnityEngine;

public class HintScript : MonoBehaviour {
	void Awake() {
		Hide();
	}

	/// <summary>
	/// The mark is a unit quad, stretched a quarter beyond the box and drawn just in front of the
	/// patchwork.
	/// </summary>
	public void Show(Vector2 min, Vector2 max) {
		transform.position = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, -1f);
		transform.localScale = new Vector3((max.x - min.x) * 1.25f, (max.y - min.y) * 1.25f, 1f);
		renderer.enabled = true;
	}

	public void Hide() {
		renderer.enabled = false;
	}
}
