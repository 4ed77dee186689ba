/*
 * Shared event hub reached through the static Instance; only the drag state has a null-checked
 * trigger method here.
 */
using System;

namespace Zalmera
{
	public class EventsManager
	{
		public static EventsManager Instance = new EventsManager ();

		public Action<Scene.Type> OnLoadScene;
		public Action<bool> OnCharacterDragState;

		public void TriggerCharacterDragState (bool dragging)
		{
			if (OnCharacterDragState != null) {
				OnCharacterDragState (dragging);
			}
		}
	}
}
