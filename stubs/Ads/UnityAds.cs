// Stands in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready, so Show answers Failed at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static void Initialize(string gameId) { Debug.Log("Advertisement.Initialize " + gameId); }
		public static bool IsReady(string placementId = null) { return false; }
		public static void Show(string placementId = null, ShowOptions options = null) { options?.resultCallback?.Invoke(ShowResult.Failed); }
	}
}
