/*
 * Caches the PickController and Container on its own GameObject at Start.
 */
using UnityEngine;

namespace Zalmera
{
	public class asd : MonoBehaviour 
	{
		private PickController pc;
		private Container cont;

		private void Start ()
		{
			pc = GetComponent<PickController> ();
			cont = GetComponent<Container> ();
		}
	}
}
