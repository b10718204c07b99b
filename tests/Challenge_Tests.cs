/*
 * These tests build a Game from seeded PlayerPrefs and a leaderboard JSON, tap through to the
 * challenge banner, and then check what it shows and stores. Some tests feed the timer, board and
 * game callbacks by hand, passing a fixed Clock or Board so that dates and ranks come out the same
 * every run. The player appears as "testo" on every board, so each expected row or gift depends on
 * where "testo" is placed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Board = com.shephertz.app42.paas.sdk.csharp.game.Game;
using Row = com.shephertz.app42.paas.sdk.csharp.game.Game.Score;
using Clock = com.shephertz.app42.paas.sdk.csharp.timer.Timer;

public class Challenge_Tests
{
	/// <summary>
	/// The day is not padded and the month takes two digits, so 5 March gives "Challenge-5-03".
	/// </summary>
	static string Name (DateTime d) => "Challenge-" + d.Day + "-" + d.ToString ("MM");
	/// <summary>
	/// Reads a UI Text and falls back to the TextMesh on the same object when there is no Text.
	/// </summary>
	static string T (string name) => GameObject.Find (name).GetComponent<Text> ()?.text ?? GameObject.Find (name).GetComponent<TextMesh> ().text;
	static Chalenge_Mode Cm => GameObject.Find ("Chalenge_Banner(Clone)").GetComponent<Chalenge_Mode> ();
	/// <summary>
	/// The timer text must parse as hh:mm:ss, or every test that reads it throws.
	/// </summary>
	static TimeSpan Shown => TimeSpan.Parse (Cm.timer_text.text);

	// From launch to the stage screen, then the challenge button.
	static Game Open (string prefs = null, string boards = null)
	{
		var g = new Game (prefs, boards);
		g.Do ("wait 8", "tap play", "wait 1.5");
		// The column screen appears only on some launches, so it is tapped only when it shows.
		if (g.Active ("column_1")) g.Do ("tap column_1", "wait 1");
		g.Do ("tap challenge", "wait 2");
		return g;
	}

	[Fact]
	public void Challenge_banner_counts_down_to_midnight_lists_todays_top_30_and_closes ()
	{
		DateTime now = DateTime.UtcNow;
		var g = Open (Game.Prefs (("current_date", now.ToShortDateString ()), ("daily_high_score", 40)),
			"{\"" + Name (now) + "\": {\"ann\": 300, \"bob\": 120, \"cy\": 200}}");
		Assert.True (g.Active ("Chalenge_Banner(Clone)"));
		// The countdown must lag the real time left until the next UTC midnight by no more than 5
		// seconds.
		Assert.InRange ((now.Date.AddDays (1) - now - Shown).TotalSeconds, 0, 5);
		Assert.Equal ("ann cy bob 300 200 120", string.Join (" ", new[] { "User_0", "User_1", "User_2", "Score_0", "Score_1", "Score_2" }.Select (T)));
		// "testo" is not on today's board, so the player row falls to slot 30 and shows
		// daily_high_score.
		Assert.Equal ("testo 40", T ("User_30") + " " + T ("Score_30"));
		Assert.Equal ("JOIN", T ("Join_Text"));
		g.Do ("tap _close", "wait 1.5");
		Assert.False (g.Active ("Chalenge_Banner(Clone)"));
		Assert.True (g.Active ("challenge"));
		Assert.False (Game_Manager.chalenge_mode);
	}

	[Fact]
	public void Joining_costs_30_plasma_and_the_rounds_game_over_submits_the_daily_best ()
	{
		var g = Open (Game.Prefs (("plasma", 100)), "{\"" + Name (DateTime.UtcNow) + "\": {\"ann\": 300}}");
		Assert.True (g.Active ("Levels_Plasma"));
		g.Do ("tap Join", "wait 1");
		// Joining costs 30, so 100 becomes 70.
		Assert.Equal (70, Game_Manager.plasma);
		Assert.True (Game_Manager.chalenge_mode);
		Assert.Contains ("x Score", g.gm.score_text.text);
		// Polls for up to 10 seconds until a mover exists, so that Match has pieces to work on.
		for (int i = 0; i < 20 && Game_Manager.mover == null; i++) g.Do ("wait 0.5");
		g.Match ();
		g.Do ("wait 2");
		Assert.True (Game_Manager.score > 0);
		// Waits up to 30 seconds for the round to end and the banner to come back.
		for (int i = 0; i < 60 && !g.Active ("Chalenge_Banner(Clone)"); i++) g.Do ("wait 0.5");
		g.Do ("wait 1");
		var boards = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, double>>> (File.ReadAllText (g.boards_file));
		Assert.True (Game_Manager.chalenge_daily_best_score > 0);
		Assert.Equal (Game_Manager.chalenge_daily_best_score, (int)boards [Name (DateTime.UtcNow)] ["testo"]);
		Assert.Equal (Game_Manager.chalenge_daily_best_score, PlayerPrefs.GetInt ("daily_high_score"));
		Assert.Equal ("REPLAY", T ("Join_Text"));
		// Clearing the mode and joining again as REPLAY leaves plasma at 70, so a replay costs
		// nothing.
		Game_Manager.chalenge_mode = false;
		g.Do ("tap Join", "wait 1");
		Assert.Equal (70, Game_Manager.plasma);
		Assert.True (Game_Manager.chalenge_mode);
	}

	[Fact]
	public void Yesterdays_first_rank_gives_a_250_plasma_gift ()
	{
		// An old current_date makes the game treat today as a new day and read yesterday's board,
		// where "testo" ranks first with 500.
		var g = Open (Game.Prefs (("plasma", 100), ("current_date", "1/1/2000")),
			"{\"" + Name (DateTime.UtcNow.AddDays (-1)) + "\": {\"ann\": 100, \"testo\": 500}}");
		Assert.True (g.Active ("Gift_Banner(Clone)"));
		Assert.Equal ("250", T ("Tokens"));
		g.Do ("tap gift", "wait 1");
		Assert.Equal (350, Game_Manager.plasma);
		Assert.Equal (350, PlayerPrefs.GetInt ("plasma"));
	}

	[Fact]
	public void Update_Timer_borrows_from_minutes_and_hours_and_clamps_at_zero ()
	{
		Open ();
		MethodInfo m = typeof (Chalenge_Mode).GetMethod ("Update_Timer", BindingFlags.Instance | BindingFlags.NonPublic);
		// Seconds of -1 borrow from the minutes: 2:05 gives 02:04:59, 1:00 borrows an hour to give
		// 00:59:59, and 0:00 stops at 00:00:00.
		foreach (var (h, mi, s, shown) in new[] { (2, 5, -1, "02:04:59"), (1, 0, -1, "00:59:59"), (0, 0, -1, "00:00:00") }) {
			m.Invoke (Cm, new object[] { h, mi, s });
			Assert.Equal (shown, Cm.timer_text.text);
		}
	}

	[Fact]
	public void Timer_Service_names_todays_board_and_resets_the_join_state_on_a_new_day_only ()
	{
		Open ();
		// At 22:30:15 UTC there are 1:29:45 left until midnight, which the check below expects.
		var at = new DateTime (2026, 3, 5, 22, 30, 15, DateTimeKind.Utc);
		PlayerPrefs.SetInt ("already_joined", 1);
		PlayerPrefs.SetInt ("daily_high_score", 70);
		// "00" never equals a real date string, so OnSuccess treats the call as a new day.
		PlayerPrefs.SetString ("current_date", "00");
		new Timer_Service { c_mode = Cm }.OnSuccess (new Clock (at));
		Assert.Equal ("Challenge-5-03", Chalenge_Button.today_game_name);
		Assert.InRange ((new TimeSpan (1, 29, 45) - Shown).TotalSeconds, 0, 1);
		Assert.False (Cm.already_joined);
		Assert.Equal ("JOIN", Cm.joint_replay_text);
		// A sum of zero shows that all three values were reset.
		Assert.Equal (0, PlayerPrefs.GetInt ("already_joined") + PlayerPrefs.GetInt ("daily_high_score") + Game_Manager.chalenge_daily_best_score);
		Assert.Equal (at.ToShortDateString (), PlayerPrefs.GetString ("current_date"));

		PlayerPrefs.SetInt ("already_joined", 1);
		PlayerPrefs.SetInt ("daily_high_score", 70);
		// One hour later is still the same date, so the join state and the high score survive.
		new Timer_Service { c_mode = Cm }.OnSuccess (new Clock (at.AddHours (1)));
		Assert.True (Cm.already_joined);
		Assert.Equal ("REPLAY", Cm.joint_replay_text);
		Assert.Equal (70, PlayerPrefs.GetInt ("daily_high_score"));
	}

	[Fact]
	public void On_the_first_of_the_month_yesterdays_board_is_last_months ()
	{
		var g = Open ();
		// 2026 is not a leap year, so 28 February is the day before 1 March.
		File.WriteAllText (g.boards_file, "{\"Challenge-28-02\": {\"testo\": 9}}");
		PlayerPrefs.SetString ("current_date", "1/1/2000");
		new Timer_Service { c_mode = Cm }.OnSuccess (new Clock (new DateTime (2026, 3, 1, 12, 0, 0, DateTimeKind.Utc)));
		g.Do ("wait 0.1");
		Assert.Equal ("250", T ("Tokens"));
	}

	[Fact]
	public void Collect_Data_gives_tokens_by_yesterdays_rank ()
	{
		Open ();
		// The tiers are ranks 1–3 for 250, 4–11 for 200, 12–21 for 100 and 22–30 for 50. Rank 0
		// never matches a row, so "testo" is absent and gets 5.
		foreach (var (rank, tokens) in new[] { (1, "250"), (3, "250"), (4, "200"), (11, "200"), (12, "100"), (21, "100"), (22, "50"), (30, "50"), (0, "5") }) {
			// Scores fall as r rises, so the list order is also the rank order.
			var rows = Enumerable.Range (1, 30).Select (r => new Row (r == rank ? "testo" : "u" + r, 1000 - r)).ToList ();
			new Collect_Data { c_mode = Cm }.OnSuccess (new Board (rows));
			GameObject gift = GameObject.Find ("Gift_Banner(Clone)");
			Assert.Equal (tokens, gift.GetComponent<Gift_Banner> ().tmesh [4].text);
			// GameObject.Find skips inactive objects, so hiding this banner lets the next pass
			// find the new one.
			gift.SetActive (false);
		}
	}

	[Fact]
	public void Game_Service_puts_the_player_on_their_row_or_on_slot_30 ()
	{
		Open ();
		float Y (int row) => Cm.user_fields [row].transform.parent.GetComponent<RectTransform> ().anchoredPosition.y;
		// Slot 30 is cleared first, so the check below proves it stays empty while the player is
		// on the board.
		Cm.user_fields [30].text = "";
		new Game_Service { c_mode = Cm }.OnSuccess (new Board (new() { new Row ("ann", 300), new Row ("testo", 200) }));
		Assert.Equal ("testo", T ("User_1"));
		Assert.Equal (Y (1), Cm.player_line.anchoredPosition.y);
		Assert.Equal ("", T ("User_30"));
		Game_Manager.chalenge_daily_best_score = 77;
		// With "testo" off the board, slot 30 takes the player and shows
		// chalenge_daily_best_score, here 77.
		new Game_Service { c_mode = Cm }.OnSuccess (new Board (new() { new Row ("ann", 300), new Row ("bob", 20) }));
		Assert.Equal ("testo 77", T ("User_30") + " " + T ("Score_30"));
		Assert.Equal (Y (30), Cm.player_line.anchoredPosition.y);
	}
}
