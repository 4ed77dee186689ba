// Stand-in for the game engine (not the real engine): 2D colliders, point and ray queries, and a
// plain fall-and-land step for non-kinematic bodies (no real physics solver).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D> (); } }

		// The collider's outline in world space.
		internal virtual List<Vector2> WorldOutline () { return new List<Vector2> (); }
		internal virtual bool ContainsPoint (Vector2 p) { return Geometry.Inside (WorldOutline (), p); }

		public Bounds bounds
		{
			get
			{
				List<Vector2> pts = WorldOutline ();
				if (pts.Count == 0) return new Bounds (transform.position, Vector3.zero);
				Bounds b = new Bounds (pts[0], Vector3.zero);
				foreach (Vector2 p in pts) b.Encapsulate (p);
				return b;
			}
		}
		public bool OverlapPoint (Vector2 point) { return ContainsPoint (point); }

		internal List<Vector2> ToWorld (IEnumerable<Vector2> local)
		{
			List<Vector2> list = new List<Vector2> ();
			foreach (Vector2 p in local) list.Add (transform.TransformPoint (p + offset));
			return list;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override List<Vector2> WorldOutline ()
		{
			float x = size.x / 2f, y = size.y / 2f;
			return ToWorld (new[] { new Vector2 (-x, -y), new Vector2 (x, -y), new Vector2 (x, y), new Vector2 (-x, y) });
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2 (-0.5f, -0.5f), new Vector2 (0.5f, -0.5f), new Vector2 (0.5f, 0.5f), new Vector2 (-0.5f, 0.5f) } };
		public Vector2[] points { get { return paths.Count > 0 ? paths[0] : new Vector2[0]; } set { SetPath (0, value); } }
		public int pathCount { get { return paths.Count; } set { while (paths.Count < value) paths.Add (new Vector2[0]); if (paths.Count > value) paths.RemoveRange (value, paths.Count - value); } }
		public Vector2[] GetPath (int index) { return (Vector2[])paths[index].Clone (); }
		public void SetPath (int index, Vector2[] path) { pathCount = Math.Max (pathCount, index + 1); paths[index] = (Vector2[])path.Clone (); }
		internal override List<Vector2> WorldOutline ()
		{
			List<Vector2> all = new List<Vector2> ();
			foreach (Vector2[] path in paths) all.AddRange (ToWorld (path));
			return all;
		}
		internal override bool ContainsPoint (Vector2 p)
		{
			foreach (Vector2[] path in paths) if (Geometry.Inside (ToWorld (path), p)) return true;
			return false;
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2 (-0.5f, 0f), new Vector2 (0.5f, 0f) };
		internal override List<Vector2> WorldOutline () { return ToWorld (points); }
		internal override bool ContainsPoint (Vector2 p) { return false; }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float gravityScale = 1f;
		public Vector2 velocity;
		[NonSerialized] internal readonly HashSet<Collider2D> contacts = new HashSet<Collider2D> ();
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool (RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0f, -9.81f);
		public const int DefaultRaycastLayers = ~4;
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)> ();

		static Physics2D ()
		{
			int pick = LayerMask.NameToLayer ("L_PICK"), interact = LayerMask.NameToLayer ("L_INTERACT");
			IgnoreLayerCollision (pick, pick);
			IgnoreLayerCollision (pick, interact);
			IgnoreLayerCollision (interact, interact);
		}

		// The layer collision matrix of the project settings: pickable items and containers do
		// not collide with each other; everything lands on the other layers.
		public static void IgnoreLayerCollision (int a, int b, bool ignore = true)
		{
			if (ignore) { ignored.Add ((a, b)); ignored.Add ((b, a)); }
			else { ignored.Remove ((a, b)); ignored.Remove ((b, a)); }
		}
		public static bool GetIgnoreLayerCollision (int a, int b) { return ignored.Contains ((a, b)); }

		static List<Collider2D> Colliders (int layerMask)
		{
			List<Collider2D> list = new List<Collider2D> ();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D> ())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add (c);
			return list;
		}

		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D[] all = RaycastAll (origin, direction, distance, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D ();
		}

		// Hits sorted by distance; distance 0 is a point test at the origin.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D> ();
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Colliders (layerMask))
			{
				float d = c.ContainsPoint (origin) ? 0f : distance > 0f ? Geometry.RayEntry (c, origin, dir, distance) : -1f;
				if (d >= 0f) hits.Add (new RaycastHit2D { collider = c, distance = d, point = origin + dir * d });
			}
			hits.Sort ((a, b) => a.distance.CompareTo (b.distance));
			return hits.ToArray ();
		}

		public static Collider2D OverlapPoint (Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			Collider2D[] all = OverlapPointAll (point, layerMask);
			return all.Length > 0 ? all[0] : null;
		}
		public static Collider2D[] OverlapPointAll (Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Colliders (layerMask).FindAll (c => c.ContainsPoint (point)).ToArray ();
		}

		static bool Collides (Collider2D a, Collider2D b)
		{
			return !ignored.Contains ((a.gameObject.layer, b.gameObject.layer));
		}

		static bool SameBody (Collider2D c, Rigidbody2D body)
		{
			return c.transform.IsChildOf (body.transform) || body.transform.IsChildOf (c.transform);
		}

		// One fixed step: bodies fall and land on what is below them; triggers report overlaps.
		internal static void Step (float dt)
		{
			List<Collider2D> all = Colliders (~0);
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D> ())
			{
				if (body.isKinematic || body.destroyed) continue;
				List<Collider2D> own = all.FindAll (c => !c.isTrigger && c.attachedRigidbody == body);
				body.velocity += gravity * body.gravityScale * dt;
				float dy = body.velocity.y * dt;
				Collider2D ground = null;
				float lift = 0f;
				foreach (Collider2D mine in own)
				{
					Bounds mb = mine.bounds;
					foreach (Collider2D other in all)
					{
						if (other.isTrigger || SameBody (other, body) || !Collides (mine, other)) continue;
						Bounds ob = other.bounds;
						if (mb.max.x <= ob.min.x || mb.min.x >= ob.max.x) continue;
						float top = ob.max.y;
						// A body can only land on the top of another collider's bounding box, so
						// walls, ceilings and rotation are never handled as Unity's physics solver
						// handles them.
						if (mb.min.y < top - 0.01f || mb.min.y + dy > top) continue;
						if (ground == null || top - mb.min.y > lift) { ground = other; lift = top - mb.min.y; }
					}
				}
				if (ground == null)
				{
					body.transform.position += new Vector3 (body.velocity.x * dt, dy, 0f);
					body.contacts.Clear ();
					continue;
				}
				body.transform.position += new Vector3 (0f, lift, 0f);
				body.velocity = Vector2.zero;
				if (body.contacts.Add (ground))
				{
					Collider2D mine = own.Find (c => true);
					// Only OnCollisionEnter2D is sent, once for each new ground, and it carries no
					// contact points or relative velocity; Unity also sends OnCollisionStay2D and
					// OnCollisionExit2D.
					body.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { collider = ground, otherCollider = mine });
					ground.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { collider = mine, otherCollider = ground });
				}
			}
			foreach (Collider2D trigger in all.ToArray ())
			{
				if (!trigger.isTrigger || !trigger.isActiveAndEnabled) continue;
				foreach (Collider2D other in all)
				{
					if (other == trigger || !other.isActiveAndEnabled || !Collides (trigger, other)) continue;
					if (trigger.attachedRigidbody == null && other.attachedRigidbody == null) continue;
					// Overlap is tested on bounding boxes rather than on the shapes Unity tests,
					// and only OnTriggerStay2D is sent, on every step; Unity also sends
					// OnTriggerEnter2D and OnTriggerExit2D.
					if (!Geometry.Overlap (trigger, other)) continue;
					trigger.gameObject.SendMessage ("OnTriggerStay2D", other);
					other.gameObject.SendMessage ("OnTriggerStay2D", trigger);
				}
			}
		}
	}

	static class Geometry
	{
		internal static bool Inside (List<Vector2> poly, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
				if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
					p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
					inside = !inside;
			return inside;
		}

		internal static bool Overlap (Collider2D a, Collider2D b)
		{
			Bounds ab = a.bounds, bb = b.bounds;
			return ab.min.x < bb.max.x && ab.max.x > bb.min.x && ab.min.y < bb.max.y && ab.max.y > bb.min.y;
		}

		// Distance along the ray to the collider's outline, or -1 when it is not reached.
		internal static float RayEntry (Collider2D c, Vector2 o, Vector2 d, float max)
		{
			List<Vector2> pts = c.WorldOutline ();
			float best = -1f;
			int n = c is EdgeCollider2D ? pts.Count - 1 : pts.Count;
			for (int i = 0; i < n; i++)
			{
				Vector2 a = pts[i], b = pts[(i + 1) % pts.Count];
				Vector2 e = b - a;
				float den = d.x * e.y - d.y * e.x;
				if (Mathf.Abs (den) < 1e-7f) continue;
				Vector2 ao = a - o;
				float t = (ao.x * e.y - ao.y * e.x) / den;
				float s = (ao.x * d.y - ao.y * d.x) / den;
				if (t >= 0f && t <= max && s >= 0f && s <= 1f && (best < 0f || t < best)) best = t;
			}
			return best;
		}
	}
}
