/*
 * Places a mistake mark at a point, at the prefab's own depth, and destroys it one second later.
 */
using UnityEngine;
using System.Collections;

public class MistakeScript : MonoBehaviour {
	public Transform mistakePrefab;

	public IEnumerator ShowMistake(Vector3 position) {
		position.z = mistakePrefab.position.z;
		Transform mistake = Instantiate(mistakePrefab, position, mistakePrefab.rotation) as Transform;
		yield return new WaitForSeconds(1f);
		Destroy(mistake.gameObject);
	}
}
