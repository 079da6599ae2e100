/*
 * A serializable pairing of an object name with a count.
 */
using System;

[Serializable]
public class ObjectCount {
	public string name;
	public int count;
}
