// Stand-in for the engine's social API (UnityEngine.Social): sign-in, scores and achievements
// are passed to the active platform. Before a platform is active, calls do nothing.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
}

// src names this namespace in a using directive but uses nothing from it.
namespace UnityEngine.SocialPlatforms.GameCenter { internal class GameCenterPlaceholder { } }

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser => Active != null ? Active.localUser : new NoUser();

		public static void ReportScore(long score, string board, Action<bool> callback) =>
			Active?.ReportScore(score, board, callback);

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
			Active?.ReportProgress(achievementID, progress, callback);

		public static void ShowAchievementsUI() => Active?.ShowAchievementsUI();

		// The user seen while no platform is active: never signed in, and signing in does nothing.
		class NoUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback) { }
			public bool authenticated => false;
		}
	}
}
