// Stand-in for the game engine (not the real engine): the object model the scripts rely on.
// Objects, game objects, components and behaviours; destroyed objects compare equal to null;
// Instantiate copies a hierarchy with its serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		internal bool pendingDestroy;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID () { return instanceId; }
		public override int GetHashCode () { return instanceId; }
		public override bool Equals (object other) { return ReferenceEquals (this, other) || (other == null && destroyed); }
		/// <summary>
		/// The type's short name is used here, where Unity prints the full type name, as in "Player
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		public static bool operator == (Object a, Object b)
		{
			if (IsNull (a) || IsNull (b)) return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }

		public static void Destroy (Object obj) { Destroy (obj, 0f); }
		public static void Destroy (Object obj, float t)
		{
			if (IsNull (obj)) return;
			World.ScheduleDestroy (obj, t);
		}
		public static void DestroyImmediate (Object obj) { if (!IsNull (obj)) World.DestroyNow (obj); }
		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// The root of whatever object is given is kept; Unity applies DontDestroyOnLoad only
			// to root objects or their components, and for a child it warns and does nothing.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)Cloner.Clone (original, null, null, null); }
		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)Cloner.Clone (original, null, null, parent); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone (original, position, rotation, null); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone (original, position, rotation, parent); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone (original, position, rotation, null); }

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			List<T> found = new List<T> ();
			foreach (GameObject go in World.AllObjects ())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T) found.Add (go as T);
				foreach (Component c in go.components) if (c is T && !c.destroyed) found.Add (c as T);
			}
			return found.ToArray ();
		}
		public static T FindObjectOfType<T> () where T : Object
		{
			T[] all = FindObjectsOfType<T> ();
			return all.Length > 0 ? all[0] : null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		public int layer;
		public string tag = "Untagged";
		public bool isStatic;
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			transform = new Transform ();
			transform.Attach (this);
			components.Add (transform);
			World.Register (this);
			foreach (Type t in types) AddComponent (t);
		}

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !activeSelfValue) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			World.ActiveChanged (this, was);
		}

		/// <summary>
		/// This only compares strings, so a tag that is not defined just gives false, where Unity
		/// reports an undefined tag as an error.
		/// </summary>
		public bool CompareTag (string t) { return tag == t; }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public Component AddComponent (Type type)
		{
			if (type == typeof (RectTransform)) return RectTransform.Replace (this);
			foreach (RequireComponent req in type.GetCustomAttributes (typeof (RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1 })
					if (r != null && GetComponent (r) == null) AddComponent (r);
			Component c = (Component)Activator.CreateInstance (type, true);
			if (c is MonoBehaviour && type.Assembly != typeof (Object).Assembly) Cloner.Fill (c, type.Assembly, 0);
			c.Attach (this);
			components.Add (c);
			World.ComponentAdded (c);
			return c;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType (c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }
		public T[] GetComponents<T> ()
		{
			List<T> list = new List<T> ();
			foreach (Component c in components) if (c is T && !c.destroyed) list.Add ((T)(object)c);
			return list.ToArray ();
		}
		public T GetComponentInChildren<T> () { return GetComponentInChildren<T> (false); }
		public T GetComponentInChildren<T> (bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T> (includeInactive);
			return all.Length > 0 ? all[0] : default (T);
		}
		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			List<T> list = new List<T> ();
			Collect (this, includeInactive, list);
			return list.ToArray ();
		}
		// Without includeInactive, only objects active in the hierarchy (or, inside a prefab
		// asset, active up to the asset's root) are searched, the object asked included.
		static void Collect<T> (GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !ActiveInAsset (go)) return;
			list.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform.children) Collect (child.gameObject, includeInactive, list);
		}
		static bool ActiveInAsset (GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeSelfValue) return false;
				if (t.gameObject.isAsset) return true;
			}
			return false;
		}
		/// <summary>
		/// The walk also goes through inactive objects, while Unity's GetComponentInParent without
		/// includeInactive skips objects that are inactive in the hierarchy.
		/// </summary>
		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T> ();
				if (c != null && !(c is Object o && !o)) return c;
			}
			return default (T);
		}
		/// <summary>
		/// If no behaviour has the method, nothing happens here, while Unity's default
		/// SendMessageOptions.RequireReceiver logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value = null) { Messages.Send (this, methodName, value); }
	}

	public class Component : Object
	{
		GameObject _gameObject;
		internal void Attach (GameObject go) { _gameObject = go; }
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public Component GetComponent (Type type) { return _gameObject.GetComponent (type); }
		public T GetComponent<T> () { return _gameObject.GetComponent<T> (); }
		public T[] GetComponents<T> () { return _gameObject.GetComponents<T> (); }
		public T GetComponentInChildren<T> () { return _gameObject.GetComponentInChildren<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive) { return _gameObject.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> () { return _gameObject.GetComponentsInChildren<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return _gameObject.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return _gameObject.GetComponentInParent<T> (); }
		public bool CompareTag (string t) { return _gameObject.tag == t; }
		public void SendMessage (string methodName, object value = null) { Messages.Send (_gameObject, methodName, value); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				World.EnabledChanged (this);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabledCalled;
		internal readonly List<World.Invocation> invokes = new List<World.Invocation> ();
		internal readonly List<Coroutine> coroutines = new List<Coroutine> ();

		public void Invoke (string methodName, float time) { invokes.Add (new World.Invocation (methodName, Time.time + time, -1f)); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { invokes.Add (new World.Invocation (methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke () { invokes.Clear (); }
		public void CancelInvoke (string methodName) { invokes.RemoveAll (i => i.method == methodName); }
		public bool IsInvoking (string methodName) { return invokes.Exists (i => i.method == methodName); }

		/// <summary>
		/// The coroutine starts even when the object is inactive, while Unity refuses to start it
		/// and logs an error.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine c = new Coroutine (routine);
			coroutines.Add (c);
			World.Advance (this, c);
			return c;
		}
		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines () { foreach (Coroutine c in coroutines) c.done = true; coroutines.Clear (); }
		public static void print (object message) { Debug.Log (message); }
	}

	public sealed class Coroutine
	{
		internal readonly IEnumerator routine;
		internal object waiting;
		internal float resumeAt;
		internal int frame;
		internal bool done;
		internal Coroutine (IEnumerator r) { routine = r; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds (float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Finds and calls the engine's messages (Awake, Start, Update, ...) by name, private ones too.
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo> ();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo Find (Type type, string name)
		{
			if (cache.TryGetValue ((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods (Flags | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters ().Length <= 1) { m = mi; break; }
			cache[(type, name)] = m;
			return m;
		}

		internal static object Call (MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Find (b.GetType (), name);
			if (m == null) return null;
			try { return m.Invoke (b, m.GetParameters ().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				return null;
			}
		}

		internal static void Send (GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray ())
				if (c is MonoBehaviour b && !b.destroyed && (b.enabled || name.StartsWith ("OnCollision") || name.StartsWith ("OnTrigger")))
				{
					object r = Call (b, name, arg);
					if (r is IEnumerator e) b.StartCoroutine (e);
				}
		}
	}

	// Copies a hierarchy as the engine's Instantiate does: serialized fields are copied, and
	// references to objects inside the copied hierarchy are pointed at their copies.
	static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset (original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			World.suspendMessages++;
			GameObject copy;
			try
			{
				copy = CopyTree (source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyFields (c, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent (parent, position.HasValue);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { World.suspendMessages--; }
			World.ActivateTree (copy);
			return map[original];
		}

		static Object CloneAsset (Object original)
		{
			Object copy = (Object)Activator.CreateInstance (original.GetType (), true);
			for (Type t = original.GetType (); t != typeof (Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Flags)) f.SetValue (copy, f.GetValue (original));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (source.name);
			if (source.transform is RectTransform rect) RectTransform.Replace (go).sizeDelta = rect.sizeDelta;
			map[source] = go;
			map[source.transform] = go.transform;
			go.layer = source.layer; go.tag = source.tag; go.isStatic = source.isStatic;
			go.activeSelfValue = source.activeSelfValue;
			if (parent != null) go.transform.SetParent (parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance (c.GetType (), true);
				nc.Attach (go);
				go.components.Add (nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform.children.ToArray ())
				if (!child.gameObject.destroyed) CopyTree (child.gameObject, go.transform, map);
			return go;
		}

		static bool Serialized (FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined (typeof (NonSerializedAttribute), false) || typeof (Delegate).IsAssignableFrom (f.FieldType)) return false;
			if (engineType) return true;
			return f.IsPublic || f.IsDefined (typeof (SerializeField), false);
		}

		// Scene objects come from the engine's serializer, which leaves no serialized list, array
		// or [Serializable] class field of the game's own null.
		internal static void Fill (object obj, Assembly game, int depth)
		{
			// Nested serializable classes are filled here only to a depth of 7, while Unity's
			// serializer goes to a depth of 10.
			for (Type t = obj.GetType (); depth < 7 && t.Assembly == game; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Flags))
				{
					Type ft = f.FieldType;
					if (!Serialized (f, false) || f.GetValue (obj) != null) continue;
					object v = ft.IsArray ? Array.CreateInstance (ft.GetElementType (), 0)
						: ft.IsGenericType && ft.GetGenericTypeDefinition () == typeof (List<>) ? Activator.CreateInstance (ft)
						: ft.Assembly == game && ft.IsClass && ft.IsDefined (typeof (SerializableAttribute), false) ? Activator.CreateInstance (ft, true) : null;
					if (v == null) continue;
					f.SetValue (obj, v);
					if (!(v is IList)) Fill (v, game, depth + 1);
				}
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType (); t != typeof (Component) && t != typeof (Behaviour) && t != typeof (MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof (Object).Assembly;
				foreach (FieldInfo f in t.GetFields (Flags))
					if (Serialized (f, engine)) f.SetValue (to, Copy (f.GetValue (from), map, engine));
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object Copy (object value, Dictionary<Object, Object> map, bool engine)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue (o, out Object m) ? m : o;
			Type type = value.GetType ();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance (type.GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue (Copy (array.GetValue (i), map, engine), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance (type);
				foreach (object item in list) copy.Add (Copy (item, map, engine));
				return copy;
			}
			if (!engine && !type.IsDefined (typeof (SerializableAttribute), false)) return null;
			object clone = Activator.CreateInstance (type, true);
			for (Type t = type; t != null && t != typeof (object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Flags))
					if (Serialized (f, engine)) f.SetValue (clone, Copy (f.GetValue (value), map, engine));
			return clone;
		}
	}
}
