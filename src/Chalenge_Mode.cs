/*
 * Drives the challenge banner. Start parents it under Canvas_2, slides it in, asks the App42 timer
 * service for the current time and enables the close button after 1.5 seconds. Clicks on layer 8
 * colliders join the challenge, open a video, or close the banner. Joining puts challenge speeds
 * into Game_Manager's static fields and keeps them. Closing restores the values saved in
 * Chalenge_Button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.customCode;

public class Chalenge_Mode : MonoBehaviour {

	public GameObject descr_1;
	public GameObject descr_2;
	public GameObject descr_3;

	public string joint_replay_text;
	public Text join_replay;

	public Text timer_text;
	public Text[] user_fields;
	public Text[] score_fields;

	public GameObject close;
	public GameObject black;
	public GameObject banner;
	public GameObject gift_banner;
	public GameObject video;

	public ScrollRect scroll;
	public RectTransform scrollTransform;
	public RectTransform player_line;

	public Collider2D join;

	public GameObject [] hide_obj;

	Game_Manager g_manager;
	LayerMask lm_inter;
	Level_Manager lvl_mngr;
	Transform Canvas_2;
	Menu menu;

	int hour; int minute; int second;

	public bool already_joined;

	static Dictionary <string, int> yj;

	void Start () {
		menu = GameObject.Find ("Main Camera").GetComponent<Menu>();
		g_manager = GameObject.Find ("Main Camera").GetComponent<Game_Manager>();
		Canvas_2 = GameObject.Find ("Canvas_2").transform;
		lvl_mngr = menu.lvl_manager;

		// Menu input is off and ADS_mode is set while the banner is open. Close undoes these
		// according to its flags.
		Menu.ADS_mode = true;
		menu._active = false;
		Game_Manager.chalenge_mode = false;
		lm_inter = 1 << 8;

		transform.parent = Canvas_2;
		iTween.MoveTo(banner,iTween.Hash("y",0.27f,"time",0.6f,"easetype",iTween.EaseType.easeOutBack));

		// This instance goes to the Timer_Service callback object so the server response can reach
		// the banner.
		Get_Server_Data();
		StartCoroutine (Close_Button_Enable());
	}


	void Update () {

		if (Input.GetMouseButtonDown(0)){
			
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePosition = new Vector3(mousePosition.x, mousePosition.y, 0);
			Collider2D overlapObject = Physics2D.OverlapPoint( new Vector2(mousePosition.x, mousePosition.y), lm_inter);

			if (overlapObject != null){
				
				switch (overlapObject.name){
					
					case "Join":
						if (already_joined == false){

							// Joining costs 30 plasma. With less, the glow text fades as feedback
							// and nothing is charged.
							if (Game_Manager.plasma >= 30){

								Game_Manager.plasma = Game_Manager.plasma - 30;
								g_manager.Update_Text();

								Join(true);
								overlapObject.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,1f);
								GetComponent <AudioSource>().Play();
							}
							else{
								StartCoroutine(lvl_mngr.Color_Fade(lvl_mngr.text_glow_2));
							}
						}
						else if (already_joined){
							Join(false);
							overlapObject.GetComponent<SpriteRenderer>().color = new Color(0f,0f,0f,1f);
							GetComponent <AudioSource>().Play();
						}
					break;

					case "video":

						menu.Check_ADS (30, 4);

					break;

					case "_close":
						Game_Manager.chalenge_mode = false;
						overlapObject.GetComponent<SpriteRenderer>().color = new Color(1f,0f,0f,1f);
						StartCoroutine(Close(0f,true,true,true));
						
					break;

				}
			}
		}
	}

	void Get_Server_Data(){
		App42API.BuildTimerService().GetCurrentTime (new Timer_Service(){c_mode = this});
	}

	void Set_Data(){
		Game_Manager.speed_up_time 	= 0.2f;
		Game_Manager.speed_max 		= 6;
		Game_Manager.speed_init		= 4.1f;
		Game_Manager.diff_score 	= 10;

		// Multiplication happens before concatenation, so an element_score of 2 gives "20x Score".
		Game_Manager._score_text 	= 10 * Game_Manager.element_score +"x Score";
		g_manager.Update_Chalenge_Text ();
	}

	void Back_Data(){
		Game_Manager.speed_up_time 	= Chalenge_Button.speed_up_time;
		Game_Manager.speed_max 		= Chalenge_Button.speed_max;
		Game_Manager.speed_init		= Chalenge_Button.speed_init;
		Game_Manager.diff_score 	= Chalenge_Button.diff_score;

		Game_Manager._score_text 	= Chalenge_Button.score_text;
		g_manager.Update_Text ();
	}

	public void Init_Timer(int _h, int _m, int _s){
		hour 	= _h;
		minute 	= _m;
		second 	= _s;
		StartCoroutine(Count_Timer());
	}

	/// <summary>
	/// Each tick decrements, formats, then restarts itself after one second, until the object is
	/// destroyed. For example, 01:00:00 shows 00:59:59 on the first tick.
	/// </summary>
	IEnumerator Count_Timer(){
		second--;
		Update_Timer (ref hour, ref minute, ref second);
		yield return new WaitForSeconds (1.0F);
		StartCoroutine(Count_Timer());
	}

	/// <summary>
	/// Once the hours go below zero, every field is pinned at zero, so the display stays at
	/// 00:00:00 on each later tick.
	/// </summary>
	void Update_Timer(ref int h, ref int m, ref int s){
		if (s < 0){
			s = 59;
			m = m -1;
		}

		if (m < 0){
			m = 59;
			h = h -1;
		}

		if (h < 0){
			h = 0;
			m = 0;
			s = 0;
		}

		string now_h = string.Empty;
		string now_m = string.Empty;
		string now_s = string.Empty;

		if (h < 10){
			now_h = "0";
		}
		if (m < 10){
			now_m = "0";
		}
		if (s < 10){
			now_s = "0";
		}

		timer_text.text = now_h + h + ":" + now_m + m + ":" + now_s + s;
	}

	public void CenterToItem (RectTransform obj){
		// Example: anchorMin.y 0, item y -200, index 2 of 10 children gives 200.2 / 1000 = 0.2002,
		// so the scroll goes to 0.7998. Larger offsets clamp to 0.
		float normalizedPosition = scrollTransform.anchorMin.y - obj.anchoredPosition.y;
		normalizedPosition += (float) obj.transform.GetSiblingIndex() / scroll.content.transform.childCount;
		normalizedPosition = normalizedPosition / 1000f;
		normalizedPosition = Mathf.Clamp01( 1.0f - normalizedPosition);
		scroll.verticalNormalizedPosition = normalizedPosition;
        
		Debug.Log (normalizedPosition);
	}
	
	public void Join_Activity(){	

		// The join button works only on a local area network connection. Otherwise it is disabled
		// and dimmed to 40% alpha.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			join.enabled = true;
			join.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
		}else{
			join.enabled = false;
			join.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0.4f);
		}

		join_replay.text = joint_replay_text;

	}

	public void Join(bool notify){
		Game_Manager.chalenge_mode = true;
		StartCoroutine(lvl_mngr.Wait ());

		Set_Data();

		// Closes after five more seconds without restoring data, so the challenge settings stay in
		// effect.
		StartCoroutine(Close(5f,false,true,false));
		PlayerPrefs.SetInt("already_joined", 1);
		already_joined = true;
	}

	/// <summary>
	/// Clicks on close do nothing for 1.5 seconds, longer than the 0.6 second slide-in.
	/// </summary>
	IEnumerator Close_Button_Enable(){
		yield return new WaitForSeconds (1.5f);
		close.GetComponent<Collider2D>().enabled = true;
	}

	public void Hide_Obj (GameObject [] gos){
		hide_obj = new GameObject [gos.Length];
		for (int i = 0; i < gos.Length; i++){
			hide_obj[i] = gos[i];
			hide_obj[i].SetActive (false);
		}
	}

	public void Show_Obj (){
		for (int i = 0; i < hide_obj.Length; i++){
			hide_obj[i].SetActive (true);
		}
	}

	/// <summary>
	/// After 0.3 seconds the video button is hidden, the hidden objects come back and the banner is
	/// reset. After a further time seconds, the flags choose what is restored, and the object is
	/// destroyed half a second later.
	/// </summary>
	IEnumerator Close (float time, bool menu_active, bool ads_active, bool data_back){
		
		yield return new WaitForSeconds (0.3f);
		video.SetActive (false);
		Show_Obj ();
		banner.transform.localPosition = new Vector3(0,0,0);
		yield return new WaitForSeconds (time);
		if (menu_active){
			menu._active = true;
		}
		if (ads_active){
			Menu.ADS_mode = false;
		}
		if (data_back){
			Back_Data ();
		}
		Destroy(this.gameObject, 0.5F);
	}
}
