/*
 * Fills the challenge leaderboard UI from today's top-rankers response, then calls Join_Activity.
 * OnSuccess runs on success and OnException on failure, and both end in that call.
 */
using UnityEngine;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.timer;
using com.shephertz.app42.paas.sdk.csharp.game;

public class Game_Service : App42CallBack 
{

	public Chalenge_Mode c_mode = null;

	public void OnSuccess(object response)
	{
		Game game = (Game) response;
		string local_name = PlayerPrefs.GetString ("player_alias");
		bool isLocalPleyerFinded = false;

		// Copies the join or replay label that Timer_Service chose from the stored date into the
		// button text.
		c_mode.join_replay.text = c_mode.joint_replay_text;

		for (int j = 0; j < game.GetScoreList().Count; j++) {
			// Only the first 30 rows have UI fields. Index 30 is kept for a local player who is
			// not ranked.
			if (j < 30) {
				c_mode.user_fields [j].text = game.GetScoreList () [j].GetUserName();
				c_mode.score_fields [j].text = game.GetScoreList () [j].GetValue().ToString();

				string current_user = game.GetScoreList () [j].GetUserName();

				if (current_user == local_name) {

					// Moves the highlight bar to the y of the row's parent, then scrolls the list
					// to it.
					c_mode.player_line.anchoredPosition = new Vector2 (0, c_mode.user_fields [j].transform.parent.GetComponent <RectTransform> ().anchoredPosition.y);
					c_mode.CenterToItem (c_mode.player_line);
					isLocalPleyerFinded = true;
				}
			}
		}

		if (!isLocalPleyerFinded) {
			// Not in the top 30, so the player is shown in the extra row with the locally stored
			// daily best score.
			c_mode.user_fields [30].text = local_name;
			c_mode.score_fields [30].text = Game_Manager.chalenge_daily_best_score.ToString();
			c_mode.player_line.anchoredPosition = new Vector2 (0, c_mode.user_fields [30].transform.parent.GetComponent <RectTransform> ().anchoredPosition.y);
			c_mode.CenterToItem (c_mode.player_line);
		}

		c_mode.Join_Activity ();
	}

	public void OnException(Exception e)
	{
		App42Log.Console("Exception : "+e);
		// With no server answer, the label falls back to the locally saved joined flag.
		if (PlayerPrefs.GetInt ("already_joined") == 0) {
			c_mode.joint_replay_text = "JOIN";
		} else {
			c_mode.joint_replay_text = "REPLAY";
		}
		c_mode.Join_Activity ();
	}

}
