/*
 * Tests the menu screens through the Game harness. Each test builds a Game from saved prefs,
 * drives it with scripted "wait" and "tap" steps, then checks static Game_Manager and Menu fields,
 * saved PlayerPrefs values and the text the game prints. Helpers read a saved int, capture console
 * output around a direct call, invoke methods by reflection, and launch onto the stage screen.
 * Achievement checks are called directly, and each test depends on the first call reporting and a
 * repeat reporting nothing, so the order of calls within a test matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using Heyzap;
using UnityEngine;
using Xunit;

public class Menu_Tests
{
	/// <summary>
	/// Reads the saved int straight from PlayerPrefs, so assertions see progress without a Save
	/// first.
	/// </summary>
	static int P (string key) => PlayerPrefs.GetInt (key);

	// What the game prints while a direct call runs.
	static string Said (Action a)
	{
		// Console.Out is restored in finally, so an action that throws still leaves later output
		// going to the real console; the returned string holds only what was written while the
		// action ran.
		TextWriter old = Console.Out;
		var w = new StringWriter ();
		Console.SetOut (w);
		try { a (); } finally { Console.SetOut (old); }
		return w.ToString ();
	}

	/// <summary>
	/// Instance, Public and NonPublic together let private members such as Get_Difficulty and
	/// Activate be reached; the name must be unique on the type, because GetMethod throws on
	/// overloads.
	/// </summary>
	static object Call (object o, string method, params object[] args) =>
		o.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke (o, args);

	// Launch past the splash onto the stage screen (the difficulty table does not open).
	static Game Stages (params (string, object)[] prefs)
	{
		// first_play is appended after the caller's pairs; a launch saved with first_play 1 keeps
		// the difficulty table shut, so "tap play" lands straight on the stages.
		var g = new Game (Game.Prefs (prefs.Append (("first_play", 1)).ToArray ()));
		g.Do ("wait 8", "tap play", "wait 1.5");
		return g;
	}

	[Fact]
	public void Sound_and_music_buttons_mute_and_change_their_icons ()
	{
		var g = new Game ();
		g.Do ("wait 8", "tap sound", "tap music");
		Assert.False (Menu.sounds);
		Assert.False (Menu.musics);
		Assert.Equal ("sound_off", g.menu.sound_rend.sprite.name);
		Assert.Equal ("music_off", g.menu.music_rend.sprite.name);
		// One sound tap silences the menu's sound source, both music sources and the
		// Game_Manager's own audio.
		Assert.True (g.menu.sound_audio.mute && g.menu.music_audio_a.mute && g.menu.music_audio_b.mute && g.gm.audio.mute);
		// Only the sound side is rechecked after the second tap; music keeps its own flag and
		// icon.
		g.Do ("tap sound");
		Assert.True (Menu.sounds);
		Assert.Equal ("sound_on", g.menu.sound_rend.sprite.name);
		Assert.False (g.menu.sound_audio.mute);
	}

	[Fact]
	public void Stages_are_bought_with_plasma_or_point_to_their_pack ()
	{
		// With 200 plasma, lvl_4 shows the pop-up that points to its pack, which is gone 3.5 s
		// later; lvl_3 costs nothing and only brings its glow to target_color.
		var g = Stages (("lvl_2", 0), ("lvl_3", 0), ("lvl_4", 0), ("plasma", 200), ("Train_unlock", 0));
		g.Do ("tap lvl_4");
		Assert.True (g.Active ("Stage_Pop_Up_4(Clone)"));
		g.Do ("wait 3.5", "tap lvl_3");
		Assert.False (g.Active ("Stage_Pop_Up_4(Clone)"));
		Assert.Equal (g.lm.target_color, g.lm.text_glow_2.color);
		Assert.Equal (200, Game_Manager.plasma);
		Assert.Equal (0, P ("lvl_3"));
		// lvl_2 costs 150 (200 → 50), moves Train_unlock from 0 to 2, and reports the train
		// achievement on exactly one line.
		string said = g.Do ("wait 1", "tap lvl_2");
		Assert.Equal (50, Game_Manager.plasma);
		Assert.Equal (1, P ("lvl_2"));
		Assert.Single (said.Split ('\n'), l => l.Contains ("ACHIEVEMENT_ID_TRAIN"));
		Assert.Equal (2, P ("Train_unlock"));
		g.Do ("wait 8");
		// The bought stage starts by itself: its level index is 1 and a wave Mover exists 8 s
		// later.
		Assert.Equal (1, Game_Manager.level);
		Assert.NotNull (Game_Manager.mover);
	}

	[Fact]
	public void Element_packs_are_bought_selected_and_open_stages ()
	{
		// 560 plasma covers m2 at 50 (→ 510) and m7 at 500 (→ 10), leaving too little for m3.
		var g = new Game (Game.Prefs (("m2", 0), ("m3", 0), ("m7", 0), ("lvl_4", 0), ("plasma", 560)));
		g.Do ("wait 8", "tap shop", "wait 1", "tap m2");
		Assert.Equal (510, Game_Manager.plasma);
		Assert.Equal (1, P ("m2"));
		Assert.Equal (1, P ("current_meteor"));
		// m7 sets meteor 6 and an element multiplier of 2, and also unlocks stage 4 (lvl_acces
		// index 3), whose banner is the only one shown in the pack pop-up.
		string said = g.Do ("tap m7");
		Assert.Equal (10, Game_Manager.plasma);
		Assert.Equal (6, P ("current_meteor"));
		Assert.Equal (2, Game_Manager.element_score);
		Assert.Equal (1, P ("lvl_4"));
		Assert.True (g.lm.lvl_acces [3]);
		Assert.True (g.Active ("Pack_Pop_Up(Clone)"));
		var banners = GameObject.Find ("Pack_Pop_Up(Clone)").GetComponent<Element_Unlock_Pop_UP> ().banners;
		Assert.Equal ("lvl_4", Assert.Single (banners, b => b.activeSelf).name);
		Assert.Contains ("ACHIEVEMENT_ID_SPECIAL_ELEMENTS", said);
		Assert.Equal (1, P ("special_elems"));
		Assert.Equal (0, P ("elems"));
		// An unaffordable pack only shows the small banner; plasma, its pref and the selected
		// meteor stay unchanged.
		g.Do ("tap m3");
		Assert.True (g.Active ("Small_Banner(Clone)"));
		Assert.Equal (10, Game_Manager.plasma);
		Assert.Equal (0, P ("m3"));
		Assert.Equal (6, P ("current_meteor"));
	}

	[Fact]
	public void Difficulties_are_chosen_bought_and_MODERATE_opens_after_90_s ()
	{
		var g = Stages (("plasma", 600), ("Terrif_Unlocked", 0));
		// Each "tap diff" toggles the difficulty table, so the first two taps open and then close
		// it.
		g.Do ("tap diff", "wait 1");
		Assert.True (g.Active ("column_1"));
		g.Do ("tap diff", "wait 1");
		Assert.False (g.Active ("column_1"));
		// TERRIFYING costs 200 (600 → 400) and NIGHTMARE 400 (→ 0); each purchase selects its
		// difficulty and sets its score label.
		string said = g.Do ("tap diff", "wait 1", "tap column_3", "wait 1");
		Assert.Equal (400, Game_Manager.plasma);
		Assert.Equal (1, P ("TERRIFYING"));
		Assert.Equal (3, P ("current_difficulty"));
		Assert.Equal ("x3 SCORE", Game_Manager._score_text);
		Assert.Contains ("ACHIEVEMENT_ID_TERRIFYING", said);
		Assert.Equal (1, P ("Terrif_Unlocked"));
		g.Do ("tap diff", "wait 1", "tap column_4", "wait 1");
		Assert.Equal (0, Game_Manager.plasma);
		Assert.Equal (1, P ("NIGHTMARE"));
		Assert.Equal ("x4 SCORE", Game_Manager._score_text);
		// Choosing column_1 goes back to the first difficulty, whose label carries no multiplier.
		g.Do ("tap diff", "wait 1", "tap column_1", "wait 1", "tap lvl_1", "wait 8");
		Assert.Equal (1, P ("current_difficulty"));
		Assert.Equal ("SCORE", Game_Manager._score_text);
		// The global timer is forced past 90 s and one match is scored; the MODERATE unlock and
		// its info panel appear within 0.9 s.
		Game_Manager.global_timer = 91;
		g.Match ();
		g.Do ("wait 0.9");
		Assert.Equal (1, P ("MODERATE"));
		Assert.True (g.Active ("Unlocked_Info"));
		// The unlock hides Movers for 4 s; a wave made meanwhile drops as any other once matched.
		// The short waits keep both matches inside that pause, even when each wave needs three drags.
		g.Match ();
		g.Do ("wait 0.6");
		g.Match ();
		g.Do ("wait 5");
	}

	[Fact]
	public void Shop_pages_store_purchases_and_the_no_ads_pop_up ()
	{
		var g = new Game (Game.Prefs (("plasma", 0), ("ads", 1)));
		g.Do ("wait 8", "tap shop", "wait 1.5");
		// The shop opens on the page at x 1494; the plasma tab slides the panel to 0, and the
		// meteors tab slides it back.
		Assert.Equal (1494, g.menu.panel.localPosition.x, 1);
		g.Do ("tap _*plasms", "wait 1");
		Assert.Equal (0, g.menu.panel.localPosition.x, 1);
		// The store purchase fails first and grants nothing; CompletePurchaseForTest then
		// completes it and adds 50 plasma.
		Assert.Contains ("Purchase failed: plasma_1", g.Do ("tap shop_1", "wait 0.5"));
		Assert.Equal (0, Game_Manager.plasma);
		Unibill.Unibiller.CompletePurchaseForTest ("plasma_1");
		Assert.Equal (50, Game_Manager.plasma);
		g.Do ("tap _*meteors", "wait 1");
		Assert.Equal (1494, g.menu.panel.localPosition.x, 1);
		g.Do ("tap _*back", "wait 1");
		Assert.False (g.Active ("_*back"));
		// Each way out of the ads pop-up (failed purchase, restore, close) hides it, and restore
		// leaves the ads pref at 1.
		g.Do ("tap ads");
		Assert.True (g.Active ("ADS(Clone)"));
		Assert.Contains ("Purchase failed: noads_01", g.Do ("tap disable_ads", "wait 0.5"));
		Assert.False (g.Active ("ADS(Clone)"));
		g.Do ("tap ads", "tap restore", "wait 0.5");
		Assert.Equal (1, P ("ads"));
		Assert.False (g.Active ("ADS(Clone)"));
		g.Do ("tap ads", "tap close_ads", "wait 0.5");
		Assert.False (g.Active ("ADS(Clone)"));
		Assert.True (g.Active ("play"));
	}

	[Fact]
	public void Rewarded_video_gives_30_plasma_in_the_shop_and_on_the_menu ()
	{
		var g = new Game (Game.Prefs (("plasma", 0)));
		// The first tap on the watch button gives no plasma; the second shows the ad and pays 30
		// within 3 s.
		g.Do ("wait 8", "tap shop", "wait 1.5", "tap _*plasms", "wait 1", "tap _*watc_ad", "wait 0.5");
		Assert.Equal (0, Game_Manager.plasma);
		Assert.Contains ("incentivized ad shown", g.Do ("tap _*watc_ad", "wait 3"));
		Assert.Equal (30, Game_Manager.plasma);
		// The reward's listener fetches the next ad, so one tap on the menu's button shows it.
		Assert.Contains ("incentivized ad shown", g.Do ("tap _*back", "wait 1", "tap ad_video", "wait 1"));
		// Two rewards give 60, and the total is already saved in the plasma pref.
		Assert.Equal (60, Game_Manager.plasma);
		Assert.Equal (60, P ("plasma"));
	}

	[Fact]
	public void Google_Play_buttons_open_show_their_screens_and_close ()
	{
		var g = new Game ();
		// Opening Google services scales both buttons to 0.8; six seconds later they have shrunk
		// back to 0.
		g.Do ("wait 8", "tap GoogleService", "wait 0.5");
		Assert.Equal (0.8f, g.menu.leader_tr.localScale.x, 2);
		Assert.Equal (0.8f, g.menu.achive_tr.localScale.x, 2);
		Assert.Contains ("Play Games leaderboard", g.Do ("tap leader"));
		Assert.Contains ("Play Games achievements", g.Do ("tap achive"));
		g.Do ("wait 6");
		Assert.Equal (0, g.menu.leader_tr.localScale.x, 2);
		Assert.Equal (0, g.menu.achive_tr.localScale.x, 2);
	}

	[Fact]
	public void Share_logs_in_and_shares_the_store_link ()
	{
		var g = new Game ();
		string said = g.Do ("wait 8", "tap share");
		Assert.True (FB.IsLoggedIn);
		Assert.Contains ("Facebook share: https://play.google.com/store/apps/details?id=com.ixrarix.twist", said);
	}

	[Fact]
	public void Rate_opens_the_store_page ()
	{
		// The expected line ends with a newline, so nothing may follow the store address on that
		// printed line.
		Assert.Contains ("OpenURL: market://details?id=com.ixrarix.twist" + Environment.NewLine, new Game ().Do ("wait 8", "tap rate"));
	}

	[Fact]
	public void FPS_label_shows_and_backgrounds_fill_the_screen ()
	{
		var g = new Game ();
		// 16.7 ms is 1000 / 60, the frame time at 60 fps.
		Assert.Contains ("GUI: 16.7 ms (60 fps)", g.Do ("wait 2", "show"));
		foreach (var s in new[] { g.gm.fade_screen, g.lm.fade_screen }) {
			// 11.25 by 20 is a 9:16 ratio, the same for the Game_Manager's fade screen and the
			// Level_Manager's.
			Assert.Equal (11.25f, s.transform.localScale.x, 2);
			Assert.Equal (20f, s.transform.localScale.y, 2);
		}
	}

	[Fact]
	public void Each_difficulty_sets_its_speeds_and_score_label ()
	{
		var g = new Game ();
		g.Do ("wait 0.1");
		// Rows are difficulties 1–4; columns are speed_up_time, speed_max and speed_init.
		float[,] want = { { 2.6f, 4.2f, 1.8f }, { 1.8f, 4.6f, 2.5f }, { 0.6f, 5f, 3.7f }, { 0.2f, 6f, 4.1f } };
		string[] label = { "SCORE", "x2 SCORE", "x3 SCORE", "x4 SCORE" };
		for (int d = 1; d <= 4; d++) {
			PlayerPrefs.SetInt ("current_difficulty", d);
			Call (g.lm, "Get_Difficulty");
			Assert.Equal (want [d - 1, 0], Game_Manager.speed_up_time);
			Assert.Equal (want [d - 1, 1], Game_Manager.speed_max);
			Assert.Equal (want [d - 1, 2], Game_Manager.speed_init);
			Assert.Equal (d, Game_Manager.diff_score);
			Assert.Equal (label [d - 1], Game_Manager._score_text);
			// The TV effect is on only for difficulties 3 and 4.
			Assert.Equal (d > 2, g.lm.TV_effect.activeSelf);
		}
		// SOFT drops the multiplier only when the product is 1.
		Game_Manager.element_score = 2;
		// With multiplier 2 and difficulty 1 the product is 1 × 2 = 2, so the label keeps "x2" and
		// the challenge button copies it.
		PlayerPrefs.SetInt ("current_difficulty", 1);
		Call (g.lm, "Get_Difficulty");
		Assert.Equal ("x2 SCORE", Game_Manager._score_text);
		Assert.Equal ("x2 SCORE", Chalenge_Button.score_text);
	}

	[Fact]
	public void High_score_achievements_report_once_at_their_thresholds ()
	{
		var g = new Game ();
		g.Do ("wait 0.1");
		Menu m = g.menu;
		// Below 30 nothing is reported.
		Assert.Equal ("", Said (() => m.Check_Achivements_HighScore (29)));
		int[] at = { 30, 199, 200, 400 };
		// The trailing space keeps one id from matching as the start of a longer one.
		string[] id = { "HIGHSCORE_30 ", "HIGHSCORE_100 ", "HIGHSCORE_200 ", "HIGHSCORE_400 " };
		for (int i = 0; i < 4; i++) {
			// Each call reports only the tier newly passed: 199 gives just the 100 tier, because
			// 30 was already reported.
			string said = Said (() => m.Check_Achivements_HighScore (at [i]));
			for (int j = 0; j < 4; j++)
				Assert.Equal (i == j, said.Contains (id [j]));
		}
		// Every tier is already reported, so repeating 400 prints nothing.
		Assert.Equal ("", Said (() => m.Check_Achivements_HighScore (400)));
	}

	[Fact]
	public void Continue_achievements_report_once_per_tier ()
	{
		var g = new Game ();
		g.Do ("wait 0.1");
		Menu m = g.menu;
		PlayerPrefs.SetInt ("continue_used", 9);
		// Each call adds one to continue_used: three calls move it from 9 to 12, and only the
		// second (at 10) reports CONTINUE_10.
		Assert.Equal ("", Said (m.Check_Achivements_Continue));
		Assert.Contains ("CONTINUE_10 ", Said (m.Check_Achivements_Continue));
		Assert.Equal ("", Said (m.Check_Achivements_Continue));
		Assert.Equal (12, P ("continue_used"));
		foreach (int n in new[] { 30, 50, 100 }) {
			PlayerPrefs.SetInt ("continue_used", n);
			// Each forced count reports exactly its own tier once and marks that tier's pref.
			string said = Said (m.Check_Achivements_Continue);
			Assert.Contains ("CONTINUE_" + n + " ", said);
			Assert.Single (said.Split ('\n'), l => l.Contains ("CONTINUE_"));
			Assert.Equal (1, P ("continue_" + n));
		}
	}

	[Fact]
	public void Stage_and_pack_need_at_least_their_price ()
	{
		var g = Stages (("lvl_2", 0), ("m2", 0), ("plasma", 149));
		// 149 plasma is one short of stage 2's price, so nothing is spent, saved or selected.
		Call (g.lm, "Activate", 1);
		Assert.Equal (149, Game_Manager.plasma);
		Assert.Equal (0, P ("lvl_2"));
		Assert.Equal (0, P ("current_level"));
		Game_Manager.plasma = 49;
		// The same arguments are passed both times; only the plasma differs, 49 failing and
		// exactly 50 succeeding.
		Call (g.lm, "Activate_Meteor", "m2", 1, 50, 4, 1, 1, 0.015f);
		Assert.Equal (49, Game_Manager.plasma);
		Assert.Equal (0, P ("m2"));
		Assert.Equal (0, P ("current_meteor"));
		// A failed pack purchase brings the pack glow to target_color.
		Assert.Equal (g.lm.target_color, g.lm.text_glow.color);
		Game_Manager.plasma = 50;
		Call (g.lm, "Activate_Meteor", "m2", 1, 50, 4, 1, 1, 0.015f);
		Assert.Equal (0, Game_Manager.plasma);
		Assert.Equal (1, P ("current_meteor"));
		Game_Manager.plasma = 150;
		// Exactly 150 buys stage 2, selects it and leaves 0.
		Call (g.lm, "Activate", 1);
		Assert.Equal (0, Game_Manager.plasma);
		Assert.Equal (1, P ("lvl_2"));
		Assert.Equal (1, P ("current_level"));
	}

	[Fact]
	public void Pack_mode_and_stage_achievements_report_once ()
	{
		var g = new Game ();
		g.Do ("wait 0.1");
		Menu m = g.menu;
		// The first pass on a fresh game reports both pack achievements; the second reports
		// nothing.
		string said = Said (m.Check_Achivements_Elem_Packs);
		Assert.Contains ("ID_ELEMENTS ", said);
		Assert.Contains ("ID_SPECIAL_ELEMENTS ", said);
		Assert.Equal ("", Said (m.Check_Achivements_Elem_Packs));
		// Five lines mentioning "achievement" are counted on the first levels check.
		Assert.Equal (5, Said (m.Check_Achivements_Levels).Split ('\n').Count (l => l.Contains ("achievement")));
		Assert.Equal ("", Said (m.Check_Achivements_Levels));
		PlayerPrefs.SetInt ("NIGHTMARE", 1);
		// A bought NIGHTMARE whose unlock flag is 0 reports once; the repeat call prints nothing.
		PlayerPrefs.SetInt ("Night_Unlocked", 0);
		Assert.Contains ("ID_NIGHTMARE ", Said (m.Check_Achivements_Modes));
		Assert.Equal ("", Said (m.Check_Achivements_Modes));
	}

	[Fact]
	public void Each_ad_order_rewards_30_plasma ()
	{
		var g = new Game (Game.Prefs (("plasma", 0)));
		g.Do ("wait 8");
		for (int n = 1; n <= 4; n++) {
			// Each pass fetches an ad first, then orders Check_ADS with reward 30 and order n;
			// after n passes the total is 30 × n.
			HZIncentivizedAd.Fetch ();
			g.menu.Check_ADS (30, n);
			g.Do ("wait 3");
			Assert.Equal (30 * n, Game_Manager.plasma);
		}
	}
}
