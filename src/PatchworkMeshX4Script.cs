/*
 * Builds one flat, textured quad that acts as one tile of the patchwork, placed by its id, then
 * loads that tile's image and fades it in or out. Awake lays out the geometry, so it must run
 * before LoadPatchwork, which PatchworkInstantiateScript calls on each of its four tiles with the
 * same patchwork name. Show and Hide are coroutines that drive the material color between zero and
 * one on fadeShader. Show ends by switching to solidShader, while Hide ends by dropping the
 * texture.
 */
using UnityEngine;
using System;
using System.Collections;

// this demonstration requires UV-Unwrapped mesh
public class PatchworkMeshX4Script : MonoBehaviour {
	public int id;
	public Shader fadeShader;
	public Shader solidShader;
	
	void Awake() {
		if (fadeShader == null) {
			fadeShader = Shader.Find("Unlit/TransparentWithColorPremultiplied");
		}
		if (solidShader == null) {
			solidShader = Shader.Find("Unlit/TransparentPremultiplied");
		}
		
		// get the x,y offset
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		ArrayList myVerts = new ArrayList();
		ArrayList myUVs = new ArrayList();
		ArrayList myTris = new ArrayList();
		float w = 3.2f;	// hard coded width
		float h = 3.2f;	// hard coded height
		// Integer division and remainder place the four ids on a 2x2 grid: id 0 gives (0,0), 1
		// gives (0,3.2), 2 gives (3.2,0) and 3 gives (3.2,3.2). Each quad spans (x-w,y-h) to
		// (x,y), so the tiles together cover -3.2 to 3.2 on both axes.
		float x = (id/2)*w;
		float y = (id%2)*h;
		// (x-w,y-h)->(x-w,y)->(x,y)->(x,y-h)
		myVerts.Add(new Vector3(x-w,y-h,0));
		myVerts.Add(new Vector3(x-w,y,0));
		myVerts.Add(new Vector3(x,y,0));
		myVerts.Add(new Vector3(x,y-h,0));
		myUVs.Add(new Vector2(0, 0));
		myUVs.Add(new Vector2(0, 1));
		myUVs.Add(new Vector2(1, 1));
		myUVs.Add(new Vector2(1, 0));
		// Two triangles, 0-1-2 and 2-3-0, share the diagonal from vertex 0 to vertex 2 and
		// together cover the quad.
		myTris.Add(0);
		myTris.Add(1);
		myTris.Add(2);
		myTris.Add(2);
		myTris.Add(3);
		myTris.Add(0);
		
		Vector3[] vertArray;
		vertArray = new Vector3[myVerts.Count];
		myVerts.CopyTo(vertArray);
		meshFilter.mesh.vertices = vertArray;
		
		Vector2[] uvArray;
		uvArray = new Vector2[myUVs.Count];
		myUVs.CopyTo(uvArray);
		meshFilter.mesh.uv = uvArray;
		
		int[] trisArray;
		trisArray = new int[myTris.Count];
		myTris.CopyTo(trisArray);
		meshFilter.mesh.triangles = trisArray;
		
		meshFilter.mesh.Optimize();
	}
	
	public void LoadPatchwork(string patchworkName) {
		// create texture
		Texture2D tex = new Texture2D(4,4, TextureFormat.ARGB32, true);
		string patchworkPNG;
		if (GlobalScripts.StandardDefinition()) {
			patchworkPNG = "2048x4";
		} else {
			patchworkPNG = "4096x4";
		}
		
		// The path combines the resolution folder, the patchwork name and this tile's id, so each
		// of the four tiles reads its own asset. The image bytes are stored as a TextAsset.
		TextAsset patchworkTexture = (TextAsset)Resources.Load("PatchworkPNG/"+patchworkPNG+"/patchwork-"+patchworkName+".png."+id, typeof(TextAsset));
		tex.LoadImage(patchworkTexture.bytes);
		
		tex.name = "patchwork";
		
		// assign texture to material
		gameObject.renderer.material.color = new Color(0,0,0,0);
		gameObject.renderer.material.mainTexture = tex;
		gameObject.renderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
		gameObject.renderer.material.mainTexture.filterMode = FilterMode.Trilinear;
	}
	
	public IEnumerator Show() {
		gameObject.renderer.material.shader = fadeShader;
		float timer = 0.0f;
		// The fade takes about one second. The clamp makes the last frame set exactly full color
		// before the shader switch.
		while (timer < 1.0f) {
			timer += Time.deltaTime;
			if (timer > 1.0f)
				timer = 1.0f;
			gameObject.renderer.material.color = new Color(timer, timer, timer, timer);
			yield return null;
		}
		gameObject.renderer.material.shader = solidShader;
	}
	
	public IEnumerator Hide() {
		gameObject.renderer.material.shader = fadeShader;
		float timer = 1.0f;
		while (timer > 0.0f) {
			timer -= Time.deltaTime;
			if (timer < 0)
				timer = 0;
			gameObject.renderer.material.color = new Color(timer, timer, timer, timer);
			yield return null;
		}
		// The texture is released only after the fade has reached zero.
		gameObject.renderer.material.mainTexture = null;
		yield return null;
	}
}
