/*
 * Stores which of two button kinds this object is; it has no behaviour.
 */
using UnityEngine;

namespace Zalmera
{
	public class MenuButton : MonoBehaviour
	{
		public enum ButtonType
		{
			Characters,
			GoHome
		}

		public ButtonType buttonType;
	}
}
