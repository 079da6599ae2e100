// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites, text meshes and fonts as plain data.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public int spriteId;
	// The sprite collection's names, set by the host.
	public string[] spriteNames = new string[0];
	public int GetSpriteIdByName(string name) => Array.IndexOf(spriteNames, name);
	public string CurrentSpriteName => spriteId >= 0 && spriteId < spriteNames.Length ? spriteNames[spriteId] : null;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public tk2dFont font;
	public void Commit() { }
}

public class tk2dFont : UnityEngine.Object { }
