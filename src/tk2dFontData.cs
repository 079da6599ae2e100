using System;
using UnityEngine;

/// Wrapper class to provide inspector editing for character/glyph properties
[Serializable] 
public class tk2dFontChar 
{
	public Vector3 p0, p1, uv0, uv1;
	public Vector2[] gradientUv;
	public float advance;
}

/// Set of kerning pairs, defines the offset to apply for a specific pair of characters
[Serializable] 
public class tk2dFontKerning
{
	/// <summary>
	/// c0 and c1 are the two characters of the pair that amount applies to.
	/// </summary>
	public int c0, c1;
	public float amount;
}
