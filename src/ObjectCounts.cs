using System;

/// <summary>
/// The objects of one patchwork that can be asked for, split into those standing once and those
/// with copies.
/// </summary>
[Serializable]
public class ObjectCounts {
	public string patchworkName;
	public ObjectCount[] singles;
	public ObjectCount[] multiples;
}
