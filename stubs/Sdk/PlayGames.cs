// Stand-in for the Google Play Games plugin: Activate makes the platform Social.Active; the local
// user signs in, a reported score is printed, and the best score per leaderboard is kept in Scores and
// printed by the UI.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {

	public class PlayGamesClientConfiguration {

		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames {

	public class PlayGamesLocalUser : ILocalUser {

		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform {

		public static PlayGamesPlatform Instance { get; private set; }

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		string defaultLeaderboard;

		// Best reported score per leaderboard id.
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			if (Instance == null) {
				Instance = new PlayGamesPlatform();
			}
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return user; }
		}

		public void SetDefaultLeaderboardForUI(string leaderboardId) {
			defaultLeaderboard = leaderboardId;
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Console.WriteLine("Play Games score reported to " + board + ": " + score);
			long best;
			if (!Scores.TryGetValue(board, out best) || score > best) {
				Scores[board] = score;
			}
			callback(true);
		}

		public void ShowLeaderboardUI() {
			Console.WriteLine("Play Games leaderboards (default " + defaultLeaderboard + "):");
			foreach (KeyValuePair<string, long> entry in Scores) {
				Console.WriteLine("  " + entry.Key + ": " + entry.Value);
			}
		}
	}
}
