using UnityEngine;

namespace Zalmera
{
	public class OverriderSortOrder : MonoBehaviour
	{
		// Member names are the sorting-layer names.
		public enum sortNameType
		{
			Default,
			S_PICK,
			S_DRAG,
			S_LIGHT,
			S_UI,
			S_OVERUI
		}

		public sortNameType sortingLayerName;
		public int sortingOrder;
	}
}
