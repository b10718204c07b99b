/*
 * Plays whole rounds through the Game harness and checks in-round rules: launch defaults, the
 * falling wave, scoring sets, game over, continue, replay, pause, bonuses, the speed ramp, auto
 * swipe, the rate prompt and the stage mode order. Lose waits for a game over without matching.
 * Play drags matchers to meet the low wave until a condition holds. Set gives the points one
 * completed set adds, taken from the static difficulty and element multipliers. Game_Manager state
 * is static and shared, so each test builds its own Game before reading it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class Round_Tests
{
	/// <summary>
	/// Reflection flags that reach private instance members such as Auto_Swipe and rate_us_timer.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
	/// <summary>
	/// Points per set: multiplier 2 with element multiplier 3 gives 6.
	/// </summary>
	static int Set => Game_Manager.diff_score * Game_Manager.element_score;

	/// <summary>Waits, matching nothing, until a wrong element reaches a matcher and the game-over screen is up.</summary>
	static string Lose (Game g)
	{
		string said = "";
		// At most 60 half-second waits (30 s); the loop stops at the first wait that ends in game
		// over, and all printed output is kept.
		for (int i = 0; i < 60 && !Game_Manager.game_over; i++) said += g.Do ("wait 0.5");
		Assert.True (Game_Manager.game_over);
		return said + g.Do ("wait 2");
	}

	/// <summary>Plays the round until the condition holds: one drag at a time once the wave is low.</summary>
	static void Play (Game g, Func<bool> until, float seconds = 40)
	{
		// The deadline is measured on Time.time, which advances as the loop waits 0.1 s per step.
		float end = Time.time + seconds;
		while (!until () && Time.time < end) {
			Assert.False (Game_Manager.game_over);
			Elemental[] w = Game_Manager.mover.elem_s;
			// i is the first visible element whose column's matcher holds a different element.
			int i = Array.FindIndex (w, e => e.is_visible && g.Matcher_At (e.column_index) != e.entity);
			// A drag is made only when the game is ready and some visible element is below y 1.5,
			// so at most one swap happens per step and only once the wave is low.
			if (i >= 0 && Game_Manager.game_ready && w.Any (e => e.is_visible && e.transform.position.y < 1.5f)) {
				// j is the column whose matcher already holds the wanted element; the drag names
				// are one-based, so indexes 0 and 2 become col_1 and col_3.
				int j = Enumerable.Range (0, 4).First (k => g.Matcher_At (k) == w [i].entity);
				g.Do ("drag col_" + (i + 1) + " col_" + (j + 1));
			}
			g.Do ("wait 0.1");
		}
		// The condition must hold; hitting the deadline without it fails the test.
		Assert.True (until ());
	}

	/// <summary>
	/// Height of the current wave; a falling wave makes it smaller.
	/// </summary>
	static float Wave_Y => Game_Manager.mover.transform.position.y;

	[Fact]
	public void Launch_saves_defaults_shows_the_menu_after_the_splash_and_restores_the_saved_choices ()
	{
		var g = new Game ();
		// At 0.9 s the first launch shows the difficulty table but not yet the play button, which
		// appears by 1.2 s.
		g.Do ("wait 0.9");
		Assert.False (g.Active ("play"));
		Assert.True (g.Active ("column_1"));
		g.Do ("wait 0.3");
		Assert.True (g.Active ("play"));
		// Saving writes the first-launch defaults to the prefs file, which is read back as JSON.
		PlayerPrefs.Save ();
		JsonElement saved = JsonDocument.Parse (File.ReadAllText (g.prefs_file)).RootElement;
		Assert.Equal (999999888, saved.GetProperty ("plasma").GetInt32 ());
		Assert.Equal (0, saved.GetProperty ("best_score").GetInt32 ());
		Assert.Equal (1, saved.GetProperty ("first_play").GetInt32 ());

		// Saved choices come back: level index 1, the Back_2 background, prefab 8 for meteor 2,
		// and difficulty 2 shown as MODERATE with its 2.5 start speed.
		g = new Game (Game.Prefs (("first_play", 1), ("current_level", 1), ("current_meteor", 2), ("current_difficulty", 2), ("plasma", 77)));
		g.Do ("wait 1.2");
		Assert.False (g.Active ("column_1"));
		Assert.Equal (1, Game_Manager.level);
		Assert.Equal ("Back_2(Clone)", g.lm.back_container.transform.GetChild (0).name);
		Assert.Same (g.lm.all_elems_prefs [8], g.gm.prefabs [0]);
		Assert.Equal ("MODERATE", g.lm.diff_txt.text);
		Assert.Equal (2.5f, Game_Manager.speed_init);
		Assert.Equal (77, Game_Manager.plasma);
	}

	[Fact]
	public void Starting_a_stage_brings_its_background_music_and_a_falling_wave ()
	{
		var g = new Game ();
		g.Do ("wait 8", "tap play", "wait 1.5", "tap column_1", "wait 1");
		Transform back = g.lm.back_container.transform;
		Transform old = back.GetChild (0);
		g.Do ("tap lvl_1", "wait 1");
		// The new stage background is added as the last child while the old one is still first.
		Assert.NotSame (old, back.GetChild (back.childCount - 1));
		Assert.Equal ("Back_1(Clone)", back.GetChild (back.childCount - 1).name);
		// There is no wave yet one second after the tap; the field and a Mover appear by eight
		// seconds.
		Assert.Null (Game_Manager.mover);
		g.Do ("wait 2");
		Assert.True (g.menu.music_audio_a.isPlaying || g.menu.music_audio_b.isPlaying);
		g.Do ("wait 5");
		Assert.True (g.Active ("Field"));
		Transform wave = Game_Manager.mover.transform, stage = back.GetChild (0);
		float y = wave.position.y, x = stage.position.x;
		g.Do ("wait 0.5");
		// In half a second the wave drops more than 0.5 and the stage background scrolls left.
		Assert.True (wave.position.y < y - 0.5f);
		Assert.True (stage.position.x < x);
	}

	[Fact]
	public void Swapping_matchers_to_meet_the_wave_scores_a_set_and_sets_bring_plasma ()
	{
		var g = new Game ();
		g.Start_Round ();
		int before = Game_Manager.score, plasma = Game_Manager.plasma;
		g.Match ();
		g.Do ("wait 2");
		// One match scores exactly one set and gives no plasma.
		Assert.Equal (before + Game_Manager.diff_score * Game_Manager.element_score, Game_Manager.score);
		Assert.Equal (plasma, Game_Manager.plasma);
		Play (g, () => Game_Manager.score >= 3 * Set);
		g.Do ("wait 1.6");
		// By three sets one plasma has been added and saved.
		Assert.Equal (plasma + 1, Game_Manager.plasma);
		Assert.Equal (plasma + 1, PlayerPrefs.GetInt ("plasma"));
	}

	[Fact]
	public void Stage_2_opens_with_one_visible_element_and_matching_it_drops_the_wave ()
	{
		var g = new Game ();
		g.Start_Round ("lvl_2");
		Mover wave = Game_Manager.mover;
		Assert.Equal (1, Game_Manager.level);
		// Stage 2 needs one match: the other three elements are hidden and tagged "empty".
		Assert.Equal (1, wave.win_el_count);
		Assert.Single (wave.elem_s, e => e.is_visible);
		Assert.All (wave.elem_s.Where (e => !e.is_visible), e => Assert.Equal ("empty", e.tag));
		g.Match ();
		g.Do ("wait 1.5");
		// Matching that single element replaces the Mover with a new wave.
		Assert.NotSame (wave, Game_Manager.mover);
		Assert.True (Game_Manager.score >= Set);
		Assert.False (Game_Manager.game_over);
	}

	[Fact]
	public void Game_over_shows_its_screen_saves_and_reports_the_best_and_every_third_shows_an_ad ()
	{
		var g = new Game (Game.Prefs (("ads", 1)));
		g.Start_Round ();
		g.Match ();
		g.Do ("wait 1");
		string said = Lose (g);
		Assert.True (g.Active ("home") && g.Active ("replay") && g.Active ("continue"));
		Transform stage = g.lm.back_container.transform.GetChild (0);
		float x = stage.position.x;
		g.Do ("wait 0.5");
		// After game over the stage background stops scrolling.
		Assert.Equal (x, stage.position.x);
		Assert.True (Game_Manager.last_score >= Set);
		// The round's score becomes the saved best and is reported in the printed output.
		Assert.Equal (Game_Manager.last_score, PlayerPrefs.GetInt ("best_score"));
		Assert.Contains ("score " + Game_Manager.last_score + " reported", said);
		Assert.DoesNotContain ("interstitial", said);
		g.Do ("tap replay");
		Assert.DoesNotContain ("interstitial", Lose (g));
		g.Do ("tap replay");
		// With ads on, the first two losses show no interstitial and the third does.
		Assert.Contains ("Heyzap: interstitial ad shown", Lose (g));
	}

	[Fact]
	public void Continue_costs_ten_plasma_counts_for_achievements_and_too_little_plasma_only_glows ()
	{
		var g = new Game (Game.Prefs (("plasma", 15), ("continue_used", 10)));
		g.Start_Round ();
		Lose (g);
		// Continuing costs 10 (15 → 5), resumes the round, and counts the use (10 → 11), reporting
		// CONTINUE_10.
		string said = g.Do ("tap continue", "wait 0.5");
		Assert.Equal (5, Game_Manager.plasma);
		Assert.False (Game_Manager.game_over);
		Assert.False (g.Active ("continue"));
		Assert.True (g.Active ("Field"));
		Assert.Equal (1, PlayerPrefs.GetInt ("continue_10"));
		Assert.Equal (11, PlayerPrefs.GetInt ("continue_used"));
		Assert.Contains ("CONTINUE_10", said);
		Lose (g);
		// With 5 plasma, continue only flashes the plasma glow: above 0.5 alpha at 0.4 s, faded
		// below 0.1 by 1 s, with the continue button still shown.
		g.Do ("tap continue", "wait 0.4");
		Assert.Equal (5, Game_Manager.plasma);
		Assert.True (Game_Manager.game_over);
		Assert.True (g.menu.plasma_glow.color.a > 0.5f);
		g.Do ("wait 0.6");
		Assert.True (g.menu.plasma_glow.color.a < 0.1f);
		Assert.True (g.Active ("continue"));
	}

	[Fact]
	public void Replay_starts_a_new_round_and_home_returns_to_the_menu ()
	{
		var g = new Game ();
		g.Start_Round ();
		Lose (g);
		Mover old = Game_Manager.mover;
		// Replay builds a new Mover that starts falling again.
		g.Do ("tap replay", "wait 0.5");
		Assert.False (g.Active ("replay"));
		Assert.False (Game_Manager.game_over);
		Assert.NotSame (old, Game_Manager.mover);
		float y = Wave_Y;
		g.Do ("wait 0.5");
		Assert.True (Wave_Y < y);
		Lose (g);
		// Home hides the round's screen and field and shows the menu's play button.
		g.Do ("tap home", "wait 1");
		Assert.True (g.Active ("play"));
		Assert.False (g.Active ("home"));
		Assert.False (g.Active ("Field"));
	}

	[Fact]
	public void Pause_stops_the_wave_and_shows_plasma_until_tapped_again ()
	{
		var g = new Game ();
		g.Start_Round ();
		g.Do ("tap pause");
		float y = Wave_Y, x = g.lm.back_container.transform.GetChild (0).position.x;
		// While paused, neither the background nor the wave moves, and the pause screen shows the
		// current plasma.
		g.Do ("wait 1");
		Assert.Equal (x, g.lm.back_container.transform.GetChild (0).position.x);
		Assert.True (g.Active ("Pause_Screen"));
		Assert.Equal (Game_Manager.plasma.ToString (), GameObject.Find ("pause_plasm").GetComponent<TextMesh> ().text);
		Assert.Equal (y, Wave_Y);
		// A second tap on pause closes the screen and lets the wave fall again.
		g.Do ("tap pause", "wait 0.5");
		Assert.False (g.Active ("Pause_Screen"));
		Assert.True (Wave_Y < y);
		Assert.True (Game_Manager.game_ready);
	}

	[Fact]
	public void Round_brings_a_bonus_item_a_plasma_bubble_obstacles_and_the_music_pulse ()
	{
		var g = new Game ();
		g.Start_Round ();
		Transform bonuses = GameObject.Find ("Bonus_Manager").transform;
		Play (g, () => g.Active ("bonus"));
		Play (g, () => g.Active ("Bubble_Plasm"));
		g.Do ("wait 0.1");
		int plasma = Game_Manager.plasma;
		// A bubble pays 3 plasma once; tapping it again adds nothing.
		g.Do ("tap Bubble_Plasm");
		Assert.Equal (plasma + 3, Game_Manager.plasma);
		g.Do ("tap Bubble_Plasm");
		Assert.Equal (plasma + 3, Game_Manager.plasma);
		// Play continues until Bonus_Manager holds a Sprint or Teleport obstacle.
		Play (g, () => bonuses.Cast<Transform> ().Any (t => t.name == "Sprint(Clone)" || t.name == "Teleport(Clone)"));
		Assert.False (Music_Effect.is_music);
		// The music pulse starts later, so this wait allows up to 60 s.
		Play (g, () => Music_Effect.is_music, 60);
		g.Do ("tap bonus", "wait 0.2");
		// Tapping the bonus puts a Wave or Slow item under _Bonus_.
		Assert.Contains (GameObject.Find ("_Bonus_").transform.Cast<Transform> (), t => t.name == "Wave(Clone)" || t.name == "Slow(Clone)");
	}

	// ---------------------------------------------------------------- rules

	[Fact]
	public void Speed_rises_every_speed_up_time_and_stops_one_step_past_its_cap ()
	{
		var g = new Game ();
		g.Do ("wait 1.2");
		// The speed ramp adds speed_coeff every speed_up_time while below speed_max.
		Game_Manager.speed = 1f;
		Game_Manager.speed_max = 1.05f;
		Game_Manager.speed_up_time = 0.5f;
		Game_Manager.speed_coeff = 0.015f;
		Game_Manager.game_ready = true;
		g.Do ("wait 1.1");
		// After 1.1 s two steps have run: 1 → 1.015 → 1.03.
		Assert.Equal (1.03f, Game_Manager.speed, 3);
		g.Do ("wait 3");
		// 1.045 is still below 1.05, so one more step gives 1.06; from there the speed no longer
		// rises.
		Assert.Equal (1.06f, Game_Manager.speed, 3);
	}

	[Fact]
	public void Auto_swipe_counts_only_visible_matches_and_needs_exactly_win_el_count ()
	{
		var g = new Game ();
		g.Start_Round ("lvl_2");
		Mover w = Game_Manager.mover;
		MethodInfo swipe = typeof (Game_Manager).GetMethod ("Auto_Swipe", Any);
		// V visible and matched, v visible unmatched, H hidden and matched, h hidden unmatched.
		bool Passes (int win, string cols)
		{
			w.win_el_count = win;
			for (int i = 0; i < 4; i++) {
				Elemental e = w.elem_s [i];
				if (char.ToLower (cols [i]) == 'v') e.Visible (); else e.Invisible ();
				// Upper case puts the element itself in that column's matcher; lower case puts the
				// next of the four values, so it cannot match.
				g.gm._elements [i] = char.IsUpper (cols [i]) ? e.entity : (element)(((int)e.entity + 1) % 4);
			}
			Game_Manager.game_ready = true;
			swipe.Invoke (g.gm, null);
			// A passing swipe clears game_ready.
			return !Game_Manager.game_ready;
		}
		// One visible match against win 1 passes.
		Assert.True (Passes (1, "hVhh"));
		// Hidden matches do not count, so no visible match is made.
		Assert.False (Passes (1, "vHHH"));
		Assert.True (Passes (2, "VhHV"));
		// Two visible matches fall short of 3, even with a hidden match.
		Assert.False (Passes (3, "VVvH"));
		Assert.True (Passes (3, "VVhV"));
		// Two visible matches are not exactly 1, so a surplus also fails.
		Assert.False (Passes (1, "VVhh"));
	}

	[Fact]
	public void Four_catches_make_a_set_and_challenge_sets_bring_no_plasma ()
	{
		var g = new Game ();
		g.Do ("wait 0.1");
		var empty = new GameObject ("hidden_element").AddComponent<BoxCollider2D> ();
		empty.gameObject.tag = "empty";
		MethodInfo hit = typeof (Matcher).GetMethod ("OnTriggerEnter2D", Any);
		Game_Manager.diff_score = 2;
		Game_Manager.element_score = 3;
		// Each catch triggers the next matcher in turn with a collider tagged "empty".
		void Catch (int n) { for (int i = 0; i < n; i++) hit.Invoke (g.gm.matchers [i % 4], new object[] { empty }); }

		Catch (3);
		Assert.Equal (0, Game_Manager.score);
		Catch (1);
		// The fourth catch completes a set worth 2 × 3 = 6.
		Assert.Equal (6, Game_Manager.score);
		Assert.Equal (1, g.gm.next_plasma_spawn);
		Assert.EndsWith ("\n6", g.gm.score_text.text);

		Game_Manager.chalenge_mode = true;
		Catch (4);
		// In challenge mode a set still scores 6 (6 → 12), but next_plasma_spawn stays at 1, and
		// the catch count is back to 0 after the set.
		Assert.Equal (12, Game_Manager.score);
		Assert.Equal (1, g.gm.next_plasma_spawn);
		Assert.EndsWith ("\n12", g.gm.score_text.text);
		Assert.Equal (0, Game_Manager.next_score_count);
	}

	[Fact]
	public void Rate_prompt_opens_once_400_s_of_play_add_up_across_sessions ()
	{
		var g = new Game ();
		g.Start_Round ();
		// The private timer starts at 395 s, so this round's few seconds pass 400.
		typeof (Menu).GetField ("rate_us_timer", Any).SetValue (g.menu, 395f);
		Lose (g);
		Assert.True (g.Active ("Rate_Us(Clone)"));
		// The saved seconds stay 0 once the prompt has opened.
		Assert.Equal (0, PlayerPrefs.GetInt ("rate_us_time"));

		// 399 s saved by earlier sessions (as Rate_Us saves them) plus this round's seconds pass 400.
		g = new Game (Game.Prefs (("rate_us_time", 399)));
		g.Start_Round ();
		Lose (g);
		Assert.True (g.Active ("Rate_Us(Clone)"));
	}

	[Fact]
	public void Mode_order_follows_each_levels_script_then_draws_from_its_list ()
	{
		Level_Manager lm = new Game ().lm;
		int[] list = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
		// Levels 1–3 have fixed modes at these waves, and level 7 at wave 0; arguments are given
		// to Mode_Order as wave, then level.
		var script = new (int level, int wave, int mode)[] {
			(1, 0, 12), (1, 3, 13), (1, 6, 14), (1, 8, 0), (1, 11, 1), (1, 16, 9), (1, 21, 3), (1, 23, 6), (1, 27, 10), (1, 35, 14), (1, 38, 8),
			(2, 0, 0), (2, 4, 14), (2, 7, 13), (2, 10, 4), (2, 16, 8), (2, 19, 10), (2, 24, 1), (2, 28, 8),
			(3, 0, 8), (3, 2, 0), (3, 4, 5), (3, 9, 14), (3, 13, 2), (3, 15, 9), (7, 0, 0) };
		foreach (var (level, wave, mode) in script) Assert.Equal (mode, lm.Mode_Order (wave, level));
		// Past the scripted waves, or for levels 4–6, any mode from 0 to 14 may come back.
		foreach (var (level, wave) in new[] { (1, 41), (2, 30), (3, 16), (4, 0), (5, 3), (6, 99) })
			Assert.Contains (lm.Mode_Order (wave, level), list);
	}
}
