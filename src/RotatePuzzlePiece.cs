/*
 * Spins the object about z at 80 degrees per second, in the negative direction.
 */
using UnityEngine;

public class RotatePuzzlePiece : MonoBehaviour {
	void Update () {
		transform.Rotate(Vector3.back*Time.deltaTime*80);
	}
}
