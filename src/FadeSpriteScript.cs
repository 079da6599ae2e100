/*
 * Sets the attached tk2dSprite's alpha to the given fade value and keeps its colour white; it does
 * nothing when no sprite is present.
 */
using UnityEngine;

public class FadeSpriteScript : MonoBehaviour
{
	tk2dSprite sprite;

	void Awake()
	{
		sprite = gameObject.GetComponent<tk2dSprite>();
	}

	void Fade(float fade)
	{
		if (sprite != null)
		{
			sprite.color = new Color(1f, 1f, 1f, fade);
		}
	}
}
