// Stand-in for the game engine (not the real engine): clock, pointer input, screen, camera,
// layers, player prefs, level loading, attributes, and EngineHost, the host-only controls that
// the example and the tests use to run frames and move the player's finger.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action> ();

		// Resets the whole world: objects, clock, input, prefs in memory, registered levels.
		public static void Reset ()
		{
			World.Reset ();
			levels.Clear ();
			Time.time = 0f; Time.deltaTime = 0f; Time.frameCount = 0; Time.realtimeSinceStartup = 0f;
			Input.Reset ();
			PlayerPrefs.Reload ();
			Application.loadedLevelName = "";
		}

		public static string PrefsFolder { get { return PlayerPrefs.folder; } set { PlayerPrefs.folder = value; PlayerPrefs.Reload (); } }

		public static void RegisterLevel (string name, Action builder) { levels[name] = builder; }

		// Destroys the scene and runs the level's builder; every active object's Awake runs before any Start.
		public static void LoadLevel (string name)
		{
			World.DestroyScene ();
			Application.loadedLevelName = name;
			Build (levels[name]);
		}

		// Runs a builder with messages held back, then wakes every active object it made.
		public static void Build (Action builder)
		{
			World.suspendMessages++;
			try { builder (); }
			finally { World.suspendMessages--; }
			foreach (GameObject go in World.AllObjects ())
				if (go.transform.parent == null) World.ActivateTree (go);
		}

		// Makes a prefab: an asset outside the scene that only Instantiate brings in.
		public static GameObject MakePrefab (GameObject go)
		{
			go.isAsset = true;
			return go;
		}

		// Missing art and sound: a blank sprite of a world size, a silent clip of a length.
		public static Sprite MakeSprite (string name, float width, float height) { return Sprite.Create (name, width, height); }
		public static AudioClip MakeClip (string name, float length) { return AudioClip.Create (name, length); }

		public static void Step (float deltaTime = 1f / 60f) { World.Step (deltaTime); }

		public static void Run (float seconds, float deltaTime = 1f / 60f)
		{
			int frames = Mathf.Max (1, Mathf.RoundToInt (seconds / deltaTime));
			for (int i = 0; i < frames; i++) World.Step (deltaTime);
		}

		// Puts the player's finger at a world position, pressed or not.
		public static void SetPointer (Vector2 worldPosition, bool pressed)
		{
			Camera cam = Camera.main;
			Input.mousePosition = cam != null ? cam.WorldToScreenPoint (worldPosition) : (Vector3)worldPosition;
			Input.SetButton (pressed);
		}

	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		static bool held, down, up;
		public static bool multiTouchEnabled;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is tracked here, so any other button always reads as up, unlike Unity,
		/// where buttons 1 and 2 are the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up; }
		internal static void SetButton (bool pressed)
		{
			if (pressed && !held) down = true;
			if (!pressed && held) up = true;
			held = pressed;
		}
		internal static void EndFrame () { down = false; up = false; }
		internal static void Reset () { held = down = up = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable fields here, while in Unity Screen.width and Screen.height are
		/// read-only properties that follow the game window.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public enum RenderTextureFormat { Default, ARGB32 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public RenderTexture targetTexture;
		public Color backgroundColor;
		public int renderCount { get; private set; }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera> ()) if (c.enabled && c.CompareTag ("MainCamera")) return c;
				return null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>
		/// This always maps as an orthographic camera, even when orthographic is false, unlike
		/// Unity, which maps a perspective camera through its view frustum.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3 ((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}
		// No rendering: a render into a target texture only counts.
		public void Render () { renderCount++; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel (string name) { World.pendingLevel = name; }
	}

	public static class Debug
	{
		internal static readonly List<string> messages = new List<string> ();
		public static void Log (object message) { messages.Add (message == null ? "Null" : message.ToString ()); }
		/// <summary>
		/// Warnings and errors go into the same list as plain messages, with no severity kept,
		/// unlike Unity, which writes them to the console as warnings and errors.
		/// </summary>
		public static void LogWarning (object message) { Log (message); }
		public static void LogError (object message) { Log (message); }
	}

	public static class PlayerPrefs
	{
		internal static string folder = Path.Combine (Path.GetTempPath (), "engine-prefs");
		static Dictionary<string, string> values;
		static string File { get { return Path.Combine (folder, "playerprefs.txt"); } }

		internal static void Reload () { values = null; }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string> ();
				if (System.IO.File.Exists (File))
					foreach (string line in System.IO.File.ReadAllLines (File))
					{
						int tab = line.IndexOf ('\t');
						if (tab > 0) values[Uri.UnescapeDataString (line.Substring (0, tab))] = Uri.UnescapeDataString (line.Substring (tab + 1));
					}
				return values;
			}
		}
		public static void Save ()
		{
			Directory.CreateDirectory (folder);
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add (Uri.EscapeDataString (kv.Key) + "\t" + Uri.EscapeDataString (kv.Value));
			System.IO.File.WriteAllLines (File, lines);
		}
		public static bool HasKey (string key) { return Values.ContainsKey (key); }
		/// <summary>
		/// Every set and delete writes the whole file at once here, while Unity keeps changes in
		/// memory until PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void DeleteKey (string key) { Values.Remove (key); Save (); }
		public static void DeleteAll () { Values.Clear (); Save (); }
		public static void SetInt (string key, int value) { Values[key] = value.ToString (); Save (); }
		public static void SetString (string key, string value) { Values[key] = value; Save (); }
		public static int GetInt (string key, int defaultValue = 0) { return Values.TryGetValue (key, out string v) && int.TryParse (v, out int i) ? i : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { return Values.TryGetValue (key, out string v) ? v : defaultValue; }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names come from this fixed table here, while Unity reads them from the project's
		/// layer settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "L_PICK", "L_INTERACT", "GroundColliders", "Collision" };
		public int value;
		public static implicit operator int (LayerMask m) { return m.value; }
		public static implicit operator LayerMask (int v) { return new LayerMask { value = v }; }
		public static int NameToLayer (string name) { return string.IsNullOrEmpty (name) ? -1 : Array.IndexOf (names, name); }
		public static string LayerToName (int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
		public static int GetMask (params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer (n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public static class SortingLayer
	{
		/// <summary>
		/// The sorting layers and their order are fixed here, while Unity reads them from the
		/// project's sorting layer settings.
		/// </summary>
		static readonly string[] order = { "Default", "S_PICK", "S_DRAG", "S_LIGHT", "S_UI", "S_OVERUI" };
		public static int GetLayerValueFromName (string name) { int i = Array.IndexOf (order, name); return i < 0 ? 0 : i; }
	}

	public static class Resources
	{
		internal static int unloadCount { get; private set; }
		/// <summary>
		/// This only counts calls and returns nothing, unlike Unity, which unloads unreferenced
		/// assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets () { unloadCount++; }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// The body is empty, so nothing is batched, unlike Unity, which combines the given
		/// objects' meshes for static batching.
		/// </summary>
		public static void Combine (GameObject[] gos, GameObject staticBatchRoot) { }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent (Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
	[AttributeUsage (AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }
	[AttributeUsage (AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }
	[AttributeUsage (AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute (float min, float max) { } }
}
