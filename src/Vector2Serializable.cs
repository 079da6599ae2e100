using System;

/// <summary>
/// A point on the z = 0 plane of the patchwork, kept in the serialized collision data.
/// </summary>
[Serializable]
public class Vector2Serializable {
	public float x;
	public float y;
	
	public Vector2Serializable(float x, float y) {
		this.x = x;
		this.y = y;
	}
}
