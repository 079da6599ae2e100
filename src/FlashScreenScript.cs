/*
 * Shows a full-screen white GUITexture that fades out over about half a second whenever the object
 * is enabled. It then deactivates itself, so a later enable flashes again.
 */
using UnityEngine;
using System.Collections;

public class FlashScreenScript : MonoBehaviour 
{
	GUITexture guitex;

	void Awake()
	{
		Texture2D whiteTexture = new Texture2D(1, 1);
		whiteTexture.SetPixel(0, 0, Color.white);
		whiteTexture.name = "whiteTexture";
		whiteTexture.Apply();

		guitex = gameObject.AddComponent<GUITexture>();
		guitex.pixelInset = new Rect(0,0,0,0);
		guitex.texture = whiteTexture;
		// Centre of the viewport, with z 4 for layering. With zero pixel inset and unit scale, the
		// texture fills the screen.
		transform.localPosition = new Vector3(0.5f,0.5f,4f);
		transform.localScale = Vector3.one;
	}

	public void OnEnable()
	{
		StartCoroutine(Flash());
	}

	IEnumerator Flash()
	{
		float timer = 0;
		// The timer advances at twice real time, so alpha falls from 1 to 0 in about 0.5 s; after
		// 0.25 s it is 0.5.
		while (timer < 1)
		{
			timer += Time.deltaTime*2f;
			if (timer > 1)
			{
				timer = 1;
			}

			guitex.color = new Color(1f,1f,1f, (1f-timer));

			yield return null;
		}

		gameObject.active = false;
	}
}
