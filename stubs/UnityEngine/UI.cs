// Stand-in for the game engine (not the real engine): the UI pieces the scripts touch
// (rect transforms, images, texts, buttons) and serializable events. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A Transform with a size; the anchors and pivot are taken as centred, so anchoredPosition
	// is the local x/y position.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}

		// Puts a RectTransform in place of the object's Transform, keeping its place in the hierarchy.
		internal static RectTransform Replace (GameObject go)
		{
			Transform old = go.transform;
			if (old is RectTransform existing) return existing;
			RectTransform rt = new RectTransform ();
			rt.Attach (go);
			rt.localPosition = old.localPosition;
			rt.localRotation = old.localRotation;
			rt.localScale = old.localScale;
			Transform parent = old.parent;
			int index = old.GetSiblingIndex ();
			go.components[go.components.IndexOf (old)] = rt;
			go.transform = rt;
			World.suspendMessages++;
			try
			{
				old.SetParent (null, false);
				rt.SetParent (parent, false);
				rt.SetSiblingIndex (index);
				foreach (Transform child in old.children.ToArray ()) child.SetParent (rt, false);
			}
			finally { World.suspendMessages--; }
			old.destroyed = true;
			return rt;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	// Listeners added at run time are not copied by Instantiate, as in the engine.
	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();
		public void AddListener (UnityAction call) { listeners.Add (call); }
		public void RemoveListener (UnityAction call) { listeners.Remove (call); }
		public void RemoveAllListeners () { listeners.Clear (); }
		public void Invoke () { foreach (UnityAction call in listeners.ToArray ()) call (); }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent (typeof (RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	// The engine's UI would call onClick on a tap; the host calls onClick.Invoke () itself.
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}
}
