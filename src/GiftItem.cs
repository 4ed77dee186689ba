using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Prize shown in a bubble; offset and scale come from the inspector.
	/// </summary>
	public class GiftItem : MonoBehaviour
	{
		public Vector3 offset;
		public Vector3 scale = Vector3.one;

		public void SetOffset ()
		{
			transform.position += offset;
		}

		public void SetScale ()
		{
			transform.localScale = scale;
		}
	}
}
