/*
 * Serializable root that holds the array of per-patchwork object counts.
 */
using System;

[Serializable]
public class ObjectCountsData {
	public ObjectCounts[] objectCounts;
}
