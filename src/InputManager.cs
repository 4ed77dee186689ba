using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Sits on the main camera. Reads the pointer each frame, presses the topmost item under it on
	/// pickLayer, drags it while the button is held and releases it on button up.
	/// </summary>
	public class InputManager : MonoBehaviour
	{
		public static InputManager Instance;

		public LayerMask pickLayer;

		public PickController TopMost { get; set; }

		public Vector3 GetMousePosition
		{
			get
			{
				Vector3 p = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
				return new Vector3(p.x, p.y, 0);
			}
		}

		void Awake ()
		{
			Instance = this;
			if (pickLayer == 0) pickLayer = LayerMask.GetMask("L_PICK");
		}

		void Update ()
		{
			if (Input.GetMouseButtonDown(0))
			{
				TopMost = PickTopMost();
				if (TopMost != null) TopMost.MouseDown();
			}
			else if (Input.GetMouseButton(0) && TopMost != null)
			{
				TopMost.MouseDrag();
			}
			if (Input.GetMouseButtonUp(0)) SimulateMUp();
		}

		/// <summary>
		/// The item under the pointer on the highest sorting layer, then the highest order.
		/// </summary>
		PickController PickTopMost ()
		{
			PickController best = null;
			int bestLayer = -1, bestOrder = int.MinValue;
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(GetMousePosition, Vector2.down, 0f, pickLayer))
			{
				PickController pc = hit.collider.GetComponentInParent<PickController>();
				if (pc == null) continue;
				SpriteRenderer sprite = pc.MainSprite;
				int layer = sprite != null ? SortingLayer.GetLayerValueFromName(sprite.sortingLayerName) : 0;
				int order = sprite != null ? sprite.sortingOrder : 0;
				if (layer > bestLayer || (layer == bestLayer && order > bestOrder))
				{
					best = pc; bestLayer = layer; bestOrder = order;
				}
			}
			return best;
		}

		public void SimulateMUp ()
		{
			PickController held = TopMost;
			TopMost = null;
			if (held != null) held.MouseUp();
		}
	}
}
