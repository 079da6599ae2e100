using System;
using UnityEngine;

/// Wrapper class for pixel perfectness
[Serializable]
public class tk2dCameraResolutionOverride
{
	public int width; // target pixel width
	public int height; // target pixel height
	public float scale;
	
	public tk2dCameraResolutionOverride() {}
	
	/// <summary>
	/// True only when both dimensions match exactly; scale is not compared.
	/// </summary>
	public bool Match(int pixelWidth, int pixelHeight)
	{
		return (pixelWidth == width && pixelHeight == height);
	}
}
