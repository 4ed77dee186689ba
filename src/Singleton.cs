using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Finds the scene's object of type T, or null when there is none.
	/// </summary>
	public class Singleton<T> where T : Object
	{
		private static T _instance;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					T[] found = Object.FindObjectsOfType<T>();
					_instance = found.Length > 0 ? found[0] : null;
				}
				return _instance;
			}
		}
	}
}
