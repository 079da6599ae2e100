/*
 * Builds a quad in Awake, centred on the origin, spanning x from -width to width and y from -1 to
 * 1, and writes it into the MeshFilter's mesh. All four UVs are zero, so the quad samples a single
 * texel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SuccessMeshScript : MonoBehaviour {

	public float width;

	void Awake() {
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		ArrayList vertices = new ArrayList();
		ArrayList uvs = new ArrayList();
		ArrayList faces = new ArrayList();
		
		vertices.Add(new Vector3(-width, -1f, 0f));
		vertices.Add(new Vector3(-width,  1f, 0f));
		vertices.Add(new Vector3( width,  1f, 0f));
		vertices.Add(new Vector3( width, -1f, 0f));
		
		uvs.Add(new Vector2(0f, 0f));
		uvs.Add(new Vector2(0f, 0f));
		uvs.Add(new Vector2(0f, 0f));
		uvs.Add(new Vector2(0f, 0f));
		
		// Two triangles, 0-1-2 and 2-3-0, share the diagonal from vertex 0 to vertex 2.
		faces.Add(0);
		faces.Add(1);
		faces.Add(2);
		faces.Add(2);
		faces.Add(3);
		faces.Add(0);

		// Vertices are assigned before triangles, so every index in the triangle list refers to a
		// vertex that already exists.
		Vector3[] verticesArray = new Vector3[vertices.Count];
		vertices.CopyTo(verticesArray);
		meshFilter.mesh.vertices = verticesArray;
		
		Vector2[] uvArray		= new Vector2[uvs.Count];
		uvs.CopyTo(uvArray);
		meshFilter.mesh.uv = uvArray;
		
		int[] facesArray = new int[faces.Count];
		faces.CopyTo(facesArray);
		meshFilter.mesh.triangles = facesArray;
		
		meshFilter.mesh.Optimize();
	}
}
