// Stand-in for the Unity engine's core: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines and the frame loop (Unity 3 rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs a scene of game objects for a host that calls Engine.Frame once per frame. The first
	/// frame brings the behaviours of listed objects up to date; after that each frame calls Start
	/// on behaviours not yet started, calls Update on live ones, resumes waiting coroutines and
	/// carries out timed destroys. Adding components, toggling activity and instantiating all pass
	/// through Engine.Refresh. Refresh sends Awake, OnEnable and OnDisable by reflection, and holds
	/// them back while the scene is being built or a copy is being made.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class ExecuteInEditMode : Attribute { }

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	// The host's side: frames, reset and the list of live objects.
	public static class Engine
	{
		internal static List<GameObject> list = new List<GameObject>();
		internal static List<Object> assets = new List<Object>();
		internal static List<Coroutine> running = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> pending = new List<KeyValuePair<Object, double>>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static bool building = true;
		internal static int suspend, frame;
		internal static double time;

		public static IReadOnlyList<GameObject> objects => list;

		// Makes the object (and its children) a prefab: kept out of the scene, never updated or found; Instantiate copies it.
		public static void Prefab(GameObject g)
		{
			list.Remove(g);
			foreach (Transform t in g.transform.kids) Prefab(t.gameObject);
		}

		public static void Frame(float deltaTime)
		{
			if (building)
			{
				building = false;
				foreach (GameObject g in list.ToArray()) Refresh(g);
			}
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
			// Only Start and Update are called each frame here; Unity also calls LateUpdate after
			// every Update, and FixedUpdate on its fixed step.
			foreach (MonoBehaviour b in Behaviours())
				if (b.live && b.started) Call(b, "Update");
			foreach (Coroutine c in running.ToArray())
				if (!c.done && c.frame < frame && (c.wait is WaitForSeconds ? time >= c.until : !(c.wait is Coroutine w) || w.done)) Step(c);
			foreach (var p in pending.ToArray())
				if (p.Value <= time) { pending.Remove(p); Kill(p.Key); }
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.live) { b.live = false; Call(b, "OnDisable"); }
			foreach (GameObject g in list) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			list.Clear(); assets.Clear(); running.Clear(); pending.Clear();
			building = true; suspend = 0; frame = 0; time = 0;
			Time.deltaTime = 0;
			Input.Clear();
		}

		static List<MonoBehaviour> Behaviours()
		{
			var r = new List<MonoBehaviour>();
			foreach (GameObject g in list)
				if (g.activeSelf) foreach (Component c in g.comps) if (c is MonoBehaviour b) r.Add(b);
			return r;
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Refresh(MonoBehaviour b)
		{
			if (building || suspend > 0 || b.destroyed) return;
			if (b.gameObject.activeSelf && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			bool want = b.gameObject.activeSelf && b.enabled && b.awoken && !b.destroyed;
			if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
			else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
		}

		internal static void Refresh(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b) Refresh(b);
		}

		static MethodInfo[] Find(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var found)) return found;
			var r = new List<MethodInfo>();
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) r.Add(m);
			return methods[(t, name)] = r.ToArray();
		}

		// Calls the named method if the behaviour has one (any visibility); an IEnumerator result runs as a coroutine.
		internal static bool Call(MonoBehaviour b, string name, bool hasArg = false, object arg = null)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Find(b.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
				if (ps.Length == 0 && pick == null) pick = m;
			}
			if (pick == null) return false;
			try
			{
				object r = pick.Invoke(b, pick.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e) b.StartCoroutine(e);
			}
			catch (TargetInvocationException x) { Debug.LogError(x.InnerException); }
			return true;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeSelf)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine, owner = owner };
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception x) { Debug.LogError(x); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
			foreach (Coroutine p in running.ToArray())
				if (p.wait == c && !p.done) Step(p);
		}

		internal static void Stop(Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in running.ToArray()) if (which(c)) { c.done = true; running.Remove(c); }
		}

		internal static void Destroy(Object o, double t) { pending.Add(new KeyValuePair<Object, double>(o, time + t)); }

		/// <summary>
		/// Destroying a component here only marks it destroyed and leaves it in its object's list
		/// without OnDisable, and no OnDestroy is ever sent. Unity removes the component and sends
		/// OnDisable and OnDestroy to destroyed scripts.
		/// </summary>
		static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				g.transform._parent?.kids.Remove(g.transform);
				Kill(g);
			}
			else { o.destroyed = true; assets.Remove(o); }
		}

		static void Kill(GameObject g)
		{
			foreach (Transform t in g.transform.kids.ToArray()) Kill(t.gameObject);
			foreach (Component c in g.comps)
				if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
			Stop(c => c.owner.gameObject == (object)g);
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			list.Remove(g);
		}
	}

	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get => _name; set => _name = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				foreach (GameObject g in Engine.list)
					if (g.activeSelf)
					{
						if (type == typeof(GameObject)) r.Add(g);
						else foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) r.Add(c);
					}
			}
			else foreach (Object o in Engine.assets) if (type.IsInstanceOfType(o)) r.Add(o);
			Array a = Array.CreateInstance(type, r.Count);
			for (int i = 0; i < r.Count; i++) a.SetValue(r[i], i);
			return (Object[])a;
		}

		// Copies a GameObject (given as itself or any of its components) with its children and components.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.suspend++;
			GameObject copy = Clone(src, null, map);
			foreach (var p in map)
				if (p.Key is Component s && !(s is Transform)) CopyFields(s, (Component)p.Value, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.suspend--;
			foreach (var p in map) if (p.Value is GameObject g) Engine.Refresh(g);
			return map[original];
		}

		static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			// The copy keeps the source's name, while Unity appends "(Clone)" to the name of the
			// top object it instantiates.
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeSelf = s.activeSelf };
			map[s] = d;
			map[s.transform] = d.transform;
			Transform t = d.transform;
			t._parent = parent;
			parent?.kids.Add(t);
			t.localPosition = s.transform.localPosition;
			t.localRotation = s.transform.localRotation;
			t.localScale = s.transform.localScale;
			foreach (Component c in s.comps)
				if (!(c is Transform)) map[c] = d.Add(c.GetType(), false);
			foreach (Transform k in s.transform.kids) Clone(k.gameObject, t, map);
			return d;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			for (Type t = s.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				// Every instance field is copied, private and non-serialized ones too, while
				// Unity's Instantiate copies only serialized fields and leaves the rest as a new
				// instance sets them.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(s);
					if (v is Object o && map.TryGetValue(o, out Object m)) v = m;
					f.SetValue(d, v);
				}
			}
			if (d is Renderer r) r.own = false;
			if (d is MeshFilter mf) mf.own = false;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool activeSelf = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Add(typeof(Transform), false);
			Engine.list.Add(this);
		}

		public bool active
		{
			get => activeSelf;
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				Engine.Refresh(this);
				if (!value) Engine.Stop(c => c.owner.gameObject == (object)this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform t in transform.kids.ToArray()) t.gameObject.SetActiveRecursively(state);
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();

		internal Component Add(Type type, bool require)
		{
			if (require)
				foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (GetComponent(a.m_Type0) == null) Add(a.m_Type0, true);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b) Engine.Refresh(b);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(string type)
		{
			foreach (Component c in comps) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public void SendMessage(string methodName) { Send(methodName, false, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, true, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, false, null, options); }

		void Send(string name, bool hasArg, object arg, SendMessageOptions options)
		{
			bool got = false;
			if (activeSelf)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour b && b.enabled && !b.destroyed) got |= Engine.Call(b, name, hasArg, arg);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.list.FindAll(g => g.activeSelf && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		/// <summary>
		/// Set-only in this stub, while Unity's Component.tag can also be read.
		/// </summary>
		public string tag { set => go.tag = value; }
		public Renderer renderer => go.renderer;
		public Camera camera => go.camera;
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Always true with no setter here, unlike Unity, where enabled can be set and a disabled
		/// script gets no Update.
		/// </summary>
		public bool enabled => true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Like Unity, a new parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get => _parent;
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				_parent?.kids.Remove(this);
				_parent = value;
				value?.kids.Add(this);
				position = p;
				rotation = r;
				localScale = value is null ? s : new Vector3(s.x / value.lossyScale.x, s.y / value.lossyScale.y, s.z / value.lossyScale.z);
			}
		}

		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent is null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent is null ? p : _parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!(_parent is null)) p = _parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		/// <summary>
		/// Matches only a direct child's exact name; Unity's Find also takes a path such as "a/b"
		/// to reach deeper children.
		/// </summary>
		public Transform Find(string name) => kids.Find(k => k.name == name);
	}
}
