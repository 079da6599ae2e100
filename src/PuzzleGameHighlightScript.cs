/*
 * Builds one square quad centered on the object's origin, used as a highlight. Init must be
 * called, because Start does nothing. s is half the side length, so screenSize 8 and dim 4 give s
 * = 2 and a quad 4 units wide. The vertices, UVs and triangles match the patchwork tile quad.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This demonstration requires UV-Unwrapped mesh
/// </summary>
public class PuzzleGameHighlightScript : MonoBehaviour {	
	void Start () {
	}
	
	public void Init(int dim, float screenSize) {
		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		
		ArrayList myVerts = new ArrayList();
		ArrayList myUVs = new ArrayList();
		ArrayList myTris = new ArrayList();
		
		float s = screenSize / dim;
		
		// center
		myVerts.Add(new Vector3(-s, -s, 0));
		myVerts.Add(new Vector3(-s, s, 0));
		myVerts.Add(new Vector3(s, s, 0));
		myVerts.Add(new Vector3(s, -s, 0));
		myUVs.Add(new Vector2(0, 0));
		myUVs.Add(new Vector2(0, 1));
		myUVs.Add(new Vector2(1, 1));
		myUVs.Add(new Vector2(1, 0));
		myTris.Add(0);
		myTris.Add(1);
		myTris.Add(2);
		myTris.Add(2);
		myTris.Add(3);
		myTris.Add(0);
		
		Vector3[] vertArray;
		vertArray = new Vector3[myVerts.Count];
		myVerts.CopyTo(vertArray);
		mf.mesh.vertices = vertArray;
		
		Vector2[] uvArray;
		uvArray = new Vector2[myUVs.Count];
		myUVs.CopyTo(uvArray);
		mf.mesh.uv = uvArray;
		
		int[] trisArray;
		trisArray = new int[myTris.Count];
		myTris.CopyTo(trisArray);
		mf.mesh.triangles = trisArray;
		
		mf.mesh.Optimize();
	}
}
