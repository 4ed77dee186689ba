using UnityEngine;

namespace Zalmera
{
	public class ButtonGoToScene : MonoBehaviour
	{
	}
}
