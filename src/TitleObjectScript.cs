/*
 * Loads a PNG title image from a Resources text asset when the object is enabled and puts it on
 * the material. DestroyTexture frees the image so that the next enable loads it again.
 */
using UnityEngine;

public class TitleObjectScript : MonoBehaviour {
	
	public string objectName = string.Empty;
	private Texture2D texture;
	
	void Awake() {
		// Drops the first seven characters of the object's name, so "object-cat" gives "cat".
		if(objectName == string.Empty) objectName = transform.name.Remove(0,7);
	}
	
	void OnEnable() {
		if(texture == null) {
			// LoadImage replaces the 4x4 placeholder with the image's own size.
			texture = new Texture2D(4, 4, TextureFormat.ARGB32, true);
			TextAsset textAsset = (TextAsset)Resources.Load("TitlePNG/title-" + objectName + ".png", typeof(TextAsset));
			texture.LoadImage(textAsset.bytes);
			texture.name = "titleobject";
			
			MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
			meshRenderer.material.mainTexture = texture;
		    meshRenderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
		    meshRenderer.material.mainTexture.filterMode = FilterMode.Trilinear;
		}
	}
	
	public void DestroyTexture() {
		renderer.material.mainTexture = null;
		Object.Destroy(texture);
		// Clearing the field makes the next OnEnable rebuild the texture.
		texture = null;
	}
}
