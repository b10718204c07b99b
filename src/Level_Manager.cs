/*
 * Runs the level-select screen, where the player buys and picks levels, element packs (named "m1"
 * to "m9") and difficulty modes. Purchases spend the static Game_Manager.plasma, and each choice
 * is saved in PlayerPrefs and pushed into Game_Manager and Chalenge_Button statics. Every UI
 * button sends its GameObject name to Set_Button_Event, which gates input and hands the name to
 * the switch in Check_Button_Event. The _wait flag, set by Wait and _Wait, blocks clicks during
 * transitions. Mode_Order maps a wave count and level number to a mode value: scripted for early
 * waves, drawn from weighted lists later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Start looks up Game_Manager and Menu on the object named "Main Camera", so that object must
/// exist with both components when this starts.
/// </summary>
public class Level_Manager : MonoBehaviour {

	/// <summary>
	/// Only the Length is read; it sets how many "lvl_N" keys Start restores.
	/// </summary>
	public int[] lvls;
	/// <summary>
	/// Unlock flag per level index j, stored under key "lvl_(j+1)"; filled from PlayerPrefs in
	/// Start and set on purchase.
	/// </summary>
	public bool[] lvl_acces;
	/// <summary>
	/// Plasma cost per level. -1 marks a level that Activate never sells; it is unlocked instead by
	/// buying pack m7, m8 or m9.
	/// </summary>
	public int[] lvl_prices;

	public Button[] lvl_btns;
	/// <summary>
	/// Lock overlay per level, hidden once that level is unlocked.
	/// </summary>
	public GameObject[] plasms;
	public TextMesh[] price_txts;

	/// <summary>
	/// Flashed by Color_Fade when an element pack can't be afforded.
	/// </summary>
	public Text text_glow;
	/// <summary>
	/// Flashed when a level or a difficulty mode can't be afforded.
	/// </summary>
	public Text text_glow_2;
	/// <summary>
	/// Color_Fade alternates between target_color and first_color.
	/// </summary>
	public Color target_color;
	public Color first_color;

	private Game_Manager g_manager;
	private Menu menu;
	/// <summary>
	/// True while a transition runs; Set_Button_Event ignores clicks while it is set.
	/// </summary>
	private bool _wait;
	private int _mode;

	/// <summary>
	/// Stays false during the first Activate call in Start, so restoring the saved level doesn't
	/// play the Wait transition.
	/// </summary>
	private bool first_enable;

	/// <summary>
	/// Weighted pools for Mode_Order: a value that appears more often in a list is drawn more
	/// often.
	/// </summary>
	private int[] random_list_1;

	private int[] random_list_2;

	private int[] random_list_3;

	private int[] random_list_4;

	private int[] random_list_5;

	private int[] random_list_6;

	/// <summary>
	/// Full-screen black sprite whose alpha Fade_ON drives during Wait.
	/// </summary>
	public SpriteRenderer fade_screen;

	public GameObject TV_effect;
	public GameObject back_container;
	/// <summary>
	/// Level backgrounds, one per current_level 0 to 5, spawned by Create_Level_Back.
	/// </summary>
	public GameObject pref_1;
	public GameObject pref_2;
	public GameObject pref_3;
	public GameObject pref_4;
	public GameObject pref_5;
	public GameObject pref_6;


	public GameObject[] pop_ups;
	public GameObject Element_Unlock_pop_up;
	public GameObject small_banner_not_plasm;

	/// <summary>
	/// Element prefabs in groups of four per pack: pack index i uses entries i*4 to i*4+3.
	/// </summary>
	public GameObject[] all_elems_prefs;

	/// <summary>
	/// Highlight that is moved onto the chosen pack button.
	/// </summary>
	public RectTransform selection;
	public AnimationClip selection_anim_1;
	public AnimationClip selection_anim_2;

	/// <summary>
	/// Lists 1 to 4 hold the same 76 entries. Example: value 12 appears 10 times, so a draw returns
	/// it with chance 10/76; 9 and 11 each appear in two runs, 2+3 = 5 times.
	/// </summary>
	void Awake(){

		// ------------------- RANDOM LISTS 

		random_list_1 = 			new int[]{12,12,12,12,12,12,12,12,12,12,
												   13,13,13,13,13,13,13,13,13,
									               14,14,14,14,14,14,14,
												   0,0,0,0,
												   1,1,1,
												   2,2,2,
									               4,4,4,4,4,4,4,
									               5,5,5,5,5,
									               3,3,
												   9,9,
		                                           11,11,
									               6,6,
												   7,7,
									               10,10,10,10,10,10,
									               9,9,9,
									               11,11,11,
									               8,8,8,8,8,8};

		random_list_2 = 			new int[]{12,12,12,12,12,12,12,12,12,12,
		                                           13,13,13,13,13,13,13,13,13,
									               14,14,14,14,14,14,14,
									               0,0,0,0,
									               1,1,1,
									               2,2,2,
									               4,4,4,4,4,4,4,
									               5,5,5,5,5,
									               3,3,
									               9,9,
									               11,11,
												   6,6,
												   7,7,
									               10,10,10,10,10,10,
									               9,9,9,
									               11,11,11,
									               8,8,8,8,8,8};

		random_list_3 = new int[]{12,12,12,12,12,12,12,12,12,12,
									   13,13,13,13,13,13,13,13,13,
									   14,14,14,14,14,14,14,
									   0,0,0,0,
									   1,1,1,
									   2,2,2,
									   4,4,4,4,4,4,4,
									   5,5,5,5,5,
									   3,3,
									   9,9,
									   11,11,
									   6,6,
									   7,7,
									   10,10,10,10,10,10,
									   9,9,9,
									   11,11,11,
									   8,8,8,8,8,8};

		random_list_4 = new int[]{12,12,12,12,12,12,12,12,12,12,
									   13,13,13,13,13,13,13,13,13,
									   14,14,14,14,14,14,14,
									   0,0,0,0,
									   1,1,1,
									   2,2,2,
									   4,4,4,4,4,4,4,
									   5,5,5,5,5,
									   3,3,
									   9,9,
									   11,11,
									   6,6,
									   7,7,
									   10,10,10,10,10,10,
									   9,9,9,
									   11,11,11,
									   8,8,8,8,8,8};
	}

	/// <summary>
	/// Each listener passes the button's GameObject name, so the names must match the case labels
	/// in Check_Button_Event: "back", "lvl_1"…, "diff", "m1"…, "column_1"….
	/// </summary>
	void Start(){

		//*********************************************************************** Buttons

		back_menu.onClick.AddListener(() => {
			Set_Button_Event(back_menu.name);
		});

		lvl_btns[0].onClick.AddListener(() => {
			Set_Button_Event(lvl_btns[0].name);
		});

	    lvl_btns[1].onClick.AddListener(() => {
			Set_Button_Event(lvl_btns[1].name);
		});

		lvl_btns[2].onClick.AddListener(() => {
			Set_Button_Event(lvl_btns[2].name);
		});

		lvl_btns[3].onClick.AddListener(() => {
			Set_Button_Event(lvl_btns[3].name);
		});

		lvl_btns[4].onClick.AddListener(() => {
			Set_Button_Event(lvl_btns[4].name);
		});

		lvl_btns[5].onClick.AddListener(() => {
			Set_Button_Event(lvl_btns[5].name);
		});

		//*********************************************************************** Meteors

		Difficult_btn.onClick.AddListener (() => {
			Set_Button_Event(Difficult_btn.name);
		});

		btns_meteor[0].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[0].name);
		});

		btns_meteor[1].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[1].name);
		});

		btns_meteor[2].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[2].name);
		});

		btns_meteor[3].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[3].name);
		});

		btns_meteor[4].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[4].name);
		});

		btns_meteor[5].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[5].name);
		});

		btns_meteor[6].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[6].name);
		});

		btns_meteor[7].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[7].name);
		});

		btns_meteor[8].onClick.AddListener(() => {
			Set_Button_Event(btns_meteor[8].name);
		});

		//*********************************************************************** Difficults

		btns_difficults[0].onClick.AddListener(() => {
			Set_Button_Event(btns_difficults[0].name);
		});

		btns_difficults[1].onClick.AddListener(() => {
			Set_Button_Event(btns_difficults[1].name);
		});

		btns_difficults[2].onClick.AddListener(() => {
			Set_Button_Event(btns_difficults[2].name);
		});

		btns_difficults[3].onClick.AddListener(() => {
			Set_Button_Event(btns_difficults[3].name);
		});

		g_manager = GameObject.Find("Main Camera").GetComponent<Game_Manager>();
		menu = GameObject.Find("Main Camera").GetComponent<Menu>();

		// Restores unlocked levels from keys "lvl_1", "lvl_2" and so on; a missing key reads 0 and
		// leaves the level locked.
		for(int i = 0; i < lvls.Length; i++){

			string _key = "lvl_"+(i+1).ToString();

			if(PlayerPrefs.GetInt(_key)==1){
				lvl_acces[i] = true;
				plasms[i].SetActive(false);
			}

		}

		// Runs before first_enable is set, so it only re-records the saved level and skips the
		// background transition.
		Activate(PlayerPrefs.GetInt("current_level"));
		first_enable = true;

		// Null entries are skipped; the rest are moved to sorting layer "l2" at order 3.
		for(int i = 0; i<price_txts.Length; i++){
			if(price_txts[i]!=null){
				price_txts[i].GetComponent<Renderer>().sortingLayerName = "l2";
				price_txts[i].GetComponent<Renderer>().sortingOrder = 3;
			}
		}


		// Check_Meteors starts the idle animation of every pack button; the Check_Button_Event
		// call below then pauses all but the current one.
		foreach(Button b_m in btns_meteor){
			Check_Meteors(b_m.name, btns_meteor.IndexOf(b_m));
		}

		int m_index = PlayerPrefs.GetInt("current_meteor");
		// Calls Check_Button_Event directly, which skips the _wait gate and the click sound. With
		// no saved key the index is 0 ("m1"). Its price is 0, so if the key isn't set yet this
		// call unlocks it while plasma is not negative.
		Check_Button_Event(btns_meteor[m_index].name);

		// Prefab slots and matcher slots are crossed in pairs: prefab 0 goes with matcher 1, 1
		// with 0, 2 with 3, and 3 with 2. Activate_Meteor uses the same mapping. Example: m_index
		// 2 fills from entries 8 to 11.
		g_manager.prefabs[0] = all_elems_prefs[m_index*4];
		g_manager.matchers[1].Element_sprite = all_elems_prefs[m_index*4].GetComponent<Elemental>().self_sprite;

		g_manager.prefabs[1] = all_elems_prefs[m_index*4 + 1];
		g_manager.matchers[0].Element_sprite = all_elems_prefs[m_index*4 + 1].GetComponent<Elemental>().self_sprite;
		
		g_manager.prefabs[2] = all_elems_prefs[m_index*4 + 2];
		g_manager.matchers[3].Element_sprite = all_elems_prefs[m_index*4 + 2].GetComponent<Elemental>().self_sprite;
		
		g_manager.prefabs[3] = all_elems_prefs[m_index*4 + 3];
		g_manager.matchers[2].Element_sprite = all_elems_prefs[m_index*4 + 3].GetComponent<Elemental>().self_sprite;

		diff_table.parent.gameObject.SetActive(false);
		opened = false;
		// Get_Difficulty indexes btns_difficults[current_difficulty - 1], so the saved value must
		// be 1 to 4 when this runs.
		Get_Difficulty();

		// Child 3 of each difficulty button is its lock overlay, hidden for modes whose key is
		// already set.
		if(PlayerPrefs.GetInt("MODERATE")==1){
			btns_difficults[1].transform.GetChild(3).gameObject.SetActive(false);
		}

		if(PlayerPrefs.GetInt("TERRIFYING")==1){
			btns_difficults[2].transform.GetChild(3).gameObject.SetActive(false);
		}

		if(PlayerPrefs.GetInt("NIGHTMARE")==1){
			btns_difficults[3].transform.GetChild(3).gameObject.SetActive(false);
		}
		
		// On the very first launch the difficulty table opens by itself.
		if(PlayerPrefs.GetInt("first_play")==0){
			StartCoroutine( Show_Difficults() );
			PlayerPrefs.SetInt("first_play", 1);
		}

	}

	/// <summary>
	/// Drops the click while Menu.ADS_mode is on or _wait is held. Otherwise it acts on the click
	/// and plays menu clip 1 at volume 0.4.
	/// </summary>
	void Set_Button_Event(string _name){

		if(!Menu.ADS_mode && !_wait){

			Check_Button_Event(_name);
			menu.sound_audio.clip = menu.clips[1];
			menu.sound_audio.volume = 0.4f;
			menu.sound_audio.Play();
		}
	}

	void Check_Button_Event(string _name){ 

		switch(_name){

		case "back":
			// back_state 1 means the level list is showing, so back returns to the menu. 2 means
			// the difficulty table is open, so back closes it with no selection.
			if(back_state == 1){
				StartCoroutine(menu.Back_to_Menu(0.6f, 0.8f));
				back_state = 0;
			}else if (back_state == 2){
				StartCoroutine(Hide_Difficults("empty", 0, 0, false, null));
			}

			break;

		// Button "lvl_N" selects level index N-1.
		case "lvl_1":
			Activate(0);
			break;

		case "lvl_2":
			Activate(1);
			break;

		case "lvl_3":
			Activate(2);
			break;
		case "lvl_4":
			Activate(3);
			break;
		case "lvl_5":
			Activate(4);
			break;
		case "lvl_6":
			Activate(5);
			break;
		
		// Arguments are name, pack index, price, first element prefab index (index*4), plasma
		// spawn count, score multiplier and speed coefficient. m7 sets score 2, m8 sets plasma
		// count 2, and m9 uses 0.008 instead of 0.015.
		case "m1":
			Activate_Meteor("m1", 0, 0, 0, 1, 1, 0.015f);
			break;

		case "m2":
			Activate_Meteor("m2", 1, 50, 4, 1, 1, 0.015f);
			break;

		case "m3":
			Activate_Meteor("m3", 2, 100, 8 ,1, 1, 0.015f);
			break;

		case "m4":
			Activate_Meteor("m4", 3, 200, 12 ,1, 1, 0.015f);
			break;

		case "m5":
			Activate_Meteor("m5", 4, 200, 16 ,1, 1, 0.015f);
			break;

		case "m6":
			Activate_Meteor("m6", 5, 200, 20 ,1, 1, 0.015f);
			break;

		case "m7":
			Activate_Meteor("m7", 6, 500, 24 ,1, 2, 0.015f);
			break;

		case "m8":
			Activate_Meteor("m8", 7, 300, 28 ,2, 1, 0.015f);
			break;

		case "m9":
			Activate_Meteor("m9", 8, 500, 32 ,1, 1, 0.008f);
			break;

		case "diff":
			if(!opened){
				StartCoroutine( Show_Difficults() );
			}else if (opened){
				StartCoroutine( Hide_Difficults("empty", 0, 0, false, null) );
			}
			break;

		// SOFT is always open and free.
		case "column_1":
			StartCoroutine( Hide_Difficults("SOFT", 1, 0, true, null) );
			break;

		case "column_2":
			// MODERATE is selectable only once its key is set; this column never buys it, so price
			// 0 and open true are passed.
			if(PlayerPrefs.GetInt("MODERATE")==1){
				StartCoroutine( Hide_Difficults("MODERATE", 2, 0, true, btns_difficults[1].transform.GetChild(3).gameObject ) );
			}
			break;

		// TERRIFYING costs 200 and NIGHTMARE 400; Hide_Difficults buys them when open is false.
		case "column_3":
			bool open_3 = false;
			if(PlayerPrefs.GetInt("TERRIFYING")==1){
				open_3 = true;
			}
			StartCoroutine( Hide_Difficults("TERRIFYING", 3, 200, open_3, btns_difficults[2].transform.GetChild(3).gameObject) );
			break;

		case "column_4":
			bool open_4 = false;
			if(PlayerPrefs.GetInt("NIGHTMARE")==1){
				open_4 = true;
			}
			StartCoroutine( Hide_Difficults("NIGHTMARE", 4, 400, open_4, btns_difficults[3].transform.GetChild(3).gameObject) );
			break;

		}
	}

	/// <summary>
	/// Entries are SOFT, MODERATE, TERRIFYING and NIGHTMARE in that order, matching
	/// current_difficulty 1 to 4.
	/// </summary>
	public List<Button> btns_difficults;

	public GameObject challenge_btn;

	/// <summary>
	/// Opens the difficulty table. The level list's width is tweened to 0 through Masking over 0.4
	/// s, then the list is hidden and the table slides to local y -456. Clicks are blocked for 0.8
	/// s. opened and back_state change only after the 0.4 s pause.
	/// </summary>
	public IEnumerator Show_Difficults(){
		
		diff_table.parent.gameObject.SetActive(true);
		challenge_btn.SetActive(false);
		iTween.ValueTo(gameObject, iTween.Hash("from", levels_rect.rect.width, "to", 0, "onupdate", "Masking", "time", 0.4f, "easetype", iTween.EaseType.easeOutExpo));

		if(PlayerPrefs.GetInt("MODERATE")==1){
			btns_difficults[1].transform.GetChild(3).gameObject.SetActive(false);
		}
		
		StartCoroutine(_Wait(0.8f));

		yield return new WaitForSeconds(0.4f);

		levels_rect.gameObject.SetActive(false);


		iTween.MoveTo(diff_table.gameObject, iTween.Hash("y", -456f, "islocal", true, 
		                                                 "time", 0.7f, "easetype", iTween.EaseType.easeOutExpo));
		opened = true;
		back_state = 2;

	}

	/// <summary>
	/// iTween calls this by its string name on every update; only the width changes, and the height
	/// is kept.
	/// </summary>
	void Masking(float var){
		levels_rect.sizeDelta = new Vector2 (var, levels_rect.rect.height);
	}

	/// <summary>
	/// Works in three stages. A locked named mode is first bought if plasma covers price, which
	/// sets open to true so the next stage closes the table with it selected. If plasma is short,
	/// text_glow_2 flashes and the table stays open. An open named mode is saved as
	/// current_difficulty and applied before the 0.7 s slide back. "empty" closes without changing
	/// anything. Closing tweens levels_rect width from 0 back to 792 through Masking_Out.
	/// </summary>
	IEnumerator Hide_Difficults(string name, int diff_index, int price, bool open, GameObject locker){

		if(name!="empty" && !open){
			// Only reached when open is false, which the SOFT call never passes, so its null
			// locker is never touched.
			if(Game_Manager.plasma >= price){
				Game_Manager.plasma -= price;
				locker.SetActive(false);
				PlayerPrefs.SetInt(name, 1);
				open = true;

				g_manager.Update_Text();
				menu.Check_Achivements_Modes();
				challenge_btn.SetActive(true);
			}else{
				StartCoroutine( Color_Fade(text_glow_2) );
			}
		}

		if(name!="empty" && open){
			
			
			iTween.MoveTo(diff_table.gameObject, iTween.Hash("y", 340f, "islocal", true, 
			                                                 "time", 0.7f, "easetype", iTween.EaseType.easeOutExpo));
			PlayerPrefs.SetInt("current_difficulty", diff_index);
			Get_Difficulty();
			StartCoroutine(_Wait(0.8f));

			yield return new WaitForSeconds(0.7f);

			levels_rect.gameObject.SetActive(true);
			diff_table.parent.gameObject.SetActive(false);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 792f, "onupdate", "Masking_Out", "time", 0.4f, "easetype", iTween.EaseType.easeOutExpo));
			
			opened = false;
			back_state = 1;
			challenge_btn.SetActive(true);

		}

		if(name=="empty"){

			iTween.MoveTo(diff_table.gameObject, iTween.Hash("y", 340f, "islocal", true, 
			                                                 "time", 0.7f, "easetype", iTween.EaseType.easeOutExpo));
			StartCoroutine(_Wait(0.8f));
			yield return new WaitForSeconds(0.7f);

			levels_rect.gameObject.SetActive(true);
			diff_table.parent.gameObject.SetActive(false);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 792f, "onupdate", "Masking_Out", "time", 0.4f, "easetype", iTween.EaseType.easeOutExpo));
			
			opened = false;
			back_state = 1;
			challenge_btn.SetActive(true);
		}
	}

	void Masking_Out(float var){
		levels_rect.sizeDelta = new Vector2 (var, levels_rect.rect.height);
	}

	/// <summary>
	/// Marks the saved difficulty's button black and the rest white, then sets the static speed
	/// values. Example: NIGHTMARE (4) sets speed_init 4.1, speed_max 6, speed_up_time 0.2 and
	/// diff_score 4, and turns TV_effect on, as index 3 also does.
	/// </summary>
	void Get_Difficulty(){

		int _index = PlayerPrefs.GetInt ("current_difficulty");
		for(int i = 0; i<btns_difficults.Count; i++){
			ColorBlock _color = btns_difficults[i].colors;
			_color.normalColor = new Color (1, 1, 1, 1);
			btns_difficults[i].colors = _color;
		}
		
		ColorBlock _color_1 = btns_difficults[_index-1].colors;
		_color_1.normalColor = new Color (0, 0, 0, 1);
		btns_difficults[_index-1].colors = _color_1;

		switch (_index) {
		
		case 1:	
			diff_txt.text = "SOFT";
			Game_Manager.speed_up_time = 2.6f;
			Game_Manager.speed_max = 4.2f;
			Game_Manager.speed_init = 1.8f;
			Game_Manager.diff_score = 1;
			TV_effect.SetActive(false);

			break;
			
		case 2:	
			diff_txt.text = "MODERATE";
			Game_Manager.speed_up_time = 1.8f;
			Game_Manager.speed_max = 4.6f;
			Game_Manager.speed_init = 2.5f;
			Game_Manager.diff_score = 2;
			TV_effect.SetActive(false);

			break;
			
			
		case 3:	
			diff_txt.text = "HARD";
			Game_Manager.speed_up_time = 0.6f;
			Game_Manager.speed_max = 5f;
			Game_Manager.speed_init = 3.7f;
			Game_Manager.diff_score = 3;
			TV_effect.SetActive(true);

			break;
			
			
		case 4:	
			diff_txt.text = "NIGHTMARE";
			Game_Manager.speed_up_time = 0.2f;
			Game_Manager.speed_max = 6f;
			Game_Manager.speed_init = 4.1f;
			Game_Manager.diff_score = 4;
			TV_effect.SetActive(true);

			break;

		}

		// The score label depends on diff_score, so it is rebuilt after the switch.
		Set_Score_Text();
		g_manager.Update_Text();

	}

	/// <summary>
	/// Selects level j, buying it first when it is locked. A priced level costs lvl_prices[j] and
	/// is saved as "lvl_(j+1)"; j 1 and 2 also set Train_unlock and Mill_unlock. A level priced -1
	/// can't be bought here: j 3, 4 and 5 spawn a pop-up pointing at pack buttons 6, 7 and 8, whose
	/// purchase in Activate_Meteor unlocks them. Only an accessible level is saved as
	/// current_level, and once Start has finished this also runs the Wait transition.
	/// </summary>
	void Activate(int j){

		if(!lvl_acces[j]){
			if(lvl_prices[j]!= -1){
				if(Game_Manager.plasma >= lvl_prices[j]){
				Game_Manager.plasma -= lvl_prices[j];
				g_manager.Update_Text();
				plasms[j].SetActive(false);
				lvl_acces[j] = true;
				string _key = "lvl_"+(j+1).ToString();
				PlayerPrefs.SetInt(_key, 1);

				if(j==1){
					PlayerPrefs.SetInt("Train_unlock", 1);
				}

				if(j==2){
					PlayerPrefs.SetInt("Mill_unlock", 1);
				}

				menu.Check_Achivements_Levels();
				}else{
					// Not enough plasma: the text flashes and the level stays locked.
					StartCoroutine( Color_Fade(text_glow_2) );
				}
			}else if (lvl_prices[j]== -1){

				GameObject P_up;

				if(j==3){
					P_up = Instantiate(pop_ups[0], Vector3.zero, Quaternion.identity) as GameObject;
					P_up.GetComponent<Level_Unlock_Pop_Up>()._image_to_animate = btns_meteor[6].image;

				}else if (j==4){
					P_up = Instantiate(pop_ups[1], Vector3.zero, Quaternion.identity) as GameObject;
					P_up.GetComponent<Level_Unlock_Pop_Up>()._image_to_animate = btns_meteor[7].image;
				}else if (j==5){
					P_up = Instantiate(pop_ups[2], Vector3.zero, Quaternion.identity) as GameObject;
					P_up.GetComponent<Level_Unlock_Pop_Up>()._image_to_animate = btns_meteor[8].image;
				}

			}
		}

		if(lvl_acces[j]){

		PlayerPrefs.SetInt("current_level", j);
		
		if(first_enable){
			StartCoroutine(Wait());
		}
			
		}
	}

	/// <summary>
	/// Buys pack name if its key is 0, then selects it if its key is 1, which includes a purchase
	/// just made. Packs m7, m8 and m9 also unlock level indices 3, 4 and 5 and show the unlock
	/// banner. Selection saves current_meteor and installs four element prefabs from
	/// elem_start_index with crossed matcher slots. It then regenerates the match and writes score,
	/// plasma spawn count and speed coefficient to Game_Manager statics.
	/// </summary>
	void Activate_Meteor(string name, int index, int price, int elem_start_index, int plasm, int score, float speed_coef){

		if(PlayerPrefs.GetInt(name) == 0){
			if(Game_Manager.plasma >= price){
				Game_Manager.plasma -= price;
				g_manager.Update_Text();
				PlayerPrefs.SetInt(name, 1);
				menu.Check_Achivements_Elem_Packs();

				GameObject reference;

				if(name == "m7"){

					reference = Instantiate(Element_Unlock_pop_up, Vector3.zero, Quaternion.identity) as GameObject;
					reference.GetComponent<Element_Unlock_Pop_UP>().Update_Banner("lvl_4");

					plasms[3].SetActive(false);
					lvl_acces[3] = true;
					string _key = "lvl_"+4.ToString();
					PlayerPrefs.SetInt(_key, 1);
					menu.Check_Achivements_Levels();

				}else if (name == "m8"){

					reference = Instantiate(Element_Unlock_pop_up, Vector3.zero, Quaternion.identity) as GameObject;
					reference.GetComponent<Element_Unlock_Pop_UP>().Update_Banner("lvl_5");
					
					plasms[4].SetActive(false);
					lvl_acces[4] = true;
					string _key = "lvl_"+5.ToString();
					PlayerPrefs.SetInt(_key, 1);
					menu.Check_Achivements_Levels();

				}else if (name == "m9"){

					reference = Instantiate(Element_Unlock_pop_up, Vector3.zero, Quaternion.identity) as GameObject;
					reference.GetComponent<Element_Unlock_Pop_UP>().Update_Banner("lvl_6");
					
					plasms[5].SetActive(false);
					lvl_acces[5] = true;
					string _key = "lvl_"+6.ToString();
					PlayerPrefs.SetInt(_key, 1);

					menu.Check_Achivements_Levels();
				}

				Check_Meteors (name, index);

			}else{
				// On a failed purchase the banner lasts 2.5 s and clicks are blocked for 2 s.
				StartCoroutine( Color_Fade(text_glow) );
				GameObject small_banner = GameObject.Instantiate( small_banner_not_plasm );
				Destroy(small_banner, 2.5f);
				StartCoroutine(_Wait(2.0f));
			}
		}

		if(PlayerPrefs.GetInt(name) == 1){
			PlayerPrefs.SetInt("current_meteor", index);
			selection.anchoredPosition = btns_meteor[index].GetComponent<RectTransform>().anchoredPosition;
			selection.GetComponent<Animation>().clip = selection_anim_1;

			// Buttons 6 to 8 use the second highlight clip.
			if(index==6 || index==7 || index==8){
				selection.GetComponent<Animation>().clip = selection_anim_2;
			}

			selection.GetComponent<Animation>().Play();

			g_manager.prefabs[0] = all_elems_prefs[elem_start_index];
			g_manager.matchers[1].Element_sprite = all_elems_prefs[elem_start_index].GetComponent<Elemental>().self_sprite;
			
			g_manager.prefabs[1] = all_elems_prefs[elem_start_index + 1];
			g_manager.matchers[0].Element_sprite = all_elems_prefs[elem_start_index + 1].GetComponent<Elemental>().self_sprite;
			
			g_manager.prefabs[2] = all_elems_prefs[elem_start_index + 2];
			g_manager.matchers[3].Element_sprite = all_elems_prefs[elem_start_index + 2].GetComponent<Elemental>().self_sprite;
			
			g_manager.prefabs[3] = all_elems_prefs[elem_start_index + 3];
			g_manager.matchers[2].Element_sprite = all_elems_prefs[elem_start_index + 3].GetComponent<Elemental>().self_sprite;
			
			g_manager.Generate_Match();

			Game_Manager.element_score = score;
			Game_Manager.plasm_spawn_count = plasm;
			Game_Manager.speed_coeff = speed_coef;
			Set_Score_Text();
			g_manager.Update_Text();

			// Buttons 3, 4 and 5 animate with a legacy Animation on child 2, the others with a
			// SkeletonAnimation there. All are paused first, then the chosen one runs (time scale
			// 1.5 for skeletons).
			for(int i = 0; i < btns_meteor.Count; i++){
				if(i != 3 && i != 4 && i != 5 ){
					btns_meteor[i].transform.GetChild(2).GetComponent<SkeletonAnimation>().timeScale = 0;
				}else if(i == 3 || i == 4 || i == 5 ){
					btns_meteor[i].transform.GetChild(2).GetComponent<Animation>().Stop();
				}

			}

			if(index != 3 && index != 4 && index != 5 ){
				btns_meteor[index].transform.GetChild(2).GetComponent<SkeletonAnimation>().timeScale = 1.5f;
			}else if(index == 3 || index == 4 || index == 5 ){
				btns_meteor[index].transform.GetChild(2).GetComponent<Animation>().Play();
			}

		}
	}

	/// <summary>
	/// Gives a bought pack button its unlocked look: white image, child 1 hidden, and the first
	/// child under child 0 hidden if there is one. Child 0 fades to clear over 1 s, and the
	/// particle system on child 3 plays at speed 1.5 on layer "l2". The idle animation starts
	/// whether or not the pack is bought.
	/// </summary>
	void Check_Meteors (string name, int index){

		if(PlayerPrefs.GetInt(name) == 1){
			btns_meteor[index].image.color = new Color (1, 1, 1, 1);
			btns_meteor[index].transform.GetChild(1).gameObject.SetActive(false);
			
			if(btns_meteor[index].transform.GetChild(0).childCount>0){
				btns_meteor[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
			}
			
			iTween.ColorTo(btns_meteor[index].transform.GetChild(0).gameObject, new Color(1f, 1f, 1f, 0f), 1f);

			ParticleSystem _p = btns_meteor[index].transform.GetChild(3).GetComponent<ParticleSystem>();
			_p.GetComponent<Renderer>().sortingLayerName = "l2";
			_p.GetComponent<Renderer>().sortingOrder = 3;
			_p.playbackSpeed = 1.5f;
			_p.Play();
		}

		if(index != 3 && index != 4 && index != 5 ){
			btns_meteor[index].transform.GetChild(2).GetComponent<SkeletonAnimation>().timeScale = 1.5f;
		}else if(index == 3 || index == 4 || index == 5 ){
			btns_meteor[index].transform.GetChild(2).GetComponent<Animation>().Play();
		}

	}

	/// <summary>
	/// Flashes _text to target_color and back twice. The waits add up to 0.9 s, plus a last 0.2 s
	/// fade, so about 1.1 s in all.
	/// </summary>
	public IEnumerator Color_Fade(Text _text){

		_text.CrossFadeColor(target_color, 0.2f, false, false);
		yield return new WaitForSeconds(0.3f);
		_text.CrossFadeColor(first_color, 0.3f, false, false);
		yield return new WaitForSeconds(0.3f);
		_text.CrossFadeColor(target_color,0.2f,false,false);
		yield return new WaitForSeconds(0.3f);
		_text.CrossFadeColor(first_color,0.2f,false,false);
	}

	/// <summary>
	/// Level-change transition. The fade value runs from 0 to 4 over 2 s, 2 units per second. The
	/// screen is fully black at 0.5 s, when Create_Level_Back swaps the background, and clear again
	/// at 2 s, when the menu's Get_Back and _START_2 run. menu._active is set false at the start,
	/// and _wait is cleared 3.5 s after the start.
	/// </summary>
	public IEnumerator Wait(){

		_wait = true;
		menu._active = false;

		fade_screen.gameObject.SetActive(true);
		fade_screen.color = new Color(0, 0, 0, 0);

		iTween.ValueTo(gameObject, iTween.Hash( "from", 0f, "to", 4f, "time", 2f,
		                                       "onupdate", "Fade_ON", "easetype", iTween.EaseType.linear));

		yield return new WaitForSeconds(0.5f);

		Create_Level_Back();

		yield return new WaitForSeconds(1.5f);

		menu.Get_Back();
		StartCoroutine(menu._START_2());
	
		yield return new WaitForSeconds(1.5f);

		_wait = false;
	}

	/// <summary>
	/// Blocks clicks for t seconds.
	/// </summary>
	IEnumerator _Wait(float t){
		_wait = true;
		yield return new WaitForSeconds(t);
		_wait = false;
	}

	/// <summary>
	/// Maps the 0 to 4 fade value to alpha. From 0 to 1 the screen fades in; from 1 to 3 nothing is
	/// written, so the last alpha holds; from 3 to 4 it fades out as 4 - var. Example: var 3.5
	/// gives alpha 0.5.
	/// </summary>
	void Fade_ON(float var){

		if(var<=1){
			fade_screen.color = new Color (0, 0, 0, var);

		}else if (var>= 3){
			float _var = 4 - var;
			fade_screen.color = new Color (0, 0, 0, _var);
		}
	}

	/// <summary>
	/// Replaces the background: child 0 of back_container is destroyed, and the prefab for
	/// current_level is parented there at a fixed local offset. Game_Manager.level becomes 3, 1, 2
	/// for indices 0, 1, 2 and 4, 5, 6 for indices 3, 4, 5.
	/// </summary>
	public void Create_Level_Back(){

		if(back_container.transform.childCount>0){
			Destroy(back_container.transform.GetChild(0).gameObject);
		}

		switch(PlayerPrefs.GetInt("current_level")){
		case 0:
			GameObject back_1 = Instantiate(pref_1);
			back_1.transform.parent = back_container.transform;
			back_1.transform.localPosition = new Vector3 (36.4f, -1.4f, 0);
			Game_Manager.level = 3;

			break;
		case 1:
			GameObject back_2 = Instantiate(pref_2);
			back_2.transform.parent = back_container.transform;
			back_2.transform.localPosition = new Vector3 (40.7f, 0.0f, 0);
			Game_Manager.level = 1;
			break;
		case 2:
			GameObject back_3 = Instantiate(pref_3);
			back_3.transform.parent = back_container.transform;
			back_3.transform.localPosition = new Vector3 (-6.1f, -8.21f, 0);
			Game_Manager.level = 2;
			break;
		case 3:
			GameObject back_4 = Instantiate(pref_4);
			back_4.transform.parent = back_container.transform;
			back_4.transform.localPosition = new Vector3 (-6, 0, 0);
			Game_Manager.level = 4;
			break;
		case 4:
			GameObject back_5 = Instantiate(pref_5);
			back_5.transform.parent = back_container.transform;
			back_5.transform.localPosition = new Vector3 (0, 0, 0);
			Game_Manager.level = 5;
			break;
		case 5:
			GameObject back_6 = Instantiate(pref_6);
			back_6.transform.parent = back_container.transform;
			back_6.transform.localPosition = new Vector3 (0, 0, 0);
			Game_Manager.level = 6;
			break;
		}
	}

	/// <summary>
	/// Builds the score label from element_score times diff_score. Example: pack score 2 on
	/// MODERATE (2) gives "x4 SCORE", and score 1 on MODERATE gives "x2 SCORE". Only SOFT with a
	/// product of 1 drops the multiplier and shows "SCORE". Speeds, factor and label are then
	/// copied to Chalenge_Button statics.
	/// </summary>
	void Set_Score_Text(){
		
		string w_ = "x";
		string eS_ = (Game_Manager.element_score*Game_Manager.diff_score).ToString();
		string _eS = " SCORE";

		int diff_i = PlayerPrefs.GetInt("current_difficulty");
		
		if(diff_i == 1){
			if(eS_ == "1"){
				w_ = string.Empty;
				eS_ = string.Empty;
				_eS = "SCORE";
			}
		}
				
		Game_Manager._score_text = w_+ eS_ + _eS;
				
		Chalenge_Button.speed_up_time = Game_Manager.speed_up_time;
		Chalenge_Button.speed_max = Game_Manager.speed_max;
		Chalenge_Button.speed_init = Game_Manager.speed_init;
		Chalenge_Button.diff_score = Game_Manager.diff_score;
		Chalenge_Button.score_text = Game_Manager._score_text;
		
	}

	/// <summary>
	/// Returns a mode value for wave_count on level 1 to 6. Levels 4, 5 and 6 all draw from
	/// random_list_4, and any other level returns 0.
	/// </summary>
	public int Mode_Order (int wave_count, int level){

		int ret = 0;

		if(level==1){
			ret = Mode_Order_1(wave_count);
		}else if(level==2){
			ret = Mode_Order_2(wave_count);
		}else if(level==3){
			ret = Mode_Order_3(wave_count);
		}else if(level==4){
			ret = random_list_4[Random.Range(0, random_list_4.Length)];
		}else if(level==5){
			ret = random_list_4[Random.Range(0, random_list_4.Length)];
		}else if(level==6){
			ret = random_list_4[Random.Range(0, random_list_4.Length)];
		}

		return ret;
	}
	
	/// <summary>
	/// Level 1 script: fixed values for waves 0 to 35, 8 for waves 36 to 40, and random_list_1
	/// draws after wave 40. The result is kept in the _mode field, so a wave below 0 matches no
	/// case and returns the previous call's value.
	/// </summary>
	int Mode_Order_1(int wave_count){
		
		if(wave_count <=10){
			switch(wave_count){
			case 0:
				_mode = 12;
				break;
			case 1:
				_mode = 12;
				break;
			case 2:
				_mode = 12;
				break;
			case 3:
				_mode = 13;
				break;
			case 4:
				_mode = 13;
				break;
			case 5:
				_mode = 13;
				break;
			case 6:
				_mode = 14;
				break;
			case 7:
				_mode = 14;
				break;
			case 8:
				_mode = 0;
				break;
			case 9:
				_mode = 0;
				break;
			case 10:
				_mode = 0;
				break;
			}
		}else if(wave_count > 10 && wave_count <= 15){
			
			switch(wave_count){
				
			case 11:
				_mode = 1;
				break;
			case 12:
				_mode = 2;
				break;
			case 13:
				_mode = 1;
				break;
			case 14:
				_mode = 2;
				break;
			case 15:
				_mode = 12;
				break;
			}
		}else if(wave_count > 15 && wave_count <= 22){
			
			switch(wave_count){
				
			case 16:
				_mode = 9;
				break;
			case 17:
				_mode = 13;
				break;
			case 18:
				_mode = 11;
				break;
			case 19:
				_mode = 12;
				break;
			case 20:
				_mode = 9;
				break;
			case 21:
				_mode = 3;
				break;
			case 22:
				_mode = 12;
				break;
			}
		}else if(wave_count > 22 && wave_count <= 29){
			
			switch(wave_count){
				
			case 23:
				_mode = 6;
				break;
			case 24:
				_mode = 7;
				break;
			case 25:
				_mode = 12;
				break;
			case 26:
				_mode = 7;
				break;
			case 27:
				_mode = 10;
				break;
			case 28:
				_mode = 10;
				break;
			case 29:
				_mode = 13;
				break;
			}
		}else if(wave_count > 29 && wave_count <= 35){
			
			switch(wave_count){
				
			case 30:
				_mode = 9;
				break;
			case 31:
				_mode = 11;
				break;
			case 32:
				_mode = 9;
				break;
			case 33:
				_mode = 11;
				break;
			case 34:
				_mode = 13;
				break;
			case 35:
				_mode = 14;
				break;
			}
		}else if(wave_count > 35 && wave_count <= 40){
			_mode = 8;
		}else if(wave_count > 40){
			_mode = random_list_1[Random.Range(0, random_list_1.Length)];
		}
		return _mode;
	}
	
	/// <summary>
	/// Level 2 script: 0 for waves up to 3 (negatives included), fixed values for 4 to 27, 8 for 28
	/// and 29, and random_list_2 draws after that.
	/// </summary>
	int Mode_Order_2(int wave_count){
	
		if(wave_count <=3){
			_mode = 0;	
		}else if(wave_count > 3 && wave_count <= 9){
			switch(wave_count){
				
			case 4:
				_mode = 14;
				break;
			case 5:
				_mode = 12;
				break;
			case 6:
				_mode = 14;
				break;
			case 7:
				_mode = 13;
				break;
			case 8:
				_mode = 13;
				break;
			case 9:
				_mode = 12;
				break;
			}
		}else if(wave_count > 9 && wave_count <= 16){
			switch(wave_count){
				
			case 10:
				_mode = 4;
				break;
			case 11:
				_mode = 4;
				break;
			case 12:
				_mode = 3;
				break;
			case 13:
				_mode = 11;
				break;
			case 14:
				_mode = 3;
				break;
			case 15:
				_mode = 9;
				break;
			case 16:
				_mode = 8;
				break;
			}
		}else if(wave_count > 16 && wave_count <= 22){
			switch(wave_count){
				
			case 17:
				_mode = 6;
				break;
			case 18:
				_mode = 7;
				break;
			case 19:
				_mode = 10;
				break;
			case 20:
				_mode = 7;
				break;
			case 21:
				_mode = 4;
				break;
			case 22:
				_mode = 10;
				break;
			}
		}else if(wave_count > 22 && wave_count <= 27){
			switch(wave_count){
				
			case 23:
				_mode = 9;
				break;
			case 24:
				_mode = 1;
				break;
			case 25:
				_mode = 8;
				break;
			case 26:
				_mode = 11;
				break;
			case 27:
				_mode = 2;
				break;
			}
		}else if(wave_count > 27 && wave_count <= 29){
			_mode = 8;
		}else if(wave_count > 29){
			_mode = random_list_2[Random.Range(0, random_list_2.Length)];
		}
		return _mode;
	}
	
	/// <summary>
	/// Level 3 script: fixed values for waves 0 to 15, then random_list_3. As in Mode_Order_1, a
	/// negative wave returns the previous _mode.
	/// </summary>
	int Mode_Order_3(int wave_count){
		
		if(wave_count <=11){
			
			switch(wave_count){
			case 0:
				_mode = 8;
				break;
			case 1:
				_mode = 8;
				break;
			case 2:
				_mode = 0;
				break;
			case 3:
				_mode = 10;
				break;
			case 4:
				_mode = 5;
				break;
			case 5:
				_mode = 5;
				break;
			case 6:
				_mode = 13;
				break;
			case 7:
				_mode = 12;
				break;
			case 8:
				_mode = 12;
				break;
			case 9:
				_mode = 14;
				break;
			case 10:
				_mode = 14;
				break;
			case 11:
				_mode = 14;
				break;
			}
		}else if(wave_count > 11 && wave_count <= 15){
			
			switch(wave_count){
				
			case 12:
				_mode = 1;
				break;
			case 13:
				_mode = 2;
				break;
			case 14:
				_mode = 3;
				break;
			case 15:
				_mode = 9;
				break;
			}
			
		}else if(wave_count > 15){
			_mode = random_list_3[Random.Range(0, random_list_3.Length)];
		}
		return _mode;
	}

	/// <summary>
	/// Slid on-screen by Show_Difficults and off by Hide_Difficults; its parent is active only
	/// while the table is open.
	/// </summary>
	public Transform diff_table;
	public Text diff_txt;
	public Transform icon;
	/// <summary>
	/// True while the difficulty table is open; the "diff" button toggles on it.
	/// </summary>
	bool opened;

	public Button Difficult_btn;

	public List<Button> btns_meteor;

	/// <summary>
	/// Level list whose width is tweened between 0 and 792 around the difficulty table.
	/// </summary>
	public RectTransform levels_rect;

	public Button back_menu;
	/// <summary>
	/// 1 when the level list is showing, 2 when the difficulty table is open, and 0 once back has
	/// started the return to the menu.
	/// </summary>
	public int back_state;

}
