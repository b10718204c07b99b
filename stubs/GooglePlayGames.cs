// Stand-in for the Google Play Games plugin: a social platform where sign-in succeeds and
// reported scores and achievements are kept in memory and printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public ILocalUser localUser => user;

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.TryGetValue(board, out var list))
				scores[board] = list = new List<long>();
			list.Add(score);
			Debug.Log("Play Games: score " + score + " reported to " + board);
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%");
			callback(true);
		}

		public void ShowLeaderboardUI(string board)
		{
			scores.TryGetValue(board, out var list);
			Debug.Log("Play Games leaderboard " + board + ": " + (list == null ? "no scores" : string.Join(", ", list)));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Play Games achievements:" + (achievements.Count == 0 ? " none" : ""));
			foreach (var a in achievements)
				Debug.Log("  " + a.Key + ": " + a.Value + "%");
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}
	}
}
