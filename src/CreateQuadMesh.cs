/*
 * Builds a square quad in the XY plane on the attached MeshFilter at Start. It spans -size to
 * +size on both axes, and its UVs cover the whole texture. A size of zero leaves the mesh
 * untouched.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (MeshFilter))]
public class CreateQuadMesh : MonoBehaviour
{
	public float size;

	// Use this for initialization
	void Start ()
	{
		if (size != 0)
		{
			New(size);
		}
	}

	void New(float insize)
	{
		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		ArrayList vertices = new ArrayList();
		ArrayList uvs = new ArrayList();
		ArrayList triangles = new ArrayList();

		vertices.Add(new Vector3(-insize,-insize,0));
		vertices.Add(new Vector3(-insize,insize,0));
		vertices.Add(new Vector3(insize,insize,0));
		vertices.Add(new Vector3(insize,-insize,0));

		uvs.Add(new Vector2(0,0));
		uvs.Add(new Vector2(0,1));
		uvs.Add(new Vector2(1,1));
		uvs.Add(new Vector2(1,0));

		// Two triangles, 0-1-2 and 2-3-0, share a diagonal. They wind clockwise as seen from -z,
		// so the face shows to a camera looking along +z.
		triangles.Add(0);
		triangles.Add(1);
		triangles.Add(2);
		triangles.Add(2);
		triangles.Add(3);
		triangles.Add(0);

		Vector3[] varray = new Vector3[vertices.Count];
		vertices.CopyTo(varray);		
		mf.mesh.vertices = varray;

		Vector2[] uarray = new Vector2[uvs.Count];
		uvs.CopyTo(uarray);
		mf.mesh.uv = uarray;

		int[] tarray = new int[triangles.Count];
		triangles.CopyTo(tarray);
		mf.mesh.triangles = tarray;

		mf.mesh.Optimize();
	}
}
