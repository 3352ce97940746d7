// Stand-in for the Unity Ads SDK: Initialize marks it ready, Show "plays" the ad as a log line
// and reports Finished to the caller's resultCallback.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) {
			isInitialized = true;
			Debug.Log("Unity Ads initialized for game " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string zone) {
			return isInitialized;
		}

		public static void Show(string zone, ShowOptions options) {
			Debug.Log("Unity Ads playing ad in zone " + zone);
			if (options.resultCallback != null) {
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
