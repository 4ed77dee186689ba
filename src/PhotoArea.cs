using UnityEngine;

/// <summary>
/// Photo area, standing area for photo shooting
/// </summary>
using Zalmera;

namespace Zalmera
{
	/// <summary>
	/// StudioCamera only takes a studio photo over a standing area that carries this component.
	/// </summary>
	public class PhotoArea : MonoBehaviour {

		private PickController pc;
		private Container cont;

		private void Start () {
			pc = GetComponent<PickController>();
			cont = GetComponent<Container>();
		}
		
	}
}
