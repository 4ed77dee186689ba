// Stand-in for the game engine (not the real engine): renderers, sprites, textures, particle
// systems and animators. Nothing is drawn: they keep the state the scripts set and read
// (sorting, sprite, colour, sizes, playing state, played animation states).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public virtual Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }

		// World box around the sprite's corners, as the transform places them.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds local = sprite.bounds;
				Vector3 c = new Vector3 (flipX ? -local.center.x : local.center.x, flipY ? -local.center.y : local.center.y, 0f);
				Vector3 e = local.extents;
				Bounds world = new Bounds (transform.TransformPoint (c - e), Vector3.zero);
				world.Encapsulate (transform.TransformPoint (c + e));
				world.Encapsulate (transform.TransformPoint (c + new Vector3 (e.x, -e.y, 0f)));
				world.Encapsulate (transform.TransformPoint (c + new Vector3 (-e.x, e.y, 0f)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class Material : Object { }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// Local box in world units; the pivot (in pixels, as the engine gives it) sits at the origin.
		public Bounds bounds
		{
			get
			{
				Vector2 size = new Vector2 (rect.width, rect.height) / pixelsPerUnit;
				Vector2 centre = (new Vector2 (rect.width, rect.height) * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds (centre, size);
			}
		}

		// pivot is normalized (0..1) as in the engine's Create; it is kept in pixels.
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { name = "", texture = texture, rect = rect, pivot = new Vector2 (pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}

		// Host helper: a blank sprite of the given world size with a centred pivot.
		internal static Sprite Create (string name, float width, float height)
		{
			Texture2D tex = new Texture2D (Mathf.RoundToInt (width * 100f), Mathf.RoundToInt (height * 100f));
			Sprite s = Create (tex, new Rect (0f, 0f, width * 100f, height * 100f), new Vector2 (0.5f, 0.5f));
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// No pixels: ReadPixels and Apply only record that they ran.
	public class Texture2D : Texture
	{
		internal bool pixelsRead { get; private set; }
		public bool applied { get; private set; }
		public bool isReadable { get; private set; } = true;

		public Texture2D (int width, int height) { this.width = width; this.height = height; }
		public void ReadPixels (Rect source, int destX, int destY) { pixelsRead = true; }
		public void Apply (bool updateMipmaps, bool makeNoLongerReadable)
		{
			applied = true;
			if (makeNoLongerReadable) isReadable = false;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth { get; private set; }
		public RenderTextureFormat format { get; private set; }

		public RenderTexture (int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}
	}

	[RequireComponent (typeof (MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	// Playing state only; no particles.
	[RequireComponent (typeof (ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
		public void Play () { playing = true; }
		public void Stop () { playing = false; }
	}

	// Plays no animation: Play records the state name.
	public class Animator : Behaviour
	{
		[NonSerialized] public string currentState;
		[NonSerialized] public List<string> playedStates = new List<string> ();

		public void Play (string stateName)
		{
			currentState = stateName;
			playedStates.Add (stateName);
		}
	}
}
