using UnityEngine;

public class ObjectListScript : MonoBehaviour {
	public float lineHeight;
	public float width;

	/// <summary>
	/// The text hangs down from its upper-left corner, so the box does too: one lineHeight per
	/// "\n"-terminated line, top edge at the text's position.
	/// </summary>
	public void RecalculateCollider() {
		int lines = gameObject.GetComponent<tk2dTextMesh>().text.Split('\n').Length - 1;
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		boxCollider.size = new Vector3(width, lines * lineHeight, 1f);
		boxCollider.center = new Vector3(width * 0.5f, -lines * lineHeight * 0.5f, 0f);
	}
}
