// Plain stand-in for the cross-promotion ad service (not the real service): it holds the icons and
// game ids it would have downloaded (empty unless the host fills the public lists) and reaches no network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
	public class games_id
	{
		public int game_id;
	}

	public class ParseController : MonoBehaviour
	{
		public Action<List<Sprite>, List<games_id>> OnDownloadedIcons;
		public List<Sprite> Icons = new List<Sprite>();
		public List<games_id> gamesIds = new List<games_id>();

		public bool IconsDownloaded { get; private set; }

		public void GetCrossMarketingObjects ()
		{
			IconsDownloaded = true;
			if (OnDownloadedIcons != null)
			{
				OnDownloadedIcons(Icons, gamesIds);
			}
		}

		public void ClearForReload ()
		{
			IconsDownloaded = false;
		}
	}
}
