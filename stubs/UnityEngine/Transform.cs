// Stand-in for the game engine (not the real engine): Transform hierarchy with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps local position, rotation and scale with a parent link and child list, and derives
	/// world values by walking up the parents; changing the parent reports activity changes to
	/// World.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform> ();
		Transform _parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent (value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		/// <summary>
		/// A root transform gives 0 here, unlike Unity, which gives its index among the scene's
		/// root objects.
		/// </summary>
		public int GetSiblingIndex () { return _parent == null ? 0 : _parent.children.IndexOf (this); }
		public void SetSiblingIndex (int index) { if (_parent != null) { _parent.children.Remove (this); _parent.children.Insert (Mathf.Clamp (index, 0, _parent.children.Count), this); } }
		public void SetAsFirstSibling () { SetSiblingIndex (0); }
		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }
		public bool IsChildOf (Transform p) { for (Transform t = this; t != null; t = t._parent) if (t == p) return true; return false; }
		/// <summary>
		/// Only direct children with that exact name are matched; unlike Unity's Find, a path with
		/// slashes never reaches deeper children.
		/// </summary>
		public Transform Find (string n)
		{
			foreach (Transform c in children) if (c.name == n) return c;
			return null;
		}

		public void SetParent (Transform newParent) { SetParent (newParent, true); }
		public void SetParent (Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals (newParent, _parent)) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove (this);
			_parent = newParent;
			if (newParent != null) newParent.children.Add (this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
			}
			World.ActiveChanged (gameObject, wasActive);
		}
		static float Div (float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale (localScale, p);
			return _parent == null ? local : _parent.TransformPoint (local);
		}
		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 local = (_parent == null ? p : _parent.InverseTransformPoint (p)) - localPosition;
			local = Quaternion.Inverse (localRotation) * local;
			return new Vector3 (Div (local.x, localScale.x), Div (local.y, localScale.y), Div (local.z, localScale.z));
		}
		public Vector3 TransformDirection (Vector3 d) { return rotation * d; }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint (localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint (value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale (_parent.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate (float x, float y, float z) { Translate (new Vector3 (x, y, z)); }
		public void Translate (Vector3 t) { position += rotation * t; }
		public void Translate (Vector3 t, Space space) { if (space == Space.World) position += t; else Translate (t); }
		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler (x, y, z); }
		public void Rotate (Vector3 e) { Rotate (e.x, e.y, e.z); }
	}

	public enum Space { World, Self }
}
