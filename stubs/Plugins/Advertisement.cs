// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): an ad service. Every placement
// is ready once the service is initialised; Show records the placement shown (nothing is shown).
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>The placements shown, most recent last, for tests to read.</summary>
		public static readonly List<string> shownPlacements = new List<string>();

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId)
		{
			if (!isInitialized) { Debug.LogWarning("Advertisement.Show before Initialize"); return; }
			shownPlacements.Add(placementId);
		}
	}
}
