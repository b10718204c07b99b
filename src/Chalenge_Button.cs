/*
 * Opens the challenge banner. Start sets up the App42 SDK, and Press or Continue spawns the banner
 * prefab and gives it the objects to hide while it is shown. Chalenge_Mode.Back_Data copies the
 * static speed, difficulty and score-text fields back into Game_Manager when the banner closes
 * with data restoration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.customCode;

public class Chalenge_Button : MonoBehaviour {

	public GameObject chalenge_banner_pref;
	public GameObject [] gb_to_hide;
	Menu menu;

	public GameObject no_internet_banner;
	public GameObject wait_a_sec;
	public GameObject login_GameCenter;

	public static DateTime current_time_utc;
	public static string today_game_name;

	public static float speed_up_time;
	public static float speed_max;
	public static float speed_init;
	public static int diff_score;
	public static string score_text;
	

	// Use this for initialization

	void Start () {
		menu = GameObject.Find ("Main Camera").GetComponent<Menu>();
		//App42 Initialize 
		App42Log.SetDebug(true);
		// Has to run before Chalenge_Mode asks the App42 timer service for the current time.
		App42API.Initialize("YOUR_APP42_API_KEY","YOUR_APP42_SECRET_KEY");
	}

	public void Press(){
		PlayerPrefs.SetString("player_alias", "testo");
		Continue();
	}
        	
	public void Continue(){
		// Hide_Obj is called right after Instantiate and before the banner's Start, so the banner
		// holds the list it re-activates in Close.
		GameObject banner = Instantiate (chalenge_banner_pref) as GameObject;
		Chalenge_Mode banner_manager = banner.GetComponent <Chalenge_Mode>();
		banner_manager.Hide_Obj (gb_to_hide);
	}
}
