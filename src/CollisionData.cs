using System;

/// <summary>
/// The bounding boxes of every object on every patchwork. An object with count n stands n times in
/// a row, one box each.
/// </summary>
[Serializable]
public class CollisionData {
	public Patchwork[] patchworks;
	
	[Serializable]
	public class Patchwork {
		public string name;
		public PatchworkObject[] objects;
	}
	
	[Serializable]
	public class PatchworkObject {
		public string name;
		public int count;
		public Vector2Serializable[] boundingbox;	// min, max
	}
}
