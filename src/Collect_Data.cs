/*
 * Turns the previous day's top-30 challenge board into a reward banner. OnSuccess spawns the
 * banner, searches the score list for the saved local alias, and passes its rank and a token
 * amount to Set_Text.
 */
using UnityEngine;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.timer;
using com.shephertz.app42.paas.sdk.csharp.game;

public class Collect_Data : App42CallBack 
{
	public Chalenge_Mode c_mode;

	public void OnSuccess(object response)
	{
		Game game = (Game) response;
		string local_name = PlayerPrefs.GetString ("player_alias");
		bool isLocalPleyerFinded = false;
		// Five tokens is the amount used when the player is beyond rank 31 or not listed at all.
		int _token = 5;
		int _score = 0;

		GameObject go = UnityEngine.Object.Instantiate (c_mode.gift_banner) as GameObject;
		Gift_Banner tm_b = go.GetComponent <Gift_Banner> ();
		tm_b.mono_object = c_mode;
		for (int j = 0; j < game.GetScoreList().Count; j++) {
			
			if (game.GetScoreList () [j].GetUserName() == local_name) {
				isLocalPleyerFinded = true;
				// Rank is the index plus one. Ranks 1 to 3 get 250, 4 to 11 get 200, 12 to 21 get
				// 100 and 22 to 31 get 50. For example index 7 gives rank 8 and 200 tokens.
				_score = j + 1;
				if (_score < 4) {
					_token = 250;
				} else if (j >= 3 && j < 11) {
					_token = 200;
				} else if (j >= 11 && j < 21) {
					_token = 100;
				} else if (j >= 21 && j < 31) {
					_token = 50;
				}
				tm_b.Set_Text (1, _score, _token);
				break;
			}
		}

		if (!isLocalPleyerFinded) {
			// A rank of -1 with 0 and 5 is the banner for a player who is not on the board.
			tm_b.Set_Text (-1, 0 , 5);
		}

	}

	public void OnException(Exception e)
	{
		App42Log.Console("Exception : "+e);
	}

}
