// Stand-in for the Unity engine's camera, rendering, collider, particle, GUI texture and audio components (plain data; audio prints what plays).
using System;

namespace UnityEngine
{
	// Orthographic only; looks along its local +z.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5, nearClipPlane = 0.3f;
		public Color backgroundColor;
		public int cullingMask = -1;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.list)
					if (g.activeSelf && g.tag == "MainCamera" && g.camera != null && g.camera.enabled) return g.camera;
				return null;
			}
		}

		Vector3 World(float vx, float vy, float z)
		{
			var l = new Vector3((vx - 0.5f) * 2 * orthographicSize * aspect, (vy - 0.5f) * 2 * orthographicSize, z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => World(position.x / Screen.width, position.y / Screen.height, position.z);
		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		public Ray ViewportPointToRay(Vector3 position) => new Ray(World(position.x, position.y, nearClipPlane), transform.rotation * Vector3.forward);
		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((l.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, (l.y / (2 * orthographicSize) + 0.5f) * Screen.height, l.z);
		}
		public float GetScreenWidth() => Screen.width;
		public float GetScreenHeight() => Screen.height;
	}

	public class BoxCollider : Component
	{
		public Vector3 center, size = Vector3.one;

		// The ray against the box in the object's own space (rotation and scale included); an inactive object is not hit.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!gameObject.activeSelf) return false;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float tmin = float.NegativeInfinity, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float h = Math.Abs(size[i]) / 2;
				if (d[i] == 0) { if (Math.Abs(o[i]) > h) return false; continue; }
				float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (!(tmin <= tmax && tmin >= 0)) return false;
			hitInfo.point = ray.GetPoint(tmin);
			return true;
		}

		public Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.one * float.MaxValue, max = -min;
				for (int i = 0; i < 8; i++)
				{
					var c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					Vector3 p = transform.TransformPoint(center + Vector3.Scale(c, size));
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity's Shader.Find gives null when no shader has that name; this stub returns a new
		/// Shader carrying any name it is given, so a lookup never fails here.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
	}

	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Clamp = 1 }
	public enum FilterMode { Trilinear = 2 }

	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
		public FilterMode filterMode;
		public Texture() { Engine.assets.Add(this); }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// Unity decodes PNG or JPG data into the texture, resizing it, and returns false when it
		/// cannot; this stub decodes nothing and only answers whether at least 24 bytes were
		/// passed.
		/// </summary>
		public bool LoadImage(byte[] data) => data != null && data.Length >= 24;
		/// <summary>
		/// Unity's SetPixel changes one pixel, which Apply then uploads; here both bodies are
		/// empty.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		internal bool own;
		Mesh m;
		public Mesh mesh
		{
			get
			{
				if (!own) { m = m is null ? new Mesh() : new Mesh { vertices = m.vertices, uv = m.uv, triangles = m.triangles }; own = true; }
				return m;
			}
		}
	}

	public class Renderer : Component
	{
		internal bool own;
		Material m;
		public bool enabled = true;
		// Made per renderer on first use, like Unity's instanced material.
		public Material material
		{
			get
			{
				if (!own) { m = m is null ? new Material((Shader)null) : new Material(m); own = true; }
				return m;
			}
			set { m = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool loop = true, isPlaying;
		public float startSpeed = 5;
		public void Play() { isPlaying = true; }
		/// <summary>
		/// In Unity Clear removes the system's live particles; this stub has none and the body does
		/// nothing.
		/// </summary>
		public void Clear() { }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
	}

	// Prints "[audio] <clip name>" for every sound that starts.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public void Play()
		{
			if (clip is null) return;
			Console.Out.WriteLine("[audio] " + clip.name);
		}
		public void PlayOneShot(AudioClip clip) { Console.Out.WriteLine("[audio] " + clip.name); }
		public void Stop() { }
	}

	public static class Social
	{
		public static void ShowLeaderboardUI() { Console.Out.WriteLine("[social] no leaderboard service is available"); }
	}
}
