// Stand-in for the Play Games sign-in and leaderboard service (GooglePlayGames, UnityEngine.Social):
// Authenticate signs the local player in; reported scores and achievement progress are kept, and the
// leaderboard and achievements UI print them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated;

		/// <summary>
		/// Here Authenticate always succeeds and calls back at once, with no sign-in UI. The real
		/// sign-in can fail and calls back later.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}

	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		internal static SortedDictionary<string, long> scores = new SortedDictionary<string, long>();
		internal static SortedDictionary<string, double> achievements = new SortedDictionary<string, double>();

		internal static void reset()
		{
			localUser = new LocalUser();
			scores = new SortedDictionary<string, long>();
			achievements = new SortedDictionary<string, double>();
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated) scores[board] = score;
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (localUser.authenticated) achievements[achievementID] = progress;
			callback(localUser.authenticated);
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public static void Activate() { Debug.Log("Play Games activated"); }

		public void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboard:");
			foreach (KeyValuePair<string, long> score in Social.scores) Debug.Log("  " + score.Key + ": " + score.Value);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Achievements:");
			foreach (KeyValuePair<string, double> achievement in Social.achievements) Debug.Log("  " + achievement.Key + ": " + achievement.Value + "%");
		}
	}
}
