// Stand-in for the App42 cloud SDK: the timer and score board services the challenge mode uses.
// The server's part runs in-process. Boards live in a JSON file (SCOREBOARDS_FILE, default
// "ScoreBoards.json"), shaped {"board": {"user": score}}, read on each call and written on each
// save. Every answer arrives on the next frame, as a network reply would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.timer;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception e);
	}

	public static class App42API
	{
		// Keys are not checked by the in-process server.
		public static void Initialize(string apiKey, string secretKey) { }

		public static TimerService BuildTimerService() => new TimerService();

		public static ScoreBoardService BuildScoreBoardService() => new ScoreBoardService();

		// Runs the request on the next frame and hands its result, or its failure, to the callback.
		internal static void Reply(App42CallBack callBack, Func<object> request)
		{
			UnityEngine.Engine.Later(() =>
			{
				object response;
				try { response = request(); }
				catch (Exception e) { callBack.OnException(e); return; }
				callBack.OnSuccess(response);
			});
		}
	}

	public static class App42Log
	{
		// Logging is always on in the stand-in.
		public static void SetDebug(bool debug) { }

		public static void Console(string message) => System.Console.WriteLine("App42: " + message);
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.timer
{
	public class TimerService
	{
		public void GetCurrentTime(App42CallBack callBack) =>
			App42API.Reply(callBack, () => new Timer(DateTime.UtcNow));
	}

	public class Timer
	{
		readonly DateTime time;

		public Timer(DateTime time) { this.time = time; }

		public DateTime GetCurrentTime() => time;
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class ScoreBoardService
	{
		public void GetTopNRankers(string gameName, int max, App42CallBack callBack) =>
			App42API.Reply(callBack, () =>
			{
				Load().TryGetValue(gameName, out var board);
				var scores = (board ?? new Dictionary<string, double>())
					.OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal)
					.Take(max)
					.Select(p => new Game.Score(p.Key, p.Value))
					.ToList();
				return new Game(scores);
			});

		public void SaveUserScore(string gameName, string userName, double score, App42CallBack callBack) =>
			App42API.Reply(callBack, () =>
			{
				var boards = Load();
				if (!boards.TryGetValue(gameName, out var board))
					boards[gameName] = board = new Dictionary<string, double>();
				// A board keeps each user's best score.
				if (!board.TryGetValue(userName, out var best) || score > best)
					board[userName] = score;
				File.WriteAllText(FilePath(), JsonSerializer.Serialize(boards, new JsonSerializerOptions { WriteIndented = true }));
				return new Game(new List<Game.Score> { new Game.Score(userName, score) });
			});

		static string FilePath() => Environment.GetEnvironmentVariable("SCOREBOARDS_FILE") ?? "ScoreBoards.json";

		static Dictionary<string, Dictionary<string, double>> Load()
		{
			string path = FilePath();
			if (!File.Exists(path))
				return new Dictionary<string, Dictionary<string, double>>();
			return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, double>>>(File.ReadAllText(path));
		}
	}

	public class Game
	{
		readonly List<Score> scores;

		public Game(List<Score> scores) { this.scores = scores; }

		public List<Score> GetScoreList() => scores;

		public class Score
		{
			readonly string userName;
			readonly double value;

			public Score(string userName, double value) { this.userName = userName; this.value = value; }

			public string GetUserName() => userName;

			public double GetValue() => value;
		}
	}
}

// src names these namespaces in using directives but uses nothing from them.
namespace com.shephertz.app42.paas.sdk.csharp.user { internal class UserPlaceholder { } }
namespace com.shephertz.app42.paas.sdk.csharp.storage { internal class StoragePlaceholder { } }
namespace com.shephertz.app42.paas.sdk.csharp.customCode { internal class CustomCodePlaceholder { } }
