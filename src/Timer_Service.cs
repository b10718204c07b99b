/*
 * Starts the daily challenge screen from the server's clock. OnSuccess names today's board from
 * the UTC day and month, starts the countdown to midnight, and compares the date with the one
 * saved in PlayerPrefs. A new day resets the joined state and scores, and unless the saved value
 * is "00" it also asks Collect_Data for yesterday's results. Every success ends by asking
 * Game_Service for today's top 30.
 */
using UnityEngine;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.timer;
using com.shephertz.app42.paas.sdk.csharp.game;
using UnityEngine.UI;

public class Timer_Service : App42CallBack 
{

	public Chalenge_Mode c_mode = null;

	public void OnSuccess(object response)
	{
		Timer timer = (Timer) response;
		DateTime dt_all = timer.GetCurrentTime ().ToUniversalTime();
		Chalenge_Button.current_time_utc = dt_all;

		string month = string.Empty;
		string day = string.Empty;
		string previous_day = string.Empty;

		// The day is not zero-padded but the month is, so day 5 of month 3 gives "Challenge-5-03".
		day = dt_all.Day.ToString ();
		// Yesterday's board takes yesterday's month too, so on the 1st it names last month's board.
		previous_day = dt_all.AddDays (-1).Day.ToString ();

		if (dt_all.Month.ToString ().Length == 1) {
			month = "0" + dt_all.Month.ToString ();
		} else {
			month = dt_all.Month.ToString ();
		}


		Chalenge_Button.today_game_name = "Challenge-" + day + "-" + month;

		// The time left to UTC midnight, for example 22:30:15 gives 1, 29, 45.
		int hour = 23 - dt_all.Hour;
		int min = 59 - dt_all.Minute;
		int sec = 60 - dt_all.Second;
		c_mode.Init_Timer (hour, min, sec);    

		string saved_date = PlayerPrefs.GetString ("current_date");

		// Date strings use the device culture's short format on both sides of this check, so they
		// must have been written here the same way.
		if (dt_all.ToShortDateString () != saved_date) {

			if (saved_date != "00") {
				ScoreBoardService scoreservice = App42API.BuildScoreBoardService ();
				Collect_Data coll_d = new Collect_Data ();
				coll_d.c_mode = c_mode;        
				scoreservice.GetTopNRankers ("Challenge-" + previous_day + "-" + dt_all.AddDays (-1).ToString ("MM"), 30, coll_d);
				// The challenge screen is switched off while the reward banner for yesterday is
				// shown.
				c_mode.enabled = false;
			}


			PlayerPrefs.SetString ("current_date", dt_all.ToShortDateString ());
			c_mode.descr_1.SetActive (true);
			c_mode.descr_2.SetActive (false);
			c_mode.descr_3.SetActive (false);
			c_mode.joint_replay_text = "JOIN";
			c_mode.already_joined = false;
			PlayerPrefs.SetInt ("already_joined", 0);
			// A new day zeroes both the saved and the in-memory daily best scores.
			PlayerPrefs.SetInt ("daily_high_score", 0);
			Game_Manager.chalenge_daily_best_score = 0;
		} else {
			if (PlayerPrefs.GetInt ("already_joined") == 1) {
				c_mode.already_joined = true;

				c_mode.descr_2.SetActive (true);
				c_mode.descr_1.SetActive (false);
				c_mode.descr_3.SetActive (false);
				c_mode.joint_replay_text = "REPLAY";

			} else {
				c_mode.already_joined = false;
				c_mode.descr_1.SetActive (true);
				c_mode.descr_2.SetActive (false);
				c_mode.descr_3.SetActive (false);
				c_mode.joint_replay_text = "JOIN";
			}
		}

		ScoreBoardService scoreBoardService_Tance = App42API.BuildScoreBoardService ();
		Game_Service game_serv = new Game_Service ();
		game_serv.c_mode = c_mode;
		scoreBoardService_Tance.GetTopNRankers ("Challenge-" + day + "-" + month, 30, game_serv);

	}

	public void OnException(Exception e)
	{
		App42Log.Console("Exception : "+e);
		c_mode.descr_3.SetActive (true);
		// Shows the error in the third description block, which neither branch above turns on.
		c_mode.descr_3.GetComponent <Text> ().text = "Something went wrong." + '\n' + "Try later";
	}

}
