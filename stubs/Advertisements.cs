// Stand-in for the Unity Ads service (UnityEngine.Advertisements), rewarded video: after Initialize with a game id,
// an ad is ready one second of game time later, as an ad loads; Show reports Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static float readyTime = -1;

		internal static void reset() { readyTime = -1; }

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get { return readyTime >= 0; } }

		public static void Initialize(string gameId, bool testMode)
		{
			if (!string.IsNullOrEmpty(gameId)) readyTime = Time.time + 1;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && Time.time >= readyTime;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Unity Ads: showed " + placementId);
			options.resultCallback(ShowResult.Finished);
		}
	}
}
