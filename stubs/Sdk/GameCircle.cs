// Stand-in for the Amazon GameCircle SDK: Init makes the service ready; submitted scores are
// kept per leaderboard in AGSLeaderboardsClient.Scores and the overlay prints them to stdout.
using System;
using System.Collections.Generic;

#pragma warning disable 0067 // failure events exist for the wrapper but are never raised here

public static class AGSClient {

	static bool serviceReady;

	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static bool IsServiceReady() {
		return serviceReady;
	}

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync) {
		serviceReady = true;
		if (ServiceReadyEvent != null) {
			ServiceReadyEvent();
		}
	}
}

public static class AGSLeaderboardsClient {

	// Last submitted score per leaderboard id.
	public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

	public static event Action<string> SubmitScoreSucceededEvent;
	public static event Action<string, string> SubmitScoreFailedEvent;

	public static void SubmitScore(string leaderboardId, long score, int scope) {
		Scores[leaderboardId] = score;
		if (SubmitScoreSucceededEvent != null) {
			SubmitScoreSucceededEvent(leaderboardId);
		}
	}

	public static void ShowLeaderboardsOverlay() {
		Console.WriteLine("GameCircle leaderboards:");
		foreach (KeyValuePair<string, long> entry in Scores) {
			Console.WriteLine("  " + entry.Key + ": " + entry.Value);
		}
	}
}
